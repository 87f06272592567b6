/*
 * Carries one UPTIME_INDUSTRIES row through LINQ to SQL: a caller-set text key and a nullable
 * name. Their setters raise PropertyChanging and PropertyChanged only when the new string differs
 * by value from the stored one.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to UPTIME_INDUSTRIES: the industries an account can be assigned to.
	/// </summary>
	[Table(Name="main.UPTIME_INDUSTRIES")]
	public class UpTimeIndustries : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _iD;

		string _inDustRYName;

		public UpTimeIndustries()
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
		/// INDUSTRY_NAME may be NULL; setting null over null raises nothing, while setting "" over
		/// null raises both events because the two strings differ.
		/// </summary>
		[Column(Storage="_inDustRYName", Name="INDUSTRY_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string InDustRYName
		{
			get
			{
				return _inDustRYName;
			}
			set
			{
				if ((_inDustRYName != value))
				{
					SendPropertyChanging();
					_inDustRYName = value;
					SendPropertyChanged("InDustRYName");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			// Skipped when no handler is attached, since invoking a null event would throw.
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
