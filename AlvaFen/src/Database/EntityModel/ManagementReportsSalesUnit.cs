/*
 * Holds one row of the MANAGEMENT_REPORTS_SALES_UNIT table for LINQ to SQL. Each row links a
 * management report ID to a sales unit ID, both text, and records created and modified times. The
 * setters share one pattern. An equal value is ignored. A different one triggers
 * SendPropertyChanging, then the field write, then SendPropertyChanged with the property name.
 * Those methods raise the two events that a DataContext or binding code can subscribe to for
 * change tracking.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel{
  /// <summary>
  /// ID alone is marked as primary key, so the DataContext treats two rows with the same ID as the
  /// same object. All five columns are non-null, and AutoSync.Never keeps LINQ to SQL from
  /// re-reading any of them after a submit.
  /// </summary>
  [global::System.Data.Linq.Mapping.TableAttribute(Name="main.MANAGEMENT_REPORTS_SALES_UNIT")]
  public class ManagementReportsSalesUnit : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
  {
    #region Private fields for storing property values
    /// <summary>
    /// LINQ to SQL fills these fields directly through the Storage names in the attributes below,
    /// so materializing a row neither calls the setters nor raises events.
    /// </summary>
    private System.DateTime _created;
    private string _id;
    private string _managementReportID;
    private System.DateTime _modified;
    private string _salesUnitID;
    #endregion

    #region Default constructor
    ///<summary>
    ///Initializes a new instance of the ManagementReportsSalesUnit class.
    ///</summary>
    public ManagementReportsSalesUnit()
    {
    }
    #endregion

    #region Declared columns as private fields

    ///<summary>
    ///Gets or sets CREATED.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public System.DateTime Created
    {
      get
      {
        return this._created;
      }
      set
      {
        // DateTime comparison looks at ticks alone. Replacing a Utc time with a Local time of the
        // same tick count is treated as no change and keeps the Utc Kind.
        if ((this._created != value))
        {
          // Raising the changing event before the assignment lets a tracker capture the value
          // about to be lost; after it, the old value would be gone.
          this.SendPropertyChanging();
          this._created = value;
          this.SendPropertyChanged("Created");
        }
      }
    }

    ///<summary>
    ///Gets or sets ID.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public string ID
    {
      get
      {
        return this._id;
      }
      set
      {
        // Ordinal string comparison applies, so a differently cased ID such as "ab" over "AB" is a
        // change and fires both events.
        if ((this._id != value))
        {
          this.SendPropertyChanging();
          this._id = value;
          this.SendPropertyChanged("ID");
        }
      }
    }

    ///<summary>
    ///Gets or sets MANAGEMENT_REPORT_ID.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_managementReportID", Name="MANAGEMENT_REPORT_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public string ManagementReportID
    {
      get
      {
        return this._managementReportID;
      }
      set
      {
        if ((this._managementReportID != value))
        {
          this.SendPropertyChanging();
          this._managementReportID = value;
          this.SendPropertyChanged("ManagementReportID");
        }
      }
    }

    ///<summary>
    ///Gets or sets MODIFIED.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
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

    ///<summary>
    ///Gets or sets SALES_UNIT_ID.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public string SalesUnitID
    {
      get
      {
        return this._salesUnitID;
      }
      set
      {
        // A sales unit ID equal in content to the current one is ignored even if it is a different
        // string object.
        if ((this._salesUnitID != value))
        {
          this.SendPropertyChanging();
          this._salesUnitID = value;
          this.SendPropertyChanged("SalesUnitID");
        }
      }
    }
    #endregion

    #region INotifyPropertyChanging Members

    [method: global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Raised after each real assignment, carrying the name of the property that changed.
    /// </summary>
    [method: global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Private property routers

    /// <summary>
    /// Shared across all instances; because its property name is empty, PropertyChanging handlers
    /// cannot tell which column is about to change.
    /// </summary>
    private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    protected virtual void SendPropertyChanging() 
    {
      // The local copy protects against the last handler being removed by another thread between
      // the null check and the invocation.
      global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
      if ((handler != null))
      {
        handler(this, emptyChangingEventArgs);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    protected virtual void SendPropertyChanged(String propertyName) 
    {
      global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
      if ((handler != null))
      {
        // Each call allocates fresh arguments holding the name passed by the setter, which must
        // match the real property name for handlers to resolve it.
        handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }

}
#pragma warning restore 1591
