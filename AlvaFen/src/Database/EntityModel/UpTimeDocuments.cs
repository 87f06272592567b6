/*
 * Carries one UPTIME_DOCUMENTS row through LINQ to SQL, each mapped property backed by the private
 * field named in its Storage attribute. Every setter raises PropertyChanging, assigns the field
 * and then raises PropertyChanged with the property's name, in that order and only when the value
 * differs. No column is database generated and all use AutoSync.Never, so the text ID and every
 * other value come from the caller or from a load and are never read back after a submit.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to UPTIME_DOCUMENTS: a document of an opportunity stage, an address book entry
	/// or a message. Its bytes are in UPTIME_FILES under FILE_ID; rows with LINK set point
	/// elsewhere and hold no file.
	/// </summary>
	[Table(Name="main.UPTIME_DOCUMENTS")]
	public class UpTimeDocuments : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared args object with an empty property name serves every PropertyChanging raise
		/// of all instances, so a listener learns that something is about to change but not which
		/// property.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _addressBookID;

		DateTime _created;

		string _fileID;

		string _filename;

		int _fileSize;

		string _iD;

		int _isDeleted;

		int _isTemplate;

		string _link;

		string _messageID;

		DateTime _modified;

		string _opID;

		int _position;

		string _stageID;

		int _type;

		public UpTimeDocuments()
		{
		}

		[Column(Storage="_addressBookID", Name="ADDRESSBOOK_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string AddressBookID
		{
			get
			{
				return _addressBookID;
			}
			set
			{
				if ((_addressBookID != value))
				{
					SendPropertyChanging();
					_addressBookID = value;
					SendPropertyChanged("AddressBookID");
				}
			}
		}

		/// <summary>
		/// CanBeNull=false on a DateTime: an unset Created is DateTime.MinValue, not null, and goes
		/// to the database as that value.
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

		[Column(Storage="_fileID", Name="FILE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string FileID
		{
			get
			{
				return _fileID;
			}
			set
			{
				// String != compares by value, so assigning an equal FileID held in another string
				// object raises no events.
				if ((_fileID != value))
				{
					SendPropertyChanging();
					_fileID = value;
					SendPropertyChanged("FileID");
				}
			}
		}

		[Column(Storage="_filename", Name="FILENAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				if ((_filename != value))
				{
					SendPropertyChanging();
					_filename = value;
					SendPropertyChanged("Filename");
				}
			}
		}

		/// <summary>
		/// FileSize is an int mapped to INTEGER, so it cannot hold sizes above int.MaxValue
		/// (2,147,483,647 bytes).
		/// </summary>
		[Column(Storage="_fileSize", Name="FILESIZE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int FileSize
		{
			get
			{
				return _fileSize;
			}
			set
			{
				// Worked case: setting FileSize from 100 to 100 raises nothing, while setting it
				// from 100 to 200 raises PropertyChanging, stores 200, then raises PropertyChanged
				// with "FileSize".
				if ((_fileSize != value))
				{
					SendPropertyChanging();
					_fileSize = value;
					SendPropertyChanged("FileSize");
				}
			}
		}

		/// <summary>
		/// The primary key is not generated by the database, so it must be assigned before the
		/// object is inserted; nothing here creates it.
		/// </summary>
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
		/// IsDeleted and IsTemplate are INTEGER columns held as int, and their setters accept any
		/// int without a range check.
		/// </summary>
		[Column(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int IsDeleted
		{
			get
			{
				return _isDeleted;
			}
			set
			{
				if ((_isDeleted != value))
				{
					SendPropertyChanging();
					_isDeleted = value;
					SendPropertyChanged("IsDeleted");
				}
			}
		}

		[Column(Storage="_isTemplate", Name="IS_TEMPLATE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int IsTemplate
		{
			get
			{
				return _isTemplate;
			}
			set
			{
				if ((_isTemplate != value))
				{
					SendPropertyChanging();
					_isTemplate = value;
					SendPropertyChanged("IsTemplate");
				}
			}
		}

		[Column(Storage="_link", Name="LINK", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Link
		{
			get
			{
				return _link;
			}
			set
			{
				if ((_link != value))
				{
					SendPropertyChanging();
					_link = value;
					SendPropertyChanged("Link");
				}
			}
		}

		/// <summary>
		/// MessageID, OpID, StageID and AddressBookID are all nullable text references; nothing
		/// here makes them exclusive, so one row may set several.
		/// </summary>
		[Column(Storage="_messageID", Name="MESSAGE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string MessageID
		{
			get
			{
				return _messageID;
			}
			set
			{
				if ((_messageID != value))
				{
					SendPropertyChanging();
					_messageID = value;
					SendPropertyChanged("MessageID");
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

		[Column(Storage="_opID", Name="OPID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OpID
		{
			get
			{
				return _opID;
			}
			set
			{
				if ((_opID != value))
				{
					SendPropertyChanging();
					_opID = value;
					SendPropertyChanged("OpID");
				}
			}
		}

		/// <summary>
		/// Order of the document within its stage; new documents go after the highest.
		/// </summary>
		[Column(Storage="_position", Name="POSITION", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Nothing here stops two documents from sharing a Position.
				if ((_position != value))
				{
					SendPropertyChanging();
					_position = value;
					SendPropertyChanged("Position");
				}
			}
		}

		[Column(Storage="_stageID", Name="STAGE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string StageID
		{
			get
			{
				return _stageID;
			}
			set
			{
				if ((_stageID != value))
				{
					SendPropertyChanging();
					_stageID = value;
					SendPropertyChanged("StageID");
				}
			}
		}

		[Column(Storage="_type", Name="TYPE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Type
		{
			get
			{
				return _type;
			}
			set
			{
				if ((_type != value))
				{
					SendPropertyChanging();
					_type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the field is overwritten, so a listener can still read the old value from
		/// the object at that moment.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// Both events stay null until a handler subscribes; invoking a null event would throw.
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
