/*
 * Maps a row of main.FIELD for LINQ to SQL, where each of the eleven mapped properties stores into
 * the private field named by its Column attribute's Storage, and ID is the only key. Every setter
 * compares the new value with the stored one. Only when they differ does it raise PropertyChanging
 * before the assignment and PropertyChanged after it, which lets a tracking DataContext see the
 * change. Setting an equal value leaves the object untouched and raises nothing.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to FIELD: the pipeline's field settings, one row per field of an entity (Account,
	/// Contact, Lead, Opportunity). PROPERTY holds the field's XML settings.
	/// </summary>
	[Table(Name="main.FIELD")]
	public class Field : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// those handlers learn that something is about to change but not which property;
		/// PropertyChanged, by contrast, carries the name.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _apInAme;

		string _columnName;

		string _entityName;

		string _iD;

		int _isDeleted;

		string _name;

		string _property;

		int _sysTeMType;

		string _tableName;

		string _type;

		int _useLang;

		public Field()
		{
		}

		[Column(Storage="_apInAme", Name="API_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string ApInAme
		{
			get
			{
				return _apInAme;
			}
			set
			{
				if ((_apInAme != value))
				{
					// Raised before the store so a listener can still read the old value: setting
					// ApInAme from "a" to "b" fires Changing while it is still "a", then Changed
					// with the name "ApInAme" once it is "b".
					SendPropertyChanging();
					_apInAme = value;
					SendPropertyChanged("ApInAme");
				}
			}
		}

		[Column(Storage="_columnName", Name="COLUMN_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string ColumnName
		{
			get
			{
				return _columnName;
			}
			set
			{
				if ((_columnName != value))
				{
					SendPropertyChanging();
					_columnName = value;
					SendPropertyChanged("ColumnName");
				}
			}
		}

		[Column(Storage="_entityName", Name="ENTITY_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string EntityName
		{
			get
			{
				return _entityName;
			}
			set
			{
				if ((_entityName != value))
				{
					SendPropertyChanging();
					_entityName = value;
					SendPropertyChanged("EntityName");
				}
			}
		}

		/// <summary>
		/// ID is the key LINQ to SQL uses to identify the row, so it must not be null;
		/// AutoSync.Never keeps the value from being read back from the database after an insert or
		/// update, as it does for every column here.
		/// </summary>
		[Column(Storage="_iD", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public string ID
		{
			get
			{
				return _iD;
			}
			set
			{
				if ((_iD != value))
				{
					SendPropertyChanging();
					_iD = value;
					SendPropertyChanged("ID");
				}
			}
		}

		[Column(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int IsDeleted
		{
			get
			{
				return _isDeleted;
			}
			set
			{
				if ((_isDeleted != value))
				{
					SendPropertyChanging();
					_isDeleted = value;
					SendPropertyChanged("IsDeleted");
				}
			}
		}

		[Column(Storage="_name", Name="NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ((_name != value))
				{
					SendPropertyChanging();
					_name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		[Column(Storage="_property", Name="PROPERTY", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Property
		{
			get
			{
				return _property;
			}
			set
			{
				if ((_property != value))
				{
					SendPropertyChanging();
					_property = value;
					SendPropertyChanged("Property");
				}
			}
		}

		/// <summary>
		/// Like IsDeleted and UseLang, this integer column is declared non-nullable, which matches
		/// the int property type that cannot hold null.
		/// </summary>
		[Column(Storage="_sysTeMType", Name="SYSTEM_TYPE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int SysTeMType
		{
			get
			{
				return _sysTeMType;
			}
			set
			{
				if ((_sysTeMType != value))
				{
					SendPropertyChanging();
					_sysTeMType = value;
					SendPropertyChanged("SysTeMType");
				}
			}
		}

		[Column(Storage="_tableName", Name="TABLE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				if ((_tableName != value))
				{
					SendPropertyChanging();
					_tableName = value;
					SendPropertyChanged("TableName");
				}
			}
		}

		[Column(Storage="_type", Name="TYPE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
				if ((_type != value))
				{
					SendPropertyChanging();
					_type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		[Column(Storage="_useLang", Name="USE_LANG", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int UseLang
		{
			get
			{
				return _useLang;
			}
			set
			{
				if ((_useLang != value))
				{
					SendPropertyChanging();
					_useLang = value;
					SendPropertyChanged("UseLang");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// A new event args object is made per call so each PropertyChanged carries the name of the
		/// property that changed; the string passed must match the property's own name for bindings
		/// and listeners that filter by name to pick it up.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
