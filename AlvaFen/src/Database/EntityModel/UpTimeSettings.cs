/*
 * Maps rows of the UPTIME_SETTINGS table in the main database to objects for DbLinq, with one
 * property per column and NAME as the primary key. Each setter does nothing when the value is
 * unchanged. Otherwise it raises PropertyChanging, stores the value, then raises PropertyChanged
 * with the property's name, so a subscribed change tracker sees every real edit in order.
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
	[Table(Name="main.UPTIME_SETTINGS")]
	public class UpTimeSettings : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One instance is shared by every object and every property. Changing notifications
		/// therefore never name the property about to change; listeners only learn that this object
		/// is about to be modified.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		DateTime _created;

		DateTime _modified;

		string _name;

		string _value;

		public UpTimeSettings()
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
				// The changing event fires before the field is written, so listeners still see the
				// old value.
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

		/// <summary>
		/// NAME is the non-null primary key. String != compares contents, so reassigning an equal
		/// string raises nothing.
		/// </summary>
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

		/// <summary>
		/// VALUE is the only column here without CanBeNull=false. As on every column,
		/// AutoSync.Never means nothing is read back from the database after an insert or update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_value", Name="VALUE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Value
		{
			get
			{
				return _value;
			}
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
#pragma warning restore 1591
