/*
 * Maps rows of a table whose only column is an integer key numbered by the database, so a LINQ to
 * SQL context can track and insert them. The ID setter raises PropertyChanging before storing a
 * new value and PropertyChanged after, and does nothing when the value is unchanged.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to TORLEVIACACHE_OLD_20120611 of the add-in database, the cache table kept from
	/// an older layout.
	/// </summary>
	[Table(Name="main.TORLEVIACACHE_OLD_20120611")]
	public class TorleviacacheOld20120611 : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		int _iD;

		public TorleviacacheOld20120611()
		{
		}

		/// <summary>
		/// The database assigns ID on insert and AutoSync.OnInsert copies it back into _iD, so a
		/// new object holds 0 until it is submitted.
		/// </summary>
		[Column(Storage="_iD", Name="ID", DbType="INTEGER", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.OnInsert, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int ID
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
