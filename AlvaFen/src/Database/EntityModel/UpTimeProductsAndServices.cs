/*
 * Maps a row of main.UPTIME_PRODUCTS_AND_SERVICES onto a LINQ to SQL entity made of a text key, a
 * PARENT_ID text reference, a product name, a nullable owner, an integer IS_DELETED value and two
 * required timestamps. Each setter raises PropertyChanging, writes the field, then raises
 * PropertyChanged, and does nothing when the new value equals the old one. Values that LINQ to SQL
 * loads go straight into the Storage fields, so loading a row raises no events.
 */
namespace AlvaFen.Database.EntityModel
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_PRODUCTS_AND_SERVICES")]
	public class UpTimeProductsAndServices : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _created;
		
		private string _id;
		
		private int _isDeleted;
		
		private System.DateTime _modified;
		
		/// <summary>
		/// Nullable here, unlike the int OWNER_ID of UpTimeOpPtYLocalData, because this column
		/// lacks CanBeNull=false.
		/// </summary>
		private System.Nullable<int> _ownerID;
		
		/// <summary>
		/// A text column with no association mapping, so LINQ to SQL treats it as a plain value and
		/// loads no parent object with it.
		/// </summary>
		private string _parentID;
		
		private string _productName;
		
		public UpTimeProductsAndServices()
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
				// The class never sets Created or Modified itself, and with AutoSync.Never the
				// database's values are not read back either, so whatever the caller assigns, or
				// DateTime.MinValue if nothing is assigned, is what gets written.
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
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
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> OwnerID
		{
			get
			{
				return this._ownerID;
			}
			set
			{
				// Lifted comparison: changing from null to 5 or from 5 to null raises both events,
				// while null to null raises none.
				if ((this._ownerID != value))
				{
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parentID", Name="PARENT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ParentID
		{
			get
			{
				return this._parentID;
			}
			set
			{
				if ((this._parentID != value))
				{
					this.SendPropertyChanging();
					this._parentID = value;
					this.SendPropertyChanged("ParentID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productName", Name="PRODUCT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ProductName
		{
			get
			{
				return this._productName;
			}
			set
			{
				if ((this._productName != value))
				{
					this.SendPropertyChanging();
					this._productName = value;
					this.SendPropertyChanged("ProductName");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Handlers get the shared args with an empty name, so a single handler can record
				// the object before any column changes without knowing which one.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Handlers run synchronously on the setter's thread, after the new value has been
				// stored.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
