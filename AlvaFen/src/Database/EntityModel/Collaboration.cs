using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to COLLABORATION: one change record per table and row (TABLE_NAME, FID), which the
	/// desktop application reads to send local edits on. MODIFIED is 1 for a change and 2 for a
	/// deletion; SYNC is the desktop application's own progress flag.
	/// </summary>
	[Table(Name="main.COLLABORATION")]
	public class Collaboration : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _tableName;

		string _fid;

		int _sync;

		int _modified;

		public Collaboration()
		{
		}

		/// <summary>
		/// Together with Fid the key of the change record.
		/// </summary>
		[Column(Storage="_tableName", Name="TABLE_NAME", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				if ((_tableName != value))
				{
					SendPropertyChanging();
					_tableName = value;
					SendPropertyChanged("TableName");
				}
			}
		}

		[Column(Storage="_fid", Name="FID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public string Fid
		{
			get
			{
				return _fid;
			}
			set
			{
				if ((_fid != value))
				{
					SendPropertyChanging();
					_fid = value;
					SendPropertyChanged("Fid");
				}
			}
		}

		[Column(Storage="_sync", Name="SYNC", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Sync
		{
			get
			{
				return _sync;
			}
			set
			{
				if ((_sync != value))
				{
					SendPropertyChanging();
					_sync = value;
					SendPropertyChanged("Sync");
				}
			}
		}

		[Column(Storage="_modified", Name="MODIFIED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Modified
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
