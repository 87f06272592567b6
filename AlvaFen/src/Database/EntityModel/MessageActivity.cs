/*
 * Maps one task row to a LINQ to SQL entity. Its columns are text keys for the activity type,
 * address book entry and opportunity, integer owner, delegated client, priority and status, and
 * nullable completion and end dates. Loading and saving go through the Storage fields named in
 * each Column attribute. Assignments through properties raise a PropertyChanging notice, store the
 * value and raise a named PropertyChanged notice, and skip both steps when the value is equal. No
 * column is database generated or refreshed after a save.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to MESSAGE_ACTIVITY: a task. STATUS 3 means completed; COMPLETED_AT and
	/// COMPLETED_BY are kept for that status only.
	/// </summary>
	[Table(Name="main.MESSAGE_ACTIVITY")]
	public class MessageActivity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Handing out one cached instance keeps change announcements allocation-free; the empty
		/// name is the same for every property.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _activityTypesID;

		string _addressBookID;

		/// <summary>
		/// Nullable, so a task that is not completed can store no completion time.
		/// </summary>
		DateTime? _completedAt;

		string _completedBy;

		DateTime _created;

		/// <summary>
		/// Plain int with CanBeNull false, so a task always stores a delegated client number, which
		/// is 0 if the caller never assigned one.
		/// </summary>
		int _delegatedClientID;

		string _description;

		/// <summary>
		/// Nullable, so a task can be stored with no END_DATE, whereas the appointment mapping
		/// requires one.
		/// </summary>
		DateTime? _endDate;

		string _iD;

		int _isDeleted;

		DateTime _modified;

		string _opPtYID;

		int _ownerID;

		int _priority;

		int? _revision;

		int _status;

		string _subject;

		public MessageActivity()
		{
		}

		[Column(Storage="_activityTypesID", Name="ACTIVITY_TYPES_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string ActivityTypesID
		{
			get
			{
				return _activityTypesID;
			}
			set
			{
				if ((_activityTypesID != value))
				{
					SendPropertyChanging();
					_activityTypesID = value;
					SendPropertyChanged("ActivityTypesID");
				}
			}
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

		[Column(Storage="_completedAt", Name="COMPLETED_AT", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public DateTime? CompletedAt
		{
			get
			{
				return _completedAt;
			}
			set
			{
				// Moving CompletedAt from a time back to null, as when a task leaves status 3,
				// counts as a change and raises both events.
				if ((_completedAt != value))
				{
					SendPropertyChanging();
					_completedAt = value;
					SendPropertyChanged("CompletedAt");
				}
			}
		}

		[Column(Storage="_completedBy", Name="COMPLETED_BY", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string CompletedBy
		{
			get
			{
				return _completedBy;
			}
			set
			{
				if ((_completedBy != value))
				{
					SendPropertyChanging();
					_completedBy = value;
					SendPropertyChanged("CompletedBy");
				}
			}
		}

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

		[Column(Storage="_delegatedClientID", Name="DELEGATED_CLIENT_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int DelegatedClientID
		{
			get
			{
				return _delegatedClientID;
			}
			set
			{
				if ((_delegatedClientID != value))
				{
					SendPropertyChanging();
					_delegatedClientID = value;
					SendPropertyChanged("DelegatedClientID");
				}
			}
		}

		[Column(Storage="_description", Name="DESCRIPTION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if ((_description != value))
				{
					SendPropertyChanging();
					_description = value;
					SendPropertyChanged("Description");
				}
			}
		}

		[Column(Storage="_endDate", Name="END_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public DateTime? EndDate
		{
			get
			{
				return _endDate;
			}
			set
			{
				if ((_endDate != value))
				{
					SendPropertyChanging();
					_endDate = value;
					SendPropertyChanged("EndDate");
				}
			}
		}

		/// <summary>
		/// The text key is not generated by the database, so it must be set before the object is
		/// attached or inserted. It also keys the DataContext's identity cache, and LINQ to SQL
		/// refuses a changed identity member on a tracked object.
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

		[Column(Storage="_opPtYID", Name="OPPTY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OpPtYID
		{
			get
			{
				return _opPtYID;
			}
			set
			{
				if ((_opPtYID != value))
				{
					SendPropertyChanging();
					_opPtYID = value;
					SendPropertyChanged("OpPtYID");
				}
			}
		}

		[Column(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int OwnerID
		{
			get
			{
				return _ownerID;
			}
			set
			{
				if ((_ownerID != value))
				{
					SendPropertyChanging();
					_ownerID = value;
					SendPropertyChanged("OwnerID");
				}
			}
		}

		/// <summary>
		/// No range check here; any int, negative included, is stored as given.
		/// </summary>
		[Column(Storage="_priority", Name="PRIORITY", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Priority
		{
			get
			{
				return _priority;
			}
			set
			{
				if ((_priority != value))
				{
					SendPropertyChanging();
					_priority = value;
					SendPropertyChanged("Priority");
				}
			}
		}

		[Column(Storage="_revision", Name="REVISION", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? Revision
		{
			get
			{
				return _revision;
			}
			set
			{
				if ((_revision != value))
				{
					SendPropertyChanging();
					_revision = value;
					SendPropertyChanged("Revision");
				}
			}
		}

		/// <summary>
		/// The setter only stores STATUS; setting it to 3 does not touch CompletedAt or
		/// CompletedBy. A change to 3 therefore needs both set alongside it, and a change away from
		/// 3 needs both cleared.
		/// </summary>
		[Column(Storage="_status", Name="STATUS", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Status
		{
			get
			{
				return _status;
			}
			set
			{
				// Assigning 3 to a task already at 3 raises no events, so listeners see only real
				// transitions.
				if ((_status != value))
				{
					SendPropertyChanging();
					_status = value;
					SendPropertyChanged("Status");
				}
			}
		}

		[Column(Storage="_subject", Name="SUBJECT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Subject
		{
			get
			{
				return _subject;
			}
			set
			{
				if ((_subject != value))
				{
					SendPropertyChanging();
					_subject = value;
					SendPropertyChanged("Subject");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called before each field write, which gives a tracking DataContext the chance to record
		/// the entity as modified while it still holds the old value.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Virtual, like SendPropertyChanging, so a derived entity can override it to add work;
		/// every setter in the class routes through these two.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
