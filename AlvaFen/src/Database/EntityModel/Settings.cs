/*
 * Holds one SETTINGS row as a LINQ to SQL entity. NAME and VALUE are both free text and neither is
 * a key, so the mapping does not stop two rows from sharing a name. Setters raise change events
 * only when the new value differs.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to SETTINGS of the add-in database: named values such as the last sync time.
	/// </summary>
	[Table(Name="main.SETTINGS")]
	public class Settings : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		int _iD;

		string _name;

		string _value;

		public Settings()
		{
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
			// AutoSync.OnInsert writes the generated number back after an insert, so a new
			// instance reads 0 here until it has been saved.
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

		[Column(Storage="_name", Name="NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ((_name != value))
				{
					SendPropertyChanging();
					_name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		[Column(Storage="_value", Name="VALUE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Value
		{
			get
			{
				return _value;
			}
			// The value is stored as TEXT, so numbers and times come back as strings for the
			// caller to parse. The string comparison is ordinal and case-sensitive, so changing
			// "On" to "on" counts as a change.
			set
			{
				if ((_value != value))
				{
					SendPropertyChanging();
					_value = value;
					SendPropertyChanged("Value");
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
