/*
 * Maps each row of main.TAB_SETTINGS for System.Data.Linq as an object. It holds a text primary
 * key, a name, a window string, an integer owner, an integer deleted marker, a double order value,
 * a binary settings blob and created and modified timestamps. A DataContext loading rows writes
 * straight into the Storage fields, without events. After that, each assignment that changes a
 * value raises PropertyChanging, stores the value and raises PropertyChanged, and the DataContext
 * uses this to decide which rows to write on SubmitChanges. Within this class the events are
 * raised only through the two virtual Send methods, which a subclass can override.
 */
namespace AlvaFen.Database.EntityModel
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Diagnostics;
	
	
	[global::System.Data.Linq.Mapping.Table(Name="main.TAB_SETTINGS")]
	public class TabSettings : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// This single instance is reused for every changing notification. Its property name is
		/// empty, so a PropertyChanging handler cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		private System.DateTime _created;
		
		private string _id;
		
		private int _isDeleted;
		
		private System.DateTime _modified;
		
		private string _name;
		
		private int _ownerID;
		
		private byte[] _settings;
		
		private double _tabOrder;
		
		private string _window;
		
		public TabSettings()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public System.DateTime Created
		{
			get
			{
				return this._created;
			}
			set
			{
				// DateTime values are compared by ticks alone. Setting the same instant with
				// another Kind counts as no change, and the earlier Kind is kept.
				if ((this._created != value))
				{
					// The changing event fires before the store so the change tracker can copy the
					// old values first. Reversing these lines would make the copy match the new
					// values.
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// ID is the primary key the DataContext uses for identity. AutoSync.Never on all columns
		/// means SubmitChanges never refreshes them from the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
			set
			{
				if ((this._isDeleted != value))
				{
					this.SendPropertyChanging();
					this._isDeleted = value;
					this.SendPropertyChanged("IsDeleted");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", Name="NAME", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_settings", Name="SETTINGS", DbType="BLOB", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public byte[] Settings
		{
			get
			{
				return this._settings;
			}
			set
			{
				// Arrays are compared by reference here. A new array with identical bytes still
				// raises both events, while editing the bytes of the array already held raises
				// nothing, so the tracker is never told. Replace the array to record a change.
				if ((this._settings != value))
				{
					this.SendPropertyChanging();
					this._settings = value;
					this.SendPropertyChanged("Settings");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_tabOrder", Name="TAB_ORDER", DbType="DOUBLE", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public double TabOrder
		{
			get
			{
				return this._tabOrder;
			}
			set
			{
				// NaN is never equal to itself, so assigning NaN over NaN still raises both
				// events. Assigning -0.0 over 0.0 raises nothing, because the two compare equal.
				if ((this._tabOrder != value))
				{
					this.SendPropertyChanging();
					this._tabOrder = value;
					this.SendPropertyChanged("TabOrder");
				}
			}
		}
		
		/// <summary>
		/// CHAR(50) is only the declared column type; the setter stores strings of any length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_window", Name="WINDOW", DbType="CHAR(50)", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Window
		{
			get
			{
				return this._window;
			}
			set
			{
				if ((this._window != value))
				{
					this.SendPropertyChanging();
					this._window = value;
					this.SendPropertyChanged("Window");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			// Unlike the changing event, this one builds new args carrying the property name. Each
			// setter passes a literal name that must match its property for bindings to react.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
