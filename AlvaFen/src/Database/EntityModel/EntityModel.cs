/*
 * Maps rows of four LINQ to SQL tables in the main schema (attitudes, attitude relations, clients
 * and currencies) onto plain entity objects, one private field per column. Each public property's
 * setter compares the incoming value with its field and does nothing if they are equal. Otherwise
 * it raises PropertyChanging, stores the value and raises PropertyChanged with the property's
 * name. A DataContext or UI binding that subscribes to those events is told of every real edit,
 * with the old value still readable during PropertyChanging. The classes share no state with each
 * other, and none needs its members called in any particular order.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Entity for the UPTIME_ATTITUDES table, keyed by a text ID. Its columns are all declared with
	/// AutoSync.Never, so LINQ to SQL does not read values back into the object after an insert or
	/// update. What the caller assigns is what the object holds.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_ATTITUDES")]
	public class UpTimeAttitudes : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance per class serves every PropertyChanging event raised by every object
		/// of that class. Its property name is empty, so a listener learns that some property is
		/// about to change but not which one.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _attitudeName;
		
		private System.DateTime _created;
		
		private string _id;
		
		private int _isDeleted;
		
		private System.DateTime _modified;
		
		/// <summary>
		/// Nullable because OWNER_ID has no CanBeNull=false. A row with NULL in that column loads
		/// as null rather than 0.
		/// </summary>
		private System.Nullable<int> _ownerID;

		/// <summary>
		/// Nothing is initialised here, so a new object starts with null strings, 0 for ints, null
		/// for nullables and DateTime.MinValue for the dates until the caller sets them.
		/// </summary>
		public UpTimeAttitudes()
		{
		}
		
		/// <summary>
		/// Storage names the backing field, so LINQ to SQL writes _attitudeName directly when it
		/// loads a row. That bypasses the setter and raises no change events while the object is
		/// materialised. DebuggerNonUserCode makes the debugger step over these accessors.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_attitudeName", Name="ATTITUDE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AttitudeName
		{
			get
			{
				return this._attitudeName;
			}
			set
			{
				// String != compares contents, not references. Assigning an equal string, such as
				// "A" over another "A", raises no events and marks nothing as changed.
				if ((this._attitudeName != value))
				{
					// The changing notification must come before the assignment so a tracker can
					// snapshot the old value. The changed notification must come after it so
					// listeners read the new one.
					this.SendPropertyChanging();
					this._attitudeName = value;
					this.SendPropertyChanged("AttitudeName");
				}
			}
		}
		
		/// <summary>
		/// Nothing in this class sets Created or Modified. Unless the caller assigns them, an
		/// insert writes DateTime.MinValue into these non-null DATETIME columns.
		/// </summary>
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
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// Primary key stored as TEXT. CanBeNull=false describes the column only; this setter
		/// accepts null like any other string property.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		/// <summary>
		/// Kept as a plain int, not a bool. The setter passes any integer through and nothing here
		/// limits it to particular values.
		/// </summary>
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
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public System.Nullable<int> OwnerID
		{
			get
			{
				return this._ownerID;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null to null counts as equal and raises
				// nothing, while null to 0 counts as a change and raises both events.
				if ((this._ownerID != value))
				{
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised once per actual change, before the field is written. With no subscribers the null
		/// check skips it, so an untracked object costs only the comparison.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Allocates new event arguments on every call, carrying the property name passed by the
		/// setter. Listeners can therefore tell which property changed, unlike in the changing
		/// event.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Entity for UPTIME_ATTITUDES_RELATION, keyed by its own text ID. No association attribute is
	/// declared, so LINQ to SQL builds no navigation from here to UpTimeAttitudes. Queries must
	/// match AttitudeID against UpTimeAttitudes.ID themselves.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_ATTITUDES_RELATION")]
	public class UpTimeAttitudesRelation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _attitudeID;
		
		private System.DateTime _created;
		
		private string _id;
		
		private System.DateTime _modified;
		
		private string _ppMid;

		public UpTimeAttitudesRelation()
		{
		}
		
		/// <summary>
		/// Text column that may be NULL, so a relation row can exist with no attitude value.
		/// Nothing here checks that the value matches an existing attitude ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_attitudeID", Name="ATTITUDE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string AttitudeID
		{
			get
			{
				return this._attitudeID;
			}
			set
			{
				if ((this._attitudeID != value))
				{
					this.SendPropertyChanging();
					this._attitudeID = value;
					this.SendPropertyChanged("AttitudeID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		/// <summary>
		/// Column PPM_ID is exposed under the property name PpMid. LINQ queries must use the
		/// property name, and the generated SQL uses the column name.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ppMid", Name="PPM_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string PpMid
		{
			get
			{
				return this._ppMid;
			}
			set
			{
				if ((this._ppMid != value))
				{
					this.SendPropertyChanging();
					this._ppMid = value;
					this.SendPropertyChanged("PpMid");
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
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Entity for UPTIME_CLIENTS. Unlike the other three classes, its key is an INTEGER rather than
	/// TEXT. Name and e-mail columns may be NULL; MasterRightID may not.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_CLIENTS")]
	public class UpTimeClients : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _created;
		
		private string _defaultSalesUnitID;
		
		private string _email;
		
		private string _firstName;
		
		private int _id;
		
		private int _isDeleted;
		
		private string _lastName;
		
		private string _masterRightID;
		
		private string _middleName;
		
		private System.DateTime _modified;

		public UpTimeClients()
		{
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_defaultSalesUnitID", Name="DEFAULT_SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string DefaultSalesUnitID
		{
			get
			{
				return this._defaultSalesUnitID;
			}
			set
			{
				if ((this._defaultSalesUnitID != value))
				{
					this.SendPropertyChanging();
					this._defaultSalesUnitID = value;
					this.SendPropertyChanged("DefaultSalesUnitID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_email", Name="EMAIL", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email
		{
			get
			{
				return this._email;
			}
			set
			{
				if ((this._email != value))
				{
					this.SendPropertyChanging();
					this._email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_firstName", Name="FIRSTNAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string FirstName
		{
			get
			{
				return this._firstName;
			}
			set
			{
				if ((this._firstName != value))
				{
					this.SendPropertyChanging();
					this._firstName = value;
					this.SendPropertyChanged("FirstName");
				}
			}
		}
		
		/// <summary>
		/// IsDbGenerated tells LINQ to SQL that the database supplies this key on insert, so the
		/// value set here before inserting is not used as the key. It is declared with
		/// AutoSync.Never like every other column in this document.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="INTEGER", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		public int ID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastName", Name="LASTNAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string LastName
		{
			get
			{
				return this._lastName;
			}
			set
			{
				if ((this._lastName != value))
				{
					this.SendPropertyChanging();
					this._lastName = value;
					this.SendPropertyChanged("LastName");
				}
			}
		}
		
		/// <summary>
		/// Declared CanBeNull=false, unlike the name and e-mail columns. A client inserted with
		/// this left null conflicts with that mapping, although the setter itself does not refuse
		/// null.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_masterRightID", Name="MASTER_RIGHT_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		public string MasterRightID
		{
			get
			{
				return this._masterRightID;
			}
			set
			{
				if ((this._masterRightID != value))
				{
					this.SendPropertyChanging();
					this._masterRightID = value;
					this.SendPropertyChanged("MasterRightID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_middleName", Name="MIDDLENAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string MiddleName
		{
			get
			{
				return this._middleName;
			}
			set
			{
				if ((this._middleName != value))
				{
					this.SendPropertyChanging();
					this._middleName = value;
					this.SendPropertyChanged("MiddleName");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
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
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Entity for UPTIME_CURRENCY, keyed by a text ID. Code is the only other text column declared
	/// non-null. The rate, its list reference, the base marker and the symbol may all be NULL.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_CURRENCY")]
	public class UpTimeCurrency : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _code;
		
		private System.DateTime _created;
		
		private System.Nullable<double> _exchange;
		
		private string _exchangeRatesListID;
		
		private string _id;
		
		private System.Nullable<int> _isBase;
		
		private int _isDeleted;
		
		private System.DateTime _modified;
		
		private string _symbol;

		public UpTimeCurrency()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_code", Name="CODE", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Code
		{
			get
			{
				return this._code;
			}
			set
			{
				if ((this._code != value))
				{
					this.SendPropertyChanging();
					this._code = value;
					this.SendPropertyChanged("Code");
				}
			}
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
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// Nullable&lt;double&gt; maps the DOUBLE column, so a NULL rate loads as null rather than
		/// 0.0. Callers must handle a missing rate before doing arithmetic with it.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_exchange", Name="EXCHANGE", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		public System.Nullable<double> Exchange
		{
			get
			{
				return this._exchange;
			}
			set
			{
				// Lifted != on double? treats null to null as equal. NaN != NaN is true, though,
				// so assigning NaN over NaN raises both events every time.
				if ((this._exchange != value))
				{
					this.SendPropertyChanging();
					this._exchange = value;
					this.SendPropertyChanged("Exchange");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_exchangeRatesListID", Name="EXCHANGE_RATES_LIST_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ExchangeRatesListID
		{
			get
			{
				return this._exchangeRatesListID;
			}
			set
			{
				if ((this._exchangeRatesListID != value))
				{
					this.SendPropertyChanging();
					this._exchangeRatesListID = value;
					this.SendPropertyChanged("ExchangeRatesListID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		/// <summary>
		/// Nullable int rather than bool. A row may hold NULL, 0 or any other integer here, and
		/// this class gives no meaning to any of them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isBase", Name="IS_BASE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public System.Nullable<int> IsBase
		{
			get
			{
				return this._isBase;
			}
			set
			{
				if ((this._isBase != value))
				{
					this.SendPropertyChanging();
					this._isBase = value;
					this.SendPropertyChanged("IsBase");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_symbol", Name="SYMBOL", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Symbol
		{
			get
			{
				return this._symbol;
			}
			set
			{
				if ((this._symbol != value))
				{
					this.SendPropertyChanging();
					this._symbol = value;
					this.SendPropertyChanged("Symbol");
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
		
		/// <summary>
		/// Identical in behaviour to the other three classes' versions. It is declared virtual, so
		/// a subclass can add work around each notification while the setters stay unchanged.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
