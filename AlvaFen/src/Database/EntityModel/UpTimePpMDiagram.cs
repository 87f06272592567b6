/*
 * Maps a row of main.UPTIME_PPM_DIAGRAM onto a LINQ to SQL entity of eleven columns, among them a
 * text primary key, two nullable double positions and an integer IS_DELETED column. Data enters in
 * two ways: LINQ to SQL writes the Storage fields directly, and application code calls the
 * setters. Only the setters notify. Each setter raises PropertyChanging, assigns the value, then
 * raises PropertyChanged, and skips all three steps when the new value equals the one already
 * held. The listeners attached to the two events are the only state shared beyond the fields
 * themselves.
 */
namespace AlvaFen.Database.EntityModel
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// The Name argument names the table that LINQ to SQL queries and updates; renaming the class
	/// leaves the mapping untouched, but changing this string points the entity at another table.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_PPM_DIAGRAM")]
	public class UpTimePpMDiagram : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Built once for the class and handed to every PropertyChanging handler, so the name it
		/// carries is empty rather than the name of the changing member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _compellingReason;
		
		private System.DateTime _created;
		
		private string _customerID;
		
		private string _id;
		
		/// <summary>
		/// A plain int because IS_DELETED is declared CanBeNull=false; a new instance starts at 0
		/// until it is set.
		/// </summary>
		private int _isDeleted;
		
		private System.DateTime _modified;
		
		private string _opID;
		
		/// <summary>
		/// The two coordinates are independent nullables, so a row may hold an X without a Y, and
		/// each setter notifies on its own.
		/// </summary>
		private System.Nullable<double> _positionX;
		
		private System.Nullable<double> _positionY;
		
		private string _problemIssues;
		
		private System.Nullable<int> _relationship;
		
		public UpTimePpMDiagram()
		{
		}

		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_compellingReason", Name="COMPELLING_REASON", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string CompellingReason
		{
			get
			{
				return this._compellingReason;
			}
			set
			{
				// String != compares contents, not references, so an equal string from another
				// source raises nothing; going from null to an empty string, however, counts as a
				// change.
				if ((this._compellingReason != value))
				{
					this.SendPropertyChanging();
					this._compellingReason = value;
					this.SendPropertyChanged("CompellingReason");
				}
			}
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
				// A fresh instance holds DateTime.MinValue here, since the field is a non-nullable
				// struct, and that is the value written if nothing else is assigned.
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customerID", Name="CUSTOMER_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string CustomerID
		{
			get
			{
				return this._customerID;
			}
			set
			{
				if ((this._customerID != value))
				{
					this.SendPropertyChanging();
					this._customerID = value;
					this.SendPropertyChanged("CustomerID");
				}
			}
		}
		
		/// <summary>
		/// Marked IsPrimaryKey, so this is the member LINQ to SQL matches rows on when it updates
		/// or deletes this entity.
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
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		public int IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
			set
			{
				// Any two different integers count as a change, so going from 1 to 2 raises both
				// events just as going from 0 to 1 does.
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
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opID", Name="OPID", DbType="TEXT", AutoSync=AutoSync.Never)]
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
				if ((this._positionX != value))
				{
					this.SendPropertyChanging();
					this._positionX = value;
					this.SendPropertyChanged("PositionX");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_positionY", Name="POSITION_Y", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		public System.Nullable<double> PositionY
		{
			get
			{
				return this._positionY;
			}
			set
			{
				if ((this._positionY != value))
				{
					this.SendPropertyChanging();
					this._positionY = value;
					this.SendPropertyChanged("PositionY");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_problemIssues", Name="PROBLEM_ISSUES", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ProblemIssues
		{
			get
			{
				return this._problemIssues;
			}
			set
			{
				if ((this._problemIssues != value))
				{
					this.SendPropertyChanging();
					this._problemIssues = value;
					this.SendPropertyChanged("ProblemIssues");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_relationship", Name="RELATIONSHIP", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> Relationship
		{
			get
			{
				return this._relationship;
			}
			set
			{
				// Lifted comparison on int?: null against null counts as equal and null against 0
				// as different, so setting 0 on a fresh instance raises both events.
				if ((this._relationship != value))
				{
					this.SendPropertyChanging();
					this._relationship = value;
					this.SendPropertyChanged("Relationship");
				}
			}
		}
		
		/// <summary>
		/// These are field-like events that stay null until something subscribes, which is why the
		/// Send methods test them first.
		/// </summary>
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
		/// Called only after the field holds the new value, so handlers that read the property see
		/// the update.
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
