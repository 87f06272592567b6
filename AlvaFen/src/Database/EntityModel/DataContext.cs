/*
 * Maps four tables of the "main" schema to LINQ to SQL entity classes, one class per table, each
 * column held in a private field that the Column attribute's Storage names. When LINQ to SQL loads
 * a row it writes those fields directly, so no events fire while an object is being filled. Later
 * assignments go through the property setters. Each setter compares the new value with the field
 * and, only on a difference, raises PropertyChanging, stores the value, then raises
 * PropertyChanged, so a tracking context sees the old value before it is replaced.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;
using System.ComponentModel;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Row of UPTIME_SALES_TEAM keyed by the text ID. Every mapped column is declared non-null, and
	/// AutoSync.Never on each means values the database generates on insert or update are not read
	/// back into the object.
	/// </summary>
	[Table(Name = "main.UPTIME_SALES_TEAM")]
	public class UpTimeSalesTeam : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region INotifyPropertyChanging, INotifyPropertyChanged
		/// <summary>
		/// A DataContext that tracks this object subscribes here so it can copy the original values
		/// before the first change; with no subscriber the raise is simply skipped.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region Extensibility Method Definitions
		/// <summary>
		/// Passes the one shared args object whose property name is empty, so handlers learn that
		/// something is about to change but not which property.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
				PropertyChanging(this, emptyChangingEventArgs);
		}

		/// <summary>
		/// Copies the delegate to a local first, so a handler removed by another thread between the
		/// null test and the call cannot leave a null to invoke.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			var ph = PropertyChanged;
			
			if ((ph != null))
				ph(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Private Fields

		/// <summary>
		/// Created once per class and reused by every PropertyChanging raise in the class, which
		/// avoids an allocation per assignment.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs ("");
		private int _clientID;
		private System.DateTime _created;
		private string _id;
		private System.DateTime _modified;
		private string _opID;
		private int _role;

		#endregion

		#region backing fields for columns

		/// <summary>
		/// Storage points LINQ to SQL at the field, so loaded rows bypass this setter and raise no
		/// events. As a non-null int, an unassigned client is stored as zero rather than null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_clientID", Name="CLIENT_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int ClientID
		{
	 		get {
				return this._clientID;
			}
			set {
				// Equal values return without events, so assigning the same number twice marks
				// nothing as changed.
				if ((this._clientID != value))
				{
					// PropertyChanging has to fire before the field is written; reversing these
					// steps would let a tracker record the new value as the original.
					this.SendPropertyChanging();
					this._clientID = value;
					this.SendPropertyChanged("ClientID");
				}
			}
		}

		/// <summary>
		/// DateTime equality compares ticks only, so a value that differs just in Kind counts as
		/// unchanged and raises no events. An object never assigned keeps DateTime.MinValue.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
	 		get {
				return this._created;
			}
			set {
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		/// <summary>
		/// Primary key: LINQ to SQL uses this value for identity, so two loads of the same ID in
		/// one context return one object. It is null after construction and must be set before
		/// insert, since the column is declared non-null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string ID
		{
	 		get {
				return this._id;
			}
			set {
				// String inequality compares contents ordinally, so a new string with the same
				// characters is not a change.
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
	 		get {
				return this._modified;
			}
			set {
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opID", Name="OPID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string OpID
		{
	 		get {
				return this._opID;
			}
			set {
				if ((this._opID != value))
				{
					this.SendPropertyChanging();
					this._opID = value;
					this.SendPropertyChanged("OpID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_role", Name="ROLE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int Role
		{
	 		get {
				return this._role;
			}
			set {
				if ((this._role != value))
				{
					this.SendPropertyChanging();
					this._role = value;
					this.SendPropertyChanged("Role");
				}
			}
		}

		#endregion
		/// <summary>
		/// Leaves every field at its default: null strings, zero integers and DateTime.MinValue
		/// dates.
		/// </summary>
		public UpTimeSalesTeam()
		{
		}
	}

	/// <summary>
	/// Row of UPTIME_SALES_UNIT. ParentID and SalesUnitName are the only columns here declared
	/// nullable, and both are text.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_SALES_UNIT")]
	public class UpTimeSalesUnit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region INotifyPropertyChanging, INotifyPropertyChanged
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region Extensibility Method Definitions
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
				PropertyChanging(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			var ph = PropertyChanged;
			
			if ((ph != null))
				ph(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Private Fields

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs ("");
		private System.DateTime _created;
		private string _id;
		private int _isDeleted;
		private System.DateTime _modified;
		private string _parentID;
		private string _salesUnitName;

		#endregion

		#region backing fields for columns

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
	 		get {
				return this._created;
			}
			set {
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string ID
		{
	 		get {
				return this._id;
			}
			set {
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// Stored as an INTEGER rather than a bool, so any int passes through unchecked. The setter
		/// compares numbers, not truthiness, so changing 1 to 2 still counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int IsDeleted
		{
	 		get {
				return this._isDeleted;
			}
			set {
				if ((this._isDeleted != value))
				{
					this.SendPropertyChanging();
					this._isDeleted = value;
					this.SendPropertyChanged("IsDeleted");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
	 		get {
				return this._modified;
			}
			set {
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		/// <summary>
		/// No CanBeNull here, so the column accepts null, and assigning null over null raises
		/// nothing.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parentID", Name="PARENT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public string ParentID
		{
	 		get {
				return this._parentID;
			}
			set {
				if ((this._parentID != value))
				{
					this.SendPropertyChanging();
					this._parentID = value;
					this.SendPropertyChanged("ParentID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitName", Name="SALES_UNIT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public string SalesUnitName
		{
	 		get {
				return this._salesUnitName;
			}
			set {
				if ((this._salesUnitName != value))
				{
					this.SendPropertyChanging();
					this._salesUnitName = value;
					this.SendPropertyChanged("SalesUnitName");
				}
			}
		}

		#endregion
		/// <summary>
		/// Fields start at defaults, with IsDeleted zero and ParentID and SalesUnitName null.
		/// </summary>
		public UpTimeSalesUnit()
		{
		}
	}

	/// <summary>
	/// Row of UPTIME_SALES_UNIT_MEMBERS. Unlike the team table, ClientID here is
	/// Nullable&lt;int&gt;, and the text SalesUnitID may also be null.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_SALES_UNIT_MEMBERS")]
	public class UpTimeSalesUnitMembers : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region INotifyPropertyChanging, INotifyPropertyChanged
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region Extensibility Method Definitions
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
				PropertyChanging(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			var ph = PropertyChanged;
			
			if ((ph != null))
				ph(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Private Fields

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs ("");
		private System.Nullable<int> _clientID;
		private System.DateTime _created;
		private string _id;
		private System.DateTime _modified;
		private int _role;
		private string _salesUnitID;

		#endregion

		#region backing fields for columns

		/// <summary>
		/// Nullable lets a row exist without a client; CanBeNull is omitted, so the column takes
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_clientID", Name="CLIENT_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public System.Nullable<int> ClientID
		{
	 		get {
				return this._clientID;
			}
			set {
				// Lifted comparison: null against 5 differs and raises both events, while null
				// against null is equal and raises none.
				if ((this._clientID != value))
				{
					this.SendPropertyChanging();
					this._clientID = value;
					this.SendPropertyChanged("ClientID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
	 		get {
				return this._created;
			}
			set {
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string ID
		{
	 		get {
				return this._id;
			}
			set {
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
	 		get {
				return this._modified;
			}
			set {
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_role", Name="ROLE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int Role
		{
	 		get {
				return this._role;
			}
			set {
				if ((this._role != value))
				{
					this.SendPropertyChanging();
					this._role = value;
					this.SendPropertyChanged("Role");
				}
			}
		}

		/// <summary>
		/// Text column with no CanBeNull, so a member row may be saved with this value null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public string SalesUnitID
		{
	 		get {
				return this._salesUnitID;
			}
			set {
				if ((this._salesUnitID != value))
				{
					this.SendPropertyChanging();
					this._salesUnitID = value;
					this.SendPropertyChanged("SalesUnitID");
				}
			}
		}

		#endregion
		/// <summary>
		/// Leaves ClientID and SalesUnitID null, Role zero and both dates at DateTime.MinValue.
		/// </summary>
		public UpTimeSalesUnitMembers()
		{
		}
	}

	/// <summary>
	/// Row of UPTIME_SAVED_FILTERS. Settings is the only BLOB column and the only one in this class
	/// declared nullable, while Entity, OwnerID and ShareMode are plain integers whose setters
	/// check no range.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_SAVED_FILTERS")]
	public class UpTimeSavedFilters : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region INotifyPropertyChanging, INotifyPropertyChanged
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region Extensibility Method Definitions
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
				PropertyChanging(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			var ph = PropertyChanged;

			if ((ph != null))
				ph(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Private Fields

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs ("");
		private System.DateTime _created;
		private int _entity;
		private string _id;
		private int _isDeleted;
		private System.DateTime _modified;
		private string _name;
		private int _ownerID;
		private byte[] _settings;
		private int _shareMode;

		#endregion

		#region backing fields for columns

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Created
		{
	 		get {
				return this._created;
			}
			set {
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_entity", Name="ENTITY", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int Entity
		{
	 		get {
				return this._entity;
			}
			set {
				if ((this._entity != value))
				{
					this.SendPropertyChanging();
					this._entity = value;
					this.SendPropertyChanged("Entity");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string ID
		{
	 		get {
				return this._id;
			}
			set {
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int IsDeleted
		{
	 		get {
				return this._isDeleted;
			}
			set {
				if ((this._isDeleted != value))
				{
					this.SendPropertyChanging();
					this._isDeleted = value;
					this.SendPropertyChanged("IsDeleted");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public System.DateTime Modified
		{
	 		get {
				return this._modified;
			}
			set {
				if ((this._modified != value))
				{
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}

		/// <summary>
		/// Name is declared non-null, yet a new object holds null here until it is assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", Name="NAME", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public string Name
		{
	 		get {
				return this._name;
			}
			set {
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int OwnerID
		{
	 		get {
				return this._ownerID;
			}
			set {
				if ((this._ownerID != value))
				{
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}

		/// <summary>
		/// The byte[] test compares references, so assigning a different array with identical bytes
		/// still raises both events, while editing the current array in place goes through no
		/// setter and raises none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_settings", Name="SETTINGS", DbType="BLOB", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode]
		public byte[] Settings
		{
	 		get {
				return this._settings;
			}
			set {
				if ((this._settings != value))
				{
					this.SendPropertyChanging();
					this._settings = value;
					this.SendPropertyChanged("Settings");
				}
			}
		}

		/// <summary>
		/// Stored as a raw int; the setter accepts any value and checks no range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_shareMode", Name="SHARE_MODE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode]
		public int ShareMode
		{
	 		get {
				return this._shareMode;
			}
			set {
				if ((this._shareMode != value))
				{
					this.SendPropertyChanging();
					this._shareMode = value;
					this.SendPropertyChanged("ShareMode");
				}
			}
		}

		#endregion
		/// <summary>
		/// Defaults leave Settings, Name and ID null, and every integer column zero.
		/// </summary>
		public UpTimeSavedFilters()
		{
		}
	}
}
#pragma warning restore 1591
