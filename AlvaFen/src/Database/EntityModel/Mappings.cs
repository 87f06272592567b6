/*
 * Gives LINQ to SQL a change-tracked object for one row that pairs OUTLOOK_ENTITY_ID text with
 * TORLEVIA_ENTITY_ID text under an integer entity type. Each Column attribute names a Storage
 * field, so a DataContext reads and writes those backing fields directly when it loads or saves a
 * row. Code that assigns through a property instead raises PropertyChanging, stores the value,
 * then raises PropertyChanged. Only ID is refreshed from the database after an insert; every other
 * column uses AutoSync.Never.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to MAPPINGS of the add-in database: links an Outlook item (or folder) to a pipeline
	/// record of the given entity type. DELETED is set when the Outlook item went away.
	/// </summary>
	[Table(Name="main.MAPPINGS")]
	public class Mappings : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared args object with an empty property name serves every PropertyChanging call,
		/// so announcing a change allocates nothing; listeners cannot tell from it which property
		/// is about to change.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		DateTime? _deleted;

		int _entityType;

		int _iD;

		int _isDeleted;

		string _outlookEntityID;

		string _torleviaEntityID;

		public Mappings()
		{
		}

		[Column(Storage="_deleted", Name="DELETED", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public DateTime? Deleted
		{
			get
			{
				return _deleted;
			}
			set
			{
				// The lifted comparison treats null and a value as different and two nulls as
				// equal, so clearing an already null DELETED raises no events.
				if ((_deleted != value))
				{
					SendPropertyChanging();
					_deleted = value;
					SendPropertyChanged("Deleted");
				}
			}
		}

		[Column(Storage="_entityType", Name="ENTITY_TYPE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int EntityType
		{
			get
			{
				return _entityType;
			}
			set
			{
				if ((_entityType != value))
				{
					SendPropertyChanging();
					_entityType = value;
					SendPropertyChanged("EntityType");
				}
			}
		}

		/// <summary>
		/// Assigned by the database (INTEGER PRIMARY KEY), so it is left out of inserts.
		/// </summary>
		[Column(Storage="_iD", Name="ID", DbType="INTEGER", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.OnInsert, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int ID
		{
			get
			{
				return _iD;
			}
			set
			{
				// When LINQ to SQL fills in the generated key after an insert, it writes _iD
				// through the Storage mapping rather than this setter, so no change events fire
				// for that write.
				if ((_iD != value))
				{
					SendPropertyChanging();
					_iD = value;
					SendPropertyChanged("ID");
				}
			}
		}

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

		[Column(Storage="_outlookEntityID", Name="OUTLOOK_ENTITY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OutlookEntityID
		{
			get
			{
				return _outlookEntityID;
			}
			set
			{
				if ((_outlookEntityID != value))
				{
					SendPropertyChanging();
					_outlookEntityID = value;
					SendPropertyChanged("OutlookEntityID");
				}
			}
		}

		[Column(Storage="_torleviaEntityID", Name="TORLEVIA_ENTITY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string TorleviaEntityID
		{
			get
			{
				return _torleviaEntityID;
			}
			set
			{
				if ((_torleviaEntityID != value))
				{
					SendPropertyChanging();
					_torleviaEntityID = value;
					SendPropertyChanged("TorleviaEntityID");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Runs before the field is written, so a subscriber such as a tracking DataContext can
		/// note the entity as changed while the old value is still in place.
		/// </summary>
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
