/*
 * Holds one REVISIONS row as a LINQ to SQL entity. Its setters raise PropertyChanging before each
 * real change and PropertyChanged after it, and they skip assignments of an equal value. ID alone
 * is the primary key, so TABLE_NAME is not part of the key and there is one row per ID value
 * whatever table it names.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to REVISIONS: the sync revision of a row, keyed by the row's ID. A revision of 0 marks
	/// the row as changed locally.
	/// </summary>
	[Table(Name="main.REVISIONS")]
	public class Revisions : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _iD;

		int _revision;

		string _tableName;

		public Revisions()
		{
		}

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

		/// <summary>
		/// Assigning 0 to a row that already holds 0 raises no events, so marking the same row as
		/// changed twice is tracked only once.
		/// </summary>
		[Column(Storage="_revision", Name="REVISION", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int Revision
		{
			get
			{
				return _revision;
			}
			set
			{
				if ((_revision != value))
				{
					SendPropertyChanging();
					_revision = value;
					SendPropertyChanged("Revision");
				}
			}
		}

		/// <summary>
		/// This is the only column here without CanBeNull=false, so a row may carry no table name.
		/// </summary>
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

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
