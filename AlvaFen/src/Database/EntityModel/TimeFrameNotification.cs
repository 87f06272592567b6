/*
 * Maps each row of main.TIMEFRAME_NOTIFICATION for System.Data.Linq as an object holding a text
 * primary key, a text OpID, an integer owner, an optional snooze time and created and modified
 * timestamps. A DataContext loading a row fills the Storage fields directly, with no events. Each
 * setter raises PropertyChanging, stores the value, then raises PropertyChanged, but only for a
 * value that differs. The DataContext relies on this to detect edits for SubmitChanges.
 */
namespace AlvaFen.Database.EntityModel
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Diagnostics;
	
	
	[global::System.Data.Linq.Mapping.Table(Name="main.TIMEFRAME_NOTIFICATION")]
	public class TimeFrameNotification : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		private System.DateTime _created;
		
		private string _id;
		
		private System.DateTime _modified;
		
		private string _opID;
		
		private int _ownerID;
		
		/// <summary>
		/// Only this field may hold no value. Its column mapping leaves out CanBeNull, which LINQ
		/// to SQL treats as true, so a database NULL loads as null here.
		/// </summary>
		private System.Nullable<System.DateTime> _snoozeTime;
		
		public TimeFrameNotification()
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
		/// ID is the primary key the DataContext uses to match and cache rows; it should not change
		/// once the entity is tracked.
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
					// Firing the changing event before the store lets the tracker keep a copy of
					// the old values. Assigning first would leave original and current values
					// identical.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_snoozeTime", Name="SNOOZE_TIME", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public System.Nullable<System.DateTime> SnoozeTime
		{
			get
			{
				return this._snoozeTime;
			}
			set
			{
				// This uses lifted comparison. Null over null raises nothing. Null over a time, a
				// time over null, or a different time raises both events. Two times with equal
				// ticks but different Kind count as equal, so the old Kind stays.
				if ((this._snoozeTime != value))
				{
					this.SendPropertyChanging();
					this._snoozeTime = value;
					this.SendPropertyChanged("SnoozeTime");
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
			// A new args object carries the changed property's name. The names passed by the
			// setters must match their properties exactly, or bindings will not react.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
