/*
 * Represents one user's rights row as a LINQ to SQL entity with four integer access levels, a text
 * key and a text client reference. The DataContext reads and writes every column through its
 * backing field. Each property setter raises PropertyChanging, assigns the field, then raises
 * PropertyChanged, and it does so only when the new value differs. No column is generated or
 * refreshed by the database, so every value, the key included, comes from the caller or from the
 * loaded row.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to MASTER_RIGHTS: the access levels of one user. A level below 2 withholds the
	/// right to write that kind of record.
	/// </summary>
	[Table(Name="main.MASTER_RIGHTS")]
	public class MasterRights : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every instance and every property; because its name is empty, the changing
		/// notice never says which column is affected.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		int _accessAccountsAndContacts;

		int _accessDocumentsExT;

		int _accessPrivateAccountsAndContacts;

		int _accessPublicOpPtYS;

		string _iD;

		string _upTime_ClientID;

		public MasterRights()
		{
		}

		/// <summary>
		/// A new object starts every access level at 0. Saved unchanged, the row holds 0 here,
		/// which falls under the below-2 rule in the class summary.
		/// </summary>
		[Column(Storage="_accessAccountsAndContacts", Name="ACCESS_ACCOUNTS_AND_CONTACTS", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int AccessAccountsAndContacts
		{
			get
			{
				return _accessAccountsAndContacts;
			}
			set
			{
				if ((_accessAccountsAndContacts != value))
				{
					SendPropertyChanging();
					_accessAccountsAndContacts = value;
					SendPropertyChanged("AccessAccountsAndContacts");
				}
			}
		}

		[Column(Storage="_accessDocumentsExT", Name="ACCESS_DOCUMENTS_EXT", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int AccessDocumentsExT
		{
			get
			{
				return _accessDocumentsExT;
			}
			set
			{
				if ((_accessDocumentsExT != value))
				{
					SendPropertyChanging();
					_accessDocumentsExT = value;
					SendPropertyChanged("AccessDocumentsExT");
				}
			}
		}

		[Column(Storage="_accessPrivateAccountsAndContacts", Name="ACCESS_PRIVATE_ACCOUNTS_AND_CONTACTS", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int AccessPrivateAccountsAndContacts
		{
			get
			{
				return _accessPrivateAccountsAndContacts;
			}
			set
			{
				if ((_accessPrivateAccountsAndContacts != value))
				{
					SendPropertyChanging();
					_accessPrivateAccountsAndContacts = value;
					SendPropertyChanged("AccessPrivateAccountsAndContacts");
				}
			}
		}

		[Column(Storage="_accessPublicOpPtYS", Name="ACCESS_PUBLIC_OPPTYS", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int AccessPublicOpPtYS
		{
			get
			{
				return _accessPublicOpPtYS;
			}
			set
			{
				if ((_accessPublicOpPtYS != value))
				{
					SendPropertyChanging();
					_accessPublicOpPtYS = value;
					SendPropertyChanged("AccessPublicOpPtYS");
				}
			}
		}

		/// <summary>
		/// The key is not database generated and the mapping declares it non-null, so the caller
		/// has to assign it before the object is inserted.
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
				// String != compares contents, so assigning an equal string from another source
				// raises no events.
				if ((_iD != value))
				{
					SendPropertyChanging();
					_iD = value;
					SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// The user's UPTIME_CLIENTS.ID, stored as text.
		/// </summary>
		[Column(Storage="_upTime_ClientID", Name="UPTIME_CLIENT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string UpTime_ClientID
		{
			get
			{
				return _upTime_ClientID;
			}
			set
			{
				if ((_upTime_ClientID != value))
				{
					SendPropertyChanging();
					_upTime_ClientID = value;
					SendPropertyChanged("UpTime_ClientID");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Checks for subscribers first; with none attached, a setter change amounts to a field
		/// write.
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
