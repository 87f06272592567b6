/*
 * Maps each row of main.TIMEFRAME for System.Data.Linq as an object holding a text primary key,
 * text OpID and StageID values, an integer owner, an integer TIMEFRAME value and created and
 * modified timestamps. A DataContext fills the Storage fields directly when it loads a row, so no
 * events fire then. Each later setter raises PropertyChanging and PropertyChanged around the
 * store, but only when the new value differs. That pair of events is what lets the DataContext
 * track edits before SubmitChanges.
 */
namespace AlvaFen.Database.EntityModel
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Diagnostics;
	
	
	[global::System.Data.Linq.Mapping.Table(Name="main.TIMEFRAME")]
	public class TimeFrame : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Static, so every instance shares this one allocation. Its empty property name means a
		/// changing notification never names the property involved.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		private System.DateTime _created;
		
		private string _id;
		
		private System.DateTime _modified;
		
		private string _opID;
		
		private int _ownerID;
		
		private string _stageID;
		
		private int _timeFrame1;
		
		public TimeFrame()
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
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// ID is the primary key. Set it before the object is attached or inserted, because LINQ to
		/// SQL does not allow the key of an entity it already tracks to change.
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
					// Raising the changing event before the store lets the tracker copy the
					// original values. Swapping the order would make it record the new value as
					// the original.
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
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
		
		/// <summary>
		/// With AutoSync.Never, the DataContext never refreshes this or any other column after
		/// SubmitChanges, so the object keeps exactly what was assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opID", Name="OPID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string OpID
		{
			get
			{
				return this._opID;
			}
			set
			{
				if ((this._opID != value))
				{
					this.SendPropertyChanging();
					this._opID = value;
					this.SendPropertyChanged("OpID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageID", Name="STAGE_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string StageID
		{
			get
			{
				return this._stageID;
			}
			set
			{
				if ((this._stageID != value))
				{
					this.SendPropertyChanging();
					this._stageID = value;
					this.SendPropertyChanged("StageID");
				}
			}
		}
		
		/// <summary>
		/// A member cannot share its enclosing class's name, so the property is TimeFrame1.
		/// Name="TIMEFRAME" keeps it mapped to the TIMEFRAME column, and the literal "TimeFrame1"
		/// passed below must still match the property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_timeFrame1", Name="TIMEFRAME", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int TimeFrame1
		{
			get
			{
				return this._timeFrame1;
			}
			set
			{
				if ((this._timeFrame1 != value))
				{
					this.SendPropertyChanging();
					this._timeFrame1 = value;
					this.SendPropertyChanged("TimeFrame1");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// Equal values never reach this method, since each setter checks first. Each real
			// change produces exactly one changing event before the store.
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
}
