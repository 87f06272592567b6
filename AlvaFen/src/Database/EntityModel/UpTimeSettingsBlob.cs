/*
 * Maps rows of UPTIME_SETTINGS_BLOB to objects for DbLinq, keyed on NAME, with VALUE held as a
 * byte array in a BLOB column. Every setter skips unchanged values. Otherwise it raises
 * PropertyChanging, writes the field, then raises PropertyChanged with the property's name, which
 * lets a subscribed change tracker capture state before and after each edit.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using DbLinq.Data.Linq;
using System.Data.Linq.Mapping;
using DbLinq.Sqlite;
using System.Data;
using DbLinq.Vendor;

namespace AlvaFen.Database.EntityModel
{
	[Table(Name="main.UPTIME_SETTINGS_BLOB")]
	public class UpTimeSettingsBlob : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		DateTime _created;

		DateTime _modified;

		string _name;

		byte[] _value;

		public UpTimeSettingsBlob()
		{
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", Name="NAME", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_value", Name="VALUE", DbType="BLOB", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public byte[] Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Byte[] != compares references, not contents. Assigning a new array with
				// identical bytes still raises both events, while editing the current array in
				// place raises none, so listeners only see a changed blob when a different array
				// is assigned.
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

		/// <summary>
		/// Raises the event only when a subscriber exists. It passes the shared empty-name args, so
		/// handlers cannot tell which property is about to change.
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
#pragma warning restore 1591
