/*
 * Carries one UPTIME_FILES row through LINQ to SQL: a text key set by the caller, the content
 * bytes and two timestamps. Each property raises PropertyChanging before a real change and
 * PropertyChanged after it, and no value is read back from the database after a submit because
 * every column uses AutoSync.Never.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to UPTIME_FILES: the content of a document. The column order (ID, CONTENT, CREATED,
	/// MODIFIED) is the one a positional INSERT relies on; CONTENT carries an AMF3 byte-array
	/// prefix.
	/// </summary>
	[Table(Name="main.UPTIME_FILES")]
	public class UpTimeFiles : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _iD;

		byte[] _content;

		DateTime _created;

		DateTime _modified;

		public UpTimeFiles()
		{
		}

		[Column(Storage="_iD", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public string ID
		{
			get
			{
				return _iD;
			}
			set
			{
				if ((_iD != value))
				{
					SendPropertyChanging();
					_iD = value;
					SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// CONTENT may be NULL, which loads as a null array.
		/// </summary>
		[Column(Storage="_content", Name="CONTENT", DbType="BLOB", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public byte[] Content
		{
			get
			{
				return _content;
			}
			set
			{
				// For a byte array != compares references. Assigning a new array with the same
				// bytes raises both events, while editing the current array in place raises none,
				// so listeners never see that change.
				if ((_content != value))
				{
					SendPropertyChanging();
					_content = value;
					SendPropertyChanged("Content");
				}
			}
		}

		/// <summary>
		/// Both timestamps are non-null DateTime values written as given; nothing here sets them,
		/// so Modified changes only when a caller assigns it.
		/// </summary>
		[Column(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public DateTime Created
		{
			get
			{
				return _created;
			}
			set
			{
				if ((_created != value))
				{
					SendPropertyChanging();
					_created = value;
					SendPropertyChanged("Created");
				}
			}
		}

		[Column(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public DateTime Modified
		{
			get
			{
				return _modified;
			}
			set
			{
				if ((_modified != value))
				{
					SendPropertyChanging();
					_modified = value;
					SendPropertyChanged("Modified");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
