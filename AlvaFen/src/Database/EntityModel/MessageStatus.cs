/*
 * Keeps one MESSAGE_STATUS row as a LINQ to SQL entity: a text key, the message it refers to and
 * an integer status. Setters raise change notices around each real change, while the DataContext
 * fills the backing fields directly.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to MESSAGE_STATUS: a user's own state of a message. STATUS 2 means the user no
	/// longer follows it.
	/// </summary>
	[Table(Name="main.MESSAGE_STATUS")]
	public class MessageStatus : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _iD;

		string _messageID;

		int _status;

		public MessageStatus()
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
		/// Nullable text, so the mapping alone does not require a status row to name a message.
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
				// Writing 2 to a row already at 2 raises no events, so a status change is reported
				// only once.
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

		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// With no PropertyChanged subscriber, the call does nothing beyond the null check.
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
