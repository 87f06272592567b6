/*
 * Maps rows of UPTIME_STAGE to objects for DbLinq, keyed on a text ID, with nullable properties
 * for the columns that allow nulls. Each setter compares the new value with the stored one and,
 * only on a difference, raises PropertyChanging, writes the field and raises PropertyChanged with
 * the property's name. A change tracker subscribed to these events can therefore record the old
 * state before every edit and the new one after it.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using DbLinq.Data.Linq;
using System.Data.Linq.Mapping;
using DbLinq.Sqlite;
using System.Data;
using DbLinq.Vendor;

namespace AlvaFen.Database.EntityModel
{
	[Table(Name="main.UPTIME_STAGE")]
	public class UpTimeStage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		DateTime _created;

		string _id;

		/// <summary>
		/// Stored as a non-null INTEGER rather than a bool; the class places no limit on which
		/// values are set.
		/// </summary>
		int _isDeleted;

		DateTime _modified;

		string _stageName;

		/// <summary>
		/// Nullable because STAGE_ORDER lacks CanBeNull=false; null is kept distinct from 0.
		/// </summary>
		int? _stageOrder;

		double? _stagePerCent;

		int _stageTimeFrame;

		public UpTimeStage()
		{
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public DateTime Created
		{
			get
			{
				return _created;
			}
			set
			{
				if ((_created != value))
				{
					SendPropertyChanging();
					_created = value;
					SendPropertyChanged("Created");
				}
			}
		}

		/// <summary>
		/// ID is a TEXT primary key that the empty constructor leaves null. Since AutoSync.Never
		/// stops any database-generated value from being read back, it stays null unless the caller
		/// sets it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public string ID
		{
			get
			{
				return _id;
			}
			set
			{
				if ((_id != value))
				{
					SendPropertyChanging();
					_id = value;
					SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public DateTime Modified
		{
			get
			{
				return _modified;
			}
			set
			{
				if ((_modified != value))
				{
					SendPropertyChanging();
					_modified = value;
					SendPropertyChanged("Modified");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageName", Name="STAGE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string StageName
		{
			get
			{
				return _stageName;
			}
			set
			{
				if ((_stageName != value))
				{
					SendPropertyChanging();
					_stageName = value;
					SendPropertyChanged("StageName");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageOrder", Name="STAGE_ORDER", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? StageOrder
		{
			get
			{
				return _stageOrder;
			}
			set
			{
				// Lifted comparison on int?: null to null raises nothing, null to 0 or 0 to null
				// counts as a change, and two equal numbers count as unchanged.
				if ((_stageOrder != value))
				{
					SendPropertyChanging();
					_stageOrder = value;
					SendPropertyChanged("StageOrder");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stagePerCent", Name="STAGE_PERCENT", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public double? StagePerCent
		{
			get
			{
				return _stagePerCent;
			}
			set
			{
				// NaN never equals itself, so assigning NaN over a stored NaN raises both events
				// every time. Null against a number behaves as for StageOrder.
				if ((_stagePerCent != value))
				{
					SendPropertyChanging();
					_stagePerCent = value;
					SendPropertyChanged("StagePerCent");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageTimeFrame", Name="STAGE_TIMEFRAME", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[DebuggerNonUserCode()]
		public int StageTimeFrame
		{
			get
			{
				return _stageTimeFrame;
			}
			set
			{
				if ((_stageTimeFrame != value))
				{
					SendPropertyChanging();
					_stageTimeFrame = value;
					SendPropertyChanged("StageTimeFrame");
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
		/// Each call builds a new args object carrying the property name, unlike the shared empty
		/// args used before the change. With no subscriber, nothing is raised.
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
#pragma warning restore 1591
