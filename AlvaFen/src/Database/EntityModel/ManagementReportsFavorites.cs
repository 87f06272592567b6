/*
 * Maps one row of the MANAGEMENT_REPORTS_FAVORITES table to an object for LINQ to SQL. Each row
 * pairs a management report ID with an integer owner ID and carries created and modified
 * timestamps. Each property setter returns early when the new value equals the stored one.
 * Otherwise it calls SendPropertyChanging, writes its backing field, then calls
 * SendPropertyChanged with its own name. Those two methods forward to the PropertyChanging and
 * PropertyChanged events, so anything tracking the object, such as a DataContext, hears of every
 * real edit.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel{
  /// <summary>
  /// ID is the only primary key column, so a DataContext identifies, updates and deletes rows by
  /// it. Every column has CanBeNull=false, and AutoSync.Never means values the database sets on
  /// insert or update are not read back into the object.
  /// </summary>
  [global::System.Data.Linq.Mapping.TableAttribute(Name="main.MANAGEMENT_REPORTS_FAVORITES")]
  public class ManagementReportsFavorites : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
  {
    #region Private fields for storing property values
    /// <summary>
    /// These are the fields that the Storage settings in the column attributes name. LINQ to SQL
    /// reads and writes them directly when loading a row, so a load does not pass through the
    /// setters and raises no events.
    /// </summary>
    private System.DateTime _created;
    private string _id;
    private string _managementReportID;
    private System.DateTime _modified;
    private int _ownerID;
    #endregion

    #region Default constructor
    ///<summary>
    ///Initializes a new instance of the ManagementReportsFavorites class.
    ///</summary>
    public ManagementReportsFavorites()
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
        // DateTime equality compares ticks only and ignores Kind. So a Local value of
        // 630000000000000000 ticks assigned over a Utc value with the same ticks counts as equal:
        // nothing is raised and the stored Kind stays Utc.
        if ((this._created != value))
        {
          // The changing notice must come before the field is written so a listener can still see
          // the old value; reversing the order would hand it the new one.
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
        // String inequality compares characters ordinally, so an equal string from another source
        // changes nothing, while "a1" and "A1" count as different and fire both events.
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
    ///Gets or sets OWNER_ID.
    ///</summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
    [DebuggerNonUserCode()]
    public int OwnerID
    {
      get
      {
        return this._ownerID;
      }
      set
      {
        // Assigning the current owner ID, for example 7 over 7, skips both notifications and
        // leaves the object unmodified as far as listeners can tell.
        if ((this._ownerID != value))
        {
          this.SendPropertyChanging();
          this._ownerID = value;
          this.SendPropertyChanged("OwnerID");
        }
      }
    }
    #endregion

    #region INotifyPropertyChanging Members

    /// <summary>
    /// Raised through SendPropertyChanging just before any column field is overwritten.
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
    /// One instance is shared by every object of this class. Its empty property name means a
    /// changing listener is never told which column is about to change.
    /// </summary>
    private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    protected virtual void SendPropertyChanging() 
    {
      // Copying the delegate into a local before the null test stops a handler removed on another
      // thread between the test and the call from causing a NullReferenceException.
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
        // New arguments are built on each call because they carry the property name. The setters
        // pass that name as a literal, so renaming a property means updating its string to match.
        handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }

}
#pragma warning restore 1591
