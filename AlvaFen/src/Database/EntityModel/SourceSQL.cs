/*
 * Two entity classes map rows of the tables UPTIME_INTEGRATION_ENV and UPTIME_LOCAL_SETTINGS for
 * LINQ to SQL. Each mapped property reads and writes a private field. A setter raises
 * PropertyChanging before it stores a new value and PropertyChanged after. A DataContext that
 * tracks these objects can learn of edits this way and pick them up on SubmitChanges. Values read
 * from the database are written straight into the Storage fields, so loading rows raises no
 * events.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
using System.Diagnostics;


namespace AlvaFen.Database.EntityModel
{
	[Table(Name="main.UPTIME_INTEGRATION_ENV")]
	public class UpTimeIntegrationEnV : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging call, so
		/// no object is allocated per change; subscribers cannot tell from it which property is
		/// about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");

		public UpTimeIntegrationEnV()
		{
		}

		private System.DateTime _created;

		/// <summary>
		/// AutoSync.Never means LINQ to SQL does not reread CREATED after an insert or update, so
		/// the in-memory value stays whatever the code last assigned.
		/// </summary>
		[Column(Storage="_created", Name="CREATED", DbType="DATETIME", IsPrimaryKey=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
			get
			{
				return this._created;
			}

			set
			{
				// The equality guard keeps events and change tracking quiet when the same value is
				// assigned again; DateTime equality compares ticks only, so two values differing
				// only in Kind count as equal and raise nothing.
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		private System.DateTime _modified;

		[Column(Storage="_modified", Name="MODIFIED", DbType="DATETIME", IsPrimaryKey=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
			get
			{
				return this._modified;
			}

			set
			{
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		private string _name;

		/// <summary>
		/// NAME is the primary key and is not generated by the database, so a caller must assign a
		/// non-null name before inserting a row.
		/// </summary>
		[Column(Storage="_name", Name="NAME", DbType="TEXT", IsPrimaryKey=true, IsDbGenerated=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string Name
		{
			get
			{
				return this._name;
			}

			set
			{
				// String inequality compares contents ordinally, so assigning an equal but
				// separate string raises no events.
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

	
		private string _value;

		/// <summary>
		/// Unlike the Value column of UpTimeLocalSettings, this column is declared not nullable.
		/// </summary>
		[Column(Storage="_value", Name="VALUE", DbType="TEXT", IsPrimaryKey=false, IsDbGenerated=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string Value
		{
			get
			{
				return this._value;
			}

			set
			{
				if ((this._value != value))
				{
					this.SendPropertyChanging();
					this._value = value;
					this.SendPropertyChanged("Value");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a null invocation.
			PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				// Unlike the changing event, each changed notification gets fresh arguments that
				// carry the property name passed by the setter.
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Table(Name="main.UPTIME_LOCAL_SETTINGS")]
	public class UpTimeLocalSettings : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");

		public UpTimeLocalSettings()
		{
		}

		private System.DateTime _created;

		[Column(Storage="_created", Name="CREATED", DbType="DATETIME", IsPrimaryKey=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
			get
			{
				return this._created;
			}

			set
			{
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		private string _id;

		/// <summary>
		/// ID is the primary key of this table and is not generated by the database, so it must be
		/// set before insert.
		/// </summary>
		[Column(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, IsDbGenerated=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string ID
		{
			get
			{
				return this._id;
			}

			set
			{
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		private System.DateTime _modified;

		[Column(Storage="_modified", Name="MODIFIED", DbType="DATETIME", IsPrimaryKey=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
			get
			{
				return this._modified;
			}

			set
			{
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		private string _name;

		[Column(Storage="_name", Name="NAME", DbType="TEXT", IsPrimaryKey=false, IsDbGenerated=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string Name
		{
			get
			{
				return this._name;
			}

			set
			{
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		private int _ownerID;

		/// <summary>
		/// OwnerID is a non-nullable INTEGER; a new instance holds 0 until assigned.
		/// </summary>
		[Column(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", IsPrimaryKey=false, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int OwnerID
		{
			get
			{
				return this._ownerID;
			}

			set
			{
				if ((this._ownerID != value))
				{
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}

		private string _value;

		/// <summary>
		/// Without CanBeNull=false this string column keeps the default nullability, so null may be
		/// stored here.
		/// </summary>
		[Column(Storage="_value", Name="VALUE", DbType="TEXT", IsPrimaryKey=false, IsDbGenerated=false, AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public string Value
		{
			get
			{
				return this._value;
			}

			set
			{
				if ((this._value != value))
				{
					this.SendPropertyChanging();
					this._value = value;
					this.SendPropertyChanged("Value");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				// The same empty-name argument object as in UpTimeIntegrationEnV is used, but each
				// class holds its own static copy.
				h(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
