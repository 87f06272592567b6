/*
 * Represents one row of the MANAGEMENT_REPORTS_SALES_TEAM table for LINQ to SQL. A row ties a
 * management report ID to an integer client ID, with created and modified times. A setter does
 * nothing when handed its current value. Otherwise it raises PropertyChanging through
 * SendPropertyChanging, stores the value, and raises PropertyChanged through SendPropertyChanged
 * with the property's name. A change-tracking DataContext sees edits in that order.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel{
  /// <summary>
  /// The text ID column is the primary key the DataContext uses to find, update and delete this
  /// row. No column may be null, and with AutoSync.Never no column is refreshed from the database
  /// after a save.
  /// </summary>
  [global::System.Data.Linq.Mapping.TableAttribute(Name="main.MANAGEMENT_REPORTS_SALES_TEAM")]
  public class ManagementReportsSalesTeam : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
  {
    #region Private fields for storing property values
    /// <summary>
    /// The column attributes name these fields as Storage, so rows loaded by LINQ to SQL are
    /// written straight into them without going through the setters or firing either event.
    /// </summary>
    private int _clientID;
    private System.DateTime _created;
    private string _id;
    private string _managementReportID;
    private System.DateTime _modified;
    #endregion

    #region Default constructor
    ///<summary>
    ///Initializes a new instance of the ManagementReportsSalesTeam class.
    ///</summary>
    public ManagementReportsSalesTeam()
    {
    }
    #endregion

    #region Declared columns as private fields

    ///<summary>
    ///Gets or sets CLIENT_ID.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_clientID", Name="CLIENT_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public int ClientID
    {
      get
      {
        return this._clientID;
      }
      set
      {
        // Setting ClientID to the value it already holds, say 42 over 42, leaves the field alone
        // and raises nothing, so listeners never see a no-op edit.
        if ((this._clientID != value))
        {
          this.SendPropertyChanging();
          this._clientID = value;
          this.SendPropertyChanged("ClientID");
        }
      }
    }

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
        // Only ticks are compared here, not DateTimeKind. A value that differs from the stored one
        // only in Kind is treated as unchanged and is dropped, not stored.
        if ((this._created != value))
        {
          // Listeners get the changing notice while the field still holds the old value; that is
          // the point where a tracker can keep the original for later comparison.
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
        // The comparison is by string content, ordinal and case-sensitive, so "x9" replacing "X9"
        // counts as a change while an equal copy of the same text does not.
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
    #endregion

    #region INotifyPropertyChanging Members

    /// <summary>
    /// Fired with no property name before a column field is replaced, so handlers learn only that
    /// some column is changing.
    /// </summary>
    [method: global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

    #endregion

    #region INotifyPropertyChanged Members

    [method: global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Private property routers

    /// <summary>
    /// Static, so all instances pass the same argument object to PropertyChanging; the empty name
    /// carries no information about which property is changing.
    /// </summary>
    private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    protected virtual void SendPropertyChanging() 
    {
      // Taking a local copy first means a handler that unsubscribes on another thread after the
      // null check cannot leave the call targeting null.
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
        // The property name comes from each setter as a string literal. A mismatch after a rename
        // would report the wrong or an unknown property to handlers.
        handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }

}
#pragma warning restore 1591
