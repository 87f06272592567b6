/*
 * Maps one row of the main.UPTIME_OPPTY_LOCAL_DATA table onto a LINQ to SQL entity with seven
 * columns. LINQ to SQL fills and reads the private fields named in each Storage argument directly,
 * while application code goes through the property setters. Each setter compares the new value
 * with its field, and only on a difference raises PropertyChanging, stores the value, then raises
 * PropertyChanged with the property's name. The two protected Send methods are the only places the
 * events are fired, so a subclass that overrides them changes notification for every property at
 * once.
 */
namespace AlvaFen.Database.EntityModel
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_OPPTY_LOCAL_DATA")]
	public class UpTimeOpPtYLocalData : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance serves every PropertyChanging raise, so handlers see an empty
		/// property name and cannot tell which member is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _created;
		
		private string _id;
		
		/// <summary>
		/// Nullable because IS_HIDED carries no CanBeNull=false; to the setter's comparison, null
		/// and a stored 0 are different values.
		/// </summary>
		private System.Nullable<int> _isHideD;
		
		private System.DateTime _modified;
		
		private string _opPtYid;
		
		private int _ownerID;
		
		private System.Nullable<double> _positionX;
		
		public UpTimeOpPtYLocalData()
		{
		}

		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		public System.DateTime Created
		{
			get
			{
				return this._created;
			}
			set
			{
				// DateTime equality compares ticks only, so assigning the same instant with a
				// different Kind counts as unchanged and raises no events.
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}

		/// <summary>
		/// ID is the primary key, and with AutoSync.Never nothing is copied back from the database
		/// after an insert or update, so the value set here is the one that identifies the row.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isHideD", Name="IS_HIDED", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> IsHideD
		{
			get
			{
				return this._isHideD;
			}
			set
			{
				if ((this._isHideD != value))
				{
					this.SendPropertyChanging();
					this._isHideD = value;
					this.SendPropertyChanged("IsHideD");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opPtYid", Name="OPPTY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OpPtYID
		{
			get
			{
				return this._opPtYid;
			}
			set
			{
				if ((this._opPtYid != value))
				{
					this.SendPropertyChanging();
					this._opPtYid = value;
					this.SendPropertyChanged("OpPtYID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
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
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_positionX", Name="POSITION_X", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		public System.Nullable<double> PositionX
		{
			get
			{
				return this._positionX;
			}
			set
			{
				// NaN compares unequal to itself, so storing NaN when the field already holds NaN
				// still raises both events.
				if ((this._positionX != value))
				{
					this.SendPropertyChanging();
					this._positionX = value;
					this.SendPropertyChanged("PositionX");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field is written, so a listener still reads the old value through the
		/// getter at this point.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new event args object is built per call and carries the exact property name that
		/// changed.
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
#pragma warning restore 1591
