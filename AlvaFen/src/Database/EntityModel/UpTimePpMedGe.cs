/*
 * Maps a row of main.UPTIME_PPM_EDGE onto a LINQ to SQL entity that holds a text key, two text
 * node references, a nullable integer type and two timestamps. Its setters share one pattern: each
 * compares the value with the stored field and, on a difference, raises PropertyChanging, assigns
 * the value, and raises PropertyChanged with the property name. LINQ to SQL itself loads values
 * through the private fields named in Storage, which bypasses that notification.
 */
namespace AlvaFen.Database.EntityModel
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_PPM_EDGE")]
	public class UpTimePpMedGe : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _created;
		
		private string _id;
		
		private System.DateTime _modified;
		
		/// <summary>
		/// NODE1 and NODE2 have no CanBeNull=false, so either end may be null, and no association
		/// mapping here ties them to another row.
		/// </summary>
		private string _node1;
		
		private string _node2;
		
		/// <summary>
		/// A nullable int, so an unset TYPE reads as null rather than 0.
		/// </summary>
		private System.Nullable<int> _type;
		
		public UpTimePpMedGe()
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
			// The primary key member, which LINQ to SQL uses to find the row when it updates or
			// deletes this entity.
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
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_node1", Name="NODE1", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Node1
		{
			get
			{
				return this._node1;
			}
			set
			{
				// Strings compare by content here, so assigning an equal string leaves the field
				// and the listeners untouched.
				if ((this._node1 != value))
				{
					this.SendPropertyChanging();
					this._node1 = value;
					this.SendPropertyChanged("Node1");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_node2", Name="NODE2", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Node2
		{
			get
			{
				return this._node2;
			}
			set
			{
				if ((this._node2 != value))
				{
					this.SendPropertyChanging();
					this._node2 = value;
					this.SendPropertyChanged("Node2");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", Name="TYPE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> Type
		{
			get
			{
				return this._type;
			}
			set
			{
				if ((this._type != value))
				{
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Passes the shared args with an empty name, so a handler that needs to know which column
		/// is changing has to wait for PropertyChanged.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			// The null check covers the case with no subscriber; with no handler attached, the
			// setters still update the field without notifying anyone.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
