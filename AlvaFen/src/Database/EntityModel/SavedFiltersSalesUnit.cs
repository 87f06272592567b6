/*
 * Maps each row of main.SAVED_FILTERS_SALES_UNIT for System.Data.Linq as an object holding a text
 * primary key, a saved-filter ID, a sales-unit ID and created and modified timestamps. When a
 * DataContext loads a row, it writes straight into the private fields named by each Storage
 * setting, so loading raises no events. Later assignments go through the setters. A setter raises
 * PropertyChanging, stores the value, then raises PropertyChanged. The DataContext's change
 * tracking uses these events to find the edited rows it writes on SubmitChanges.
 */
namespace AlvaFen.Database.EntityModel
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Diagnostics;
	
	
	[global::System.Data.Linq.Mapping.Table(Name="main.SAVED_FILTERS_SALES_UNIT")]
	public class SavedFiltersSalesUnit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One static instance with an empty property name serves every changing notification.
		/// Handlers learn that the object is about to change, but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		private System.DateTime _created;
		
		private string _id;
		
		private System.DateTime _modified;
		
		private string _salesUnitID;
		
		private string _savedFilterID;
		
		public SavedFiltersSalesUnit()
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
				// DateTime inequality compares ticks only. Assigning the same instant with a
				// different Kind raises no events and keeps the Kind already stored.
				if ((this._created != value))
				{
					// The changing event must fire before the assignment so the tracker can copy
					// the old values. If the field were assigned first, the copy would already
					// hold the new value and no change would be seen.
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// IsPrimaryKey makes ID the identity the DataContext uses to cache and match rows. With
		/// AutoSync.Never on every column, nothing is read back from the database after an insert
		/// or update.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string SalesUnitID
		{
			get
			{
				return this._salesUnitID;
			}
			set
			{
				// String inequality compares contents, so an equal string from another instance
				// raises nothing. CanBeNull=false only describes the column; this setter does not
				// check for null.
				if ((this._salesUnitID != value))
				{
					this.SendPropertyChanging();
					this._salesUnitID = value;
					this.SendPropertyChanged("SalesUnitID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_savedFilterID", Name="SAVED_FILTER_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string SavedFilterID
		{
			get
			{
				return this._savedFilterID;
			}
			set
			{
				if ((this._savedFilterID != value))
				{
					this.SendPropertyChanging();
					this._savedFilterID = value;
					this.SendPropertyChanged("SavedFilterID");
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
}
