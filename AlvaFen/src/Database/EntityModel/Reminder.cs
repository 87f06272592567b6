/*
 * Holds one REMINDER row as a LINQ to SQL entity that raises change events. LINQ to SQL fills the
 * private fields directly through each Storage name when it loads a row, so loading raises no
 * events. A setter that gets a different value raises PropertyChanging, stores the value, then
 * raises PropertyChanged, so a tracker can copy the old values before they are lost. A new
 * instance holds 0 in the integer columns, DateTime.MinValue in the dates and null in the text
 * columns until they are set.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to REMINDER: a user's reminder on a task (MESSAGE_ACTIVITY_ID) or an appointment
	/// (MESSAGE_APPOINTMENT_ID); END_DATE is the time it is due. STATUS 2 means dismissed.
	/// </summary>
	[Table(Name="main.REMINDER")]
	public class Reminder : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance serves every change because it carries no property name, while
		/// PropertyChanged gets a new argument that names the property.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		DateTime _created;

		DateTime _endDate;

		string _iD;

		int _isDeleted;

		string _messageActivityID;

		string _messageAppointmentID;

		DateTime _modified;

		int _ownerID;

		int _status;

		/// <summary>
		/// Sets nothing, so ID stays null until a caller assigns it. ID is neither generated by the
		/// database nor synced back (AutoSync.Never), so it must be in place before the row is
		/// written.
		/// </summary>
		public Reminder()
		{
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
				// DateTime equality compares ticks only and ignores Kind, so assigning a UTC time
				// with the same ticks as a stored local time raises no events and is not seen as a
				// change.
				if ((_created != value))
				{
					SendPropertyChanging();
					_created = value;
					SendPropertyChanged("Created");
				}
			}
		}

		[Column(Storage="_endDate", Name="END_DATE", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public DateTime EndDate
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

		/// <summary>
		/// This column and MessageAppointmentID leave out CanBeNull=false, so null is a valid value
		/// for either one.
		/// </summary>
		[Column(Storage="_messageActivityID", Name="MESSAGE_ACTIVITY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string MessageActivityID
		{
			get
			{
				return _messageActivityID;
			}
			set
			{
				if ((_messageActivityID != value))
				{
					SendPropertyChanging();
					_messageActivityID = value;
					SendPropertyChanged("MessageActivityID");
				}
			}
		}

		[Column(Storage="_messageAppointmentID", Name="MESSAGE_APPOINTMENT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string MessageAppointmentID
		{
			get
			{
				return _messageAppointmentID;
			}
			set
			{
				if ((_messageAppointmentID != value))
				{
					SendPropertyChanging();
					_messageAppointmentID = value;
					SendPropertyChanged("MessageAppointmentID");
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
		/// The setter takes any integer and checks only whether it differs, so setting 2 on a row
		/// that already holds 2 raises nothing.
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
				if ((_status != value))
				{
					SendPropertyChanging();
					_status = value;
					SendPropertyChanged("Status");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached, so an untracked instance costs only the null
		/// check.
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
