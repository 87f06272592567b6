using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to ADDRESSBOOK_AUDIT. Only the key is mapped; the table is reached through
	/// TorleviaStorageEm and its other columns are read by raw SQL where needed.
	/// </summary>
	[Table(Name="main.ADDRESSBOOK_AUDIT")]
	public class AddressBookAudit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _iD;

		public AddressBookAudit()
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
