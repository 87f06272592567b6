/*
 * Maps rows of the main.UPTIME_OPPTY table to UpTimeOpPtY objects for LINQ to SQL, with one
 * property per column and ID as the primary key. Each property reads and writes its own private
 * field, and LINQ to SQL fills those fields directly through each Storage setting when it loads a
 * row. Every setter first compares the old and new values and does nothing when they are equal.
 * Otherwise it runs the partial Changing hook, raises PropertyChanging, stores the value, raises
 * PropertyChanged with the property's name, and then runs the partial Changed hook. Because of
 * this fixed order, a change tracker can copy a value before it is overwritten, and a Changing
 * hook that throws leaves the field and all listeners untouched.
 */
namespace AlvaFen.Database.EntityModel {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_OPPTY")]
	public partial class UpTimeOpPtY : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is passed on every PropertyChanging raise, so a set does not
		/// allocate an argument for this event. Because the same object is used for every property,
		/// PropertyChanging handlers cannot tell from it which property is about to change.
		/// PropertyChanged does receive the name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		/// <summary>
		/// Backing fields map one to one onto the mapped columns. String and Nullable fields start
		/// as null, and value-type fields start at their type defaults until a caller assigns them.
		/// </summary>
		private string _accountOverview;
		
		private string _accountStrategy;
		
		private System.Nullable<System.DateTime> _closingDate;
		
		private System.DateTime _created;
		
		/// <summary>
		/// A plain double, so a new instance holds 0.0 here rather than null.
		/// </summary>
		private double _currencyExchangeFixed;
		
		private string _currencyID;
		
		private string _customerAccount;
		
		private string _historyOfRelationship;
		
		/// <summary>
		/// Holds the primary key. It stays null on a new instance, because nothing in this class
		/// creates a key value.
		/// </summary>
		private string _id;
		
		private string _inDustRydRivers;
		
		/// <summary>
		/// The nullable int gives null plus every int value as possible states; no range is
		/// enforced on what is stored.
		/// </summary>
		private System.Nullable<int> _isArchive;
		
		private System.Nullable<int> _isDeleted;
		
		private string _keyCustomerContact;
		
		private System.DateTime _lastMoveDate;
		
		private string _leadImportID;
		
		private System.Nullable<System.DateTime> _lostOrFinishedDate;
		
		private System.DateTime _modified;
		
		private string _opportunityDescription;
		
		private string _opportunityName;
		
		private string _opportunityOwner;
		
		private System.Nullable<double> _opportunityValue;
		
		private System.Nullable<double> _opportunityValueForeGiN;
		
		private string _opPtYaUdit;
		
		private System.Nullable<int> _ownerID;
		
		/// <summary>
		/// _publishState, _ranking and _reCurrencyConDiTiiOn are non-nullable ints, so each starts
		/// at 0 until assigned.
		/// </summary>
		private int _publishState;
		
		private string _quickAccountEmail;
		
		private string _quickAccountName;
		
		private string _quickAccountPhone;
		
		private string _quickContactName;
		
		private string _quickEmail;
		
		private string _quickPhone;
		
		private int _ranking;
		
		private string _reasonOfCloseDescription;
		
		private string _reasonOfCloseID;
		
		private int _reCurrencyConDiTiiOn;
		
		private System.Nullable<int> _reCurrencyDay;
		
		private System.Nullable<int> _reCurrencyMonth;
		
		private string _reCurrencyStageID;
		
		private System.Nullable<System.DateTime> _reCurrencyStartingDate;
		
		private System.Nullable<int> _reCurrencyType;
		
		private string _salesTeam;
		
		private string _salesUnitID;
		
		private string _stage;
		
		#region Extensibility Method Definitions
		/// <summary>
		/// Each property has a pair of hooks. The Changing hook receives the incoming value before
		/// anything happens, and the Changed hook runs after both events. Unless another part of
		/// this partial class gives them a body, the calls and the evaluation of their arguments
		/// are removed. A setter then costs only the compare, the two events and the store.
		/// </summary>
		partial void OnAccountOverviewChanged();
		
		partial void OnAccountOverviewChanging(string value);
		
		partial void OnAccountStrategyChanged();
		
		partial void OnAccountStrategyChanging(string value);
		
		partial void OnClosingDateChanged();
		
		partial void OnClosingDateChanging(System.Nullable<System.DateTime> value);
		
		partial void OnCreatedChanged();
		
		partial void OnCreatedChanging(System.DateTime value);
		
		partial void OnCurrencyExchangeFixedChanged();
		
		partial void OnCurrencyExchangeFixedChanging(double value);
		
		partial void OnCurrencyIDChanged();
		
		partial void OnCurrencyIDChanging(string value);
		
		partial void OnCustomerAccountChanged();
		
		partial void OnCustomerAccountChanging(string value);
		
		partial void OnHistoryOfRelationshipChanged();
		
		partial void OnHistoryOfRelationshipChanging(string value);
		
		partial void OnIDChanged();
		
		partial void OnIDChanging(string value);
		
		partial void OnInDustRYDriversChanged();
		
		partial void OnInDustRYDriversChanging(string value);
		
		partial void OnIsArchiveChanged();
		
		partial void OnIsArchiveChanging(System.Nullable<int> value);
		
		partial void OnIsDeletedChanged();
		
		partial void OnIsDeletedChanging(System.Nullable<int> value);
		
		partial void OnKeyCustomerContactChanged();
		
		partial void OnKeyCustomerContactChanging(string value);
		
		partial void OnLastMoveDateChanged();
		
		partial void OnLastMoveDateChanging(System.DateTime value);
		
		partial void OnLeadImportIDChanged();
		
		partial void OnLeadImportIDChanging(string value);
		
		partial void OnLostOrFinishedDateChanged();
		
		partial void OnLostOrFinishedDateChanging(System.Nullable<System.DateTime> value);
		
		partial void OnModifiedChanged();
		
		partial void OnModifiedChanging(System.DateTime value);
		
		partial void OnOpportunityDescriptionChanged();
		
		partial void OnOpportunityDescriptionChanging(string value);
		
		partial void OnOpportunityNameChanged();
		
		partial void OnOpportunityNameChanging(string value);
		
		partial void OnOpportunityOwnerChanged();
		
		partial void OnOpportunityOwnerChanging(string value);
		
		partial void OnOpportunityValueChanged();
		
		partial void OnOpportunityValueChanging(System.Nullable<double> value);
		
		partial void OnOpportunityValueForeGInChanged();
		
		partial void OnOpportunityValueForeGInChanging(System.Nullable<double> value);
		
		partial void OnOpPtYAuditChanged();
		
		partial void OnOpPtYAuditChanging(string value);
		
		partial void OnOwnerIDChanged();
		
		partial void OnOwnerIDChanging(System.Nullable<int> value);
		
		partial void OnPublishStateChanged();
		
		partial void OnPublishStateChanging(int value);
		
		partial void OnQuickAccountEmailChanged();
		
		partial void OnQuickAccountEmailChanging(string value);
		
		partial void OnQuickAccountNameChanged();
		
		partial void OnQuickAccountNameChanging(string value);
		
		partial void OnQuickAccountPhoneChanged();
		
		partial void OnQuickAccountPhoneChanging(string value);
		
		partial void OnQuickContactNameChanged();
		
		partial void OnQuickContactNameChanging(string value);
		
		partial void OnQuickEmailChanged();
		
		partial void OnQuickEmailChanging(string value);
		
		partial void OnQuickPhoneChanged();
		
		partial void OnQuickPhoneChanging(string value);
		
		partial void OnRankingChanged();
		
		partial void OnRankingChanging(int value);
		
		partial void OnReasonOfCloseDescriptionChanged();
		
		partial void OnReasonOfCloseDescriptionChanging(string value);
		
		partial void OnReasonOfCloseIDChanged();
		
		partial void OnReasonOfCloseIDChanging(string value);
		
		partial void OnReCurrencyConDiTIIonChanged();
		
		partial void OnReCurrencyConDiTIIonChanging(int value);
		
		partial void OnReCurrencyDayChanged();
		
		partial void OnReCurrencyDayChanging(System.Nullable<int> value);
		
		partial void OnReCurrencyMonthChanged();
		
		partial void OnReCurrencyMonthChanging(System.Nullable<int> value);
		
		partial void OnReCurrencyStageIDChanged();
		
		partial void OnReCurrencyStageIDChanging(string value);
		
		partial void OnReCurrencyStartingDateChanged();
		
		partial void OnReCurrencyStartingDateChanging(System.Nullable<System.DateTime> value);
		
		partial void OnReCurrencyTypeChanged();
		
		partial void OnReCurrencyTypeChanging(System.Nullable<int> value);
		
		partial void OnSalesTeamChanged();
		
		partial void OnSalesTeamChanging(string value);
		
		partial void OnSalesUnitIDChanged();
		
		partial void OnSalesUnitIDChanging(string value);
		
		partial void OnStageChanged();
		
		partial void OnStageChanging(string value);
		#endregion
		
		/// <summary>
		/// Leaves every field at its default. LINQ to SQL creates instances through this
		/// parameterless constructor and writes column values into the Storage fields, so no
		/// setter, hook or event runs while a row is being loaded.
		/// </summary>
		public UpTimeOpPtY()
		{
		}

		/// <summary>
		/// Storage names the backing field, so LINQ to SQL reads and writes _accountOverview
		/// directly and skips this setter. AutoSync.Never means the value is not read back from the
		/// database after an insert or update. CanBeNull is not given, so the TEXT column is
		/// treated as nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountOverview", Name="ACCOUNT_OVERVIEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string AccountOverview
		{
			get
			{
				// Returns the field as stored, with no conversion or lazy load.
				return this._accountOverview;
			}
			set
			{
				// String != compares contents, so an equal text held in a different string
				// instance counts as no change: no hook runs and no event fires. Replacing "abc"
				// with null does count and goes through the full sequence.
				if ((this._accountOverview != value))
				{
					// Runs before any event. A hook that throws here stops the set before the
					// field, the tracker or any listener is affected.
					this.OnAccountOverviewChanging(value);
					// Raised while the old value is still in the field, so a change tracker
					// listening here can copy the original before the assignment below overwrites
					// it. If this call moved after the store, such a tracker would only ever see
					// the new value.
					this.SendPropertyChanging();
					this._accountOverview = value;
					// Raised only after the store, so handlers that read AccountOverview see the
					// new value. The literal must match the property name for listeners that look
					// properties up by name.
					this.SendPropertyChanged("AccountOverview");
					// Runs last, after listeners have been notified. If it assigns other
					// properties, their own setters raise separate events.
					this.OnAccountOverviewChanged();
				}
			}
		}
		
		/// <summary>
		/// Uses the same guarded sequence over a nullable TEXT column. Assigning null when the
		/// field is already null is skipped, because both sides of != are null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountStrategy", Name="ACCOUNT_STRATEGY", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string AccountStrategy
		{
			get
			{
				return this._accountStrategy;
			}
			set
			{
				if ((this._accountStrategy != value))
				{
					this.OnAccountStrategyChanging(value);
					this.SendPropertyChanging();
					this._accountStrategy = value;
					this.SendPropertyChanged("AccountStrategy");
					this.OnAccountStrategyChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable&lt;DateTime&gt; uses the lifted !=. Null to null is no change, while null to a
		/// date or a date to null is a change, and two dates compare by ticks. For example,
		/// replacing null with a date raises both events, and assigning that same date again raises
		/// none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_closingDate", Name="CLOSING_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<System.DateTime> ClosingDate
		{
			get
			{
				return this._closingDate;
			}
			set
			{
				if ((this._closingDate != value))
				{
					this.OnClosingDateChanging(value);
					this.SendPropertyChanging();
					this._closingDate = value;
					this.SendPropertyChanged("ClosingDate");
					this.OnClosingDateChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the DATETIME column as not nullable, matching the non-nullable
		/// DateTime type. DateTime equality compares ticks and ignores Kind, so swapping a Utc
		/// value for a Local one with the same ticks is skipped as unchanged.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
					this.OnCreatedChanging(value);
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
					this.OnCreatedChanged();
				}
			}
		}
		
		/// <summary>
		/// A plain double compared with !=. 0.0 and -0.0 count as equal, so switching between them
		/// raises nothing. NaN never equals itself, so each assignment of NaN runs the full hook
		/// and event sequence even when NaN is already stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_currencyExchangeFixed", Name="CURRENCY_EXCHANGE_FIXED", DbType="DOUBLE", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public double CurrencyExchangeFixed
		{
			get
			{
				return this._currencyExchangeFixed;
			}
			set
			{
				if ((this._currencyExchangeFixed != value))
				{
					this.OnCurrencyExchangeFixedChanging(value);
					this.SendPropertyChanging();
					this._currencyExchangeFixed = value;
					this.SendPropertyChanged("CurrencyExchangeFixed");
					this.OnCurrencyExchangeFixedChanged();
				}
			}
		}
		
		/// <summary>
		/// String comparison here is ordinal and case-sensitive. Changing only the letter case of
		/// the value therefore counts as a change and raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_currencyID", Name="CURRENCY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string CurrencyID
		{
			get
			{
				return this._currencyID;
			}
			set
			{
				if ((this._currencyID != value))
				{
					this.OnCurrencyIDChanging(value);
					this.SendPropertyChanging();
					this._currencyID = value;
					this.SendPropertyChanged("CurrencyID");
					this.OnCurrencyIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Holds free text. Nothing in this class checks it against any other table, so any string
		/// or null is accepted and passed to the hooks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customerAccount", Name="CUSTOMER_ACCOUNT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string CustomerAccount
		{
			get
			{
				return this._customerAccount;
			}
			set
			{
				if ((this._customerAccount != value))
				{
					this.OnCustomerAccountChanging(value);
					this.SendPropertyChanging();
					this._customerAccount = value;
					this.SendPropertyChanged("CustomerAccount");
					this.OnCustomerAccountChanged();
				}
			}
		}
		
		/// <summary>
		/// A new string instance with unchanged contents is compared character by character before
		/// being skipped. Reassigning a long unchanged text therefore costs a full compare but
		/// fires no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_historyOfRelationship", Name="HISTORY_OF_RELATIONSHIP", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string HistoryOfRelationship
		{
			get
			{
				return this._historyOfRelationship;
			}
			set
			{
				if ((this._historyOfRelationship != value))
				{
					this.OnHistoryOfRelationshipChanging(value);
					this.SendPropertyChanging();
					this._historyOfRelationship = value;
					this.SendPropertyChanged("HistoryOfRelationship");
					this.OnHistoryOfRelationshipChanged();
				}
			}
		}
		
		/// <summary>
		/// The only member with IsPrimaryKey=true, so LINQ to SQL uses it to find this row for
		/// updates and deletes and for identity tracking. CanBeNull=false requires a value at
		/// insert. Changing it on an entity already attached to a DataContext is rejected when
		/// changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The Storage field _inDustRydRivers, the column INDUSTRY_DRIVERS and the event literal
		/// InDustRYDrivers are three separate spellings. Renaming any one of them means updating
		/// the matching attribute value or literal so they still line up.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_inDustRydRivers", Name="INDUSTRY_DRIVERS", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string InDustRYDrivers
		{
			get
			{
				return this._inDustRydRivers;
			}
			set
			{
				if ((this._inDustRydRivers != value))
				{
					this.OnInDustRYDriversChanging(value);
					this.SendPropertyChanging();
					this._inDustRydRivers = value;
					this.SendPropertyChanged("InDustRYDrivers");
					this.OnInDustRYDriversChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable INTEGER. To the lifted != operator, null and 0 are different values, so going
		/// from null to 0 raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isArchive", Name="IS_ARCHIVE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> IsArchive
		{
			get
			{
				return this._isArchive;
			}
			set
			{
				if ((this._isArchive != value))
				{
					this.OnIsArchiveChanging(value);
					this.SendPropertyChanging();
					this._isArchive = value;
					this.SendPropertyChanged("IsArchive");
					this.OnIsArchiveChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored as a nullable int rather than a bool. Any int or null is accepted, and only an
		/// actual change notifies: 1 to 1 does nothing, while 1 to 2 or 1 to null runs the full
		/// sequence.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
			set
			{
				if ((this._isDeleted != value))
				{
					this.OnIsDeletedChanging(value);
					this.SendPropertyChanging();
					this._isDeleted = value;
					this.SendPropertyChanged("IsDeleted");
					this.OnIsDeletedChanged();
				}
			}
		}
		
		/// <summary>
		/// Only the Name value KEYCUSTOMER_CONTACT is used in the SQL that LINQ to SQL builds. The
		/// property name does not need to match it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_keyCustomerContact", Name="KEYCUSTOMER_CONTACT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string KeyCustomerContact
		{
			get
			{
				return this._keyCustomerContact;
			}
			set
			{
				if ((this._keyCustomerContact != value))
				{
					this.OnKeyCustomerContactChanging(value);
					this.SendPropertyChanging();
					this._keyCustomerContact = value;
					this.SendPropertyChanged("KeyCustomerContact");
					this.OnKeyCustomerContactChanged();
				}
			}
		}
		
		/// <summary>
		/// A non-nullable DATETIME. Because the field is a value type it can never hold null, and a
		/// new object carries DateTime.MinValue here unless the value is set before insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastMoveDate", Name="LAST_MOVE_DATE", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.DateTime LastMoveDate
		{
			get
			{
				return this._lastMoveDate;
			}
			set
			{
				if ((this._lastMoveDate != value))
				{
					this.OnLastMoveDateChanging(value);
					this.SendPropertyChanging();
					this._lastMoveDate = value;
					this.SendPropertyChanged("LastMoveDate");
					this.OnLastMoveDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored exactly as assigned. No format or length rule is applied in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_leadImportID", Name="LEAD_IMPORT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string LeadImportID
		{
			get
			{
				return this._leadImportID;
			}
			set
			{
				if ((this._leadImportID != value))
				{
					this.OnLeadImportIDChanging(value);
					this.SendPropertyChanging();
					this._leadImportID = value;
					this.SendPropertyChanged("LeadImportID");
					this.OnLeadImportIDChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable DATETIME column. Assigning null clears the value, and this notifies only if a
		/// date was present before.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lostOrFinishedDate", Name="LOST_OR_FINISHED_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<System.DateTime> LostOrFinishedDate
		{
			get
			{
				return this._lostOrFinishedDate;
			}
			set
			{
				if ((this._lostOrFinishedDate != value))
				{
					this.OnLostOrFinishedDateChanging(value);
					this.SendPropertyChanging();
					this._lostOrFinishedDate = value;
					this.SendPropertyChanged("LostOrFinishedDate");
					this.OnLostOrFinishedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// None of the setters in this class assign this property, and AutoSync.Never stops LINQ to
		/// SQL from reading a database-side value back after a submit. It therefore changes only
		/// when it is assigned directly.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
					this.OnModifiedChanging(value);
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
					this.OnModifiedChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable TEXT column with the standard compare, notify and store sequence.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityDescription", Name="OPPORTUNITY_DESCRIPTION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string OpportunityDescription
		{
			get
			{
				return this._opportunityDescription;
			}
			set
			{
				if ((this._opportunityDescription != value))
				{
					this.OnOpportunityDescriptionChanging(value);
					this.SendPropertyChanging();
					this._opportunityDescription = value;
					this.SendPropertyChanged("OpportunityDescription");
					this.OnOpportunityDescriptionChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable TEXT column. A null name is accepted, since CanBeNull is left at its default.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityName", Name="OPPORTUNITY_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string OpportunityName
		{
			get
			{
				return this._opportunityName;
			}
			set
			{
				if ((this._opportunityName != value))
				{
					this.OnOpportunityNameChanging(value);
					this.SendPropertyChanging();
					this._opportunityName = value;
					this.SendPropertyChanged("OpportunityName");
					this.OnOpportunityNameChanged();
				}
			}
		}
		
		/// <summary>
		/// A text value kept separately from the integer OwnerID. Setting one never touches the
		/// other.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityOwner", Name="OPPORTUNITY_OWNER", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string OpportunityOwner
		{
			get
			{
				return this._opportunityOwner;
			}
			set
			{
				if ((this._opportunityOwner != value))
				{
					this.OnOpportunityOwnerChanging(value);
					this.SendPropertyChanging();
					this._opportunityOwner = value;
					this.SendPropertyChanged("OpportunityOwner");
					this.OnOpportunityOwnerChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable&lt;double&gt;, where null differs from 0.0, so changing null to 0.0 notifies. A
		/// stored NaN compared with a new NaN yields true for !=, so assigning NaN again also
		/// notifies.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityValue", Name="OPPORTUNITY_VALUE", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<double> OpportunityValue
		{
			get
			{
				return this._opportunityValue;
			}
			set
			{
				if ((this._opportunityValue != value))
				{
					this.OnOpportunityValueChanging(value);
					this.SendPropertyChanging();
					this._opportunityValue = value;
					this.SendPropertyChanged("OpportunityValue");
					this.OnOpportunityValueChanged();
				}
			}
		}
		
		/// <summary>
		/// Independent of OpportunityValue and CurrencyExchangeFixed. Setting any of them never
		/// recalculates the others, and nothing in this class keeps them consistent.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityValueForeGiN", Name="OPPORTUNITY_VALUE_FOREGIN", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<double> OpportunityValueForeGIn
		{
			get
			{
				return this._opportunityValueForeGiN;
			}
			set
			{
				if ((this._opportunityValueForeGiN != value))
				{
					this.OnOpportunityValueForeGInChanging(value);
					this.SendPropertyChanging();
					this._opportunityValueForeGiN = value;
					this.SendPropertyChanged("OpportunityValueForeGIn");
					this.OnOpportunityValueForeGInChanged();
				}
			}
		}
		
		/// <summary>
		/// The whole text is replaced on each assignment; nothing is appended to what was stored
		/// before.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opPtYaUdit", Name="OPPTY_AUDIT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string OpPtYAudit
		{
			get
			{
				return this._opPtYaUdit;
			}
			set
			{
				if ((this._opPtYaUdit != value))
				{
					this.OnOpPtYAuditChanging(value);
					this.SendPropertyChanging();
					this._opPtYaUdit = value;
					this.SendPropertyChanged("OpPtYAudit");
					this.OnOpPtYAuditChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable INTEGER. Null and any int are all accepted, and no lookup against an owner
		/// table happens here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> OwnerID
		{
			get
			{
				return this._ownerID;
			}
			set
			{
				if ((this._ownerID != value))
				{
					this.OnOwnerIDChanging(value);
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
					this.OnOwnerIDChanged();
				}
			}
		}
		
		/// <summary>
		/// A non-nullable INTEGER. Any int is accepted, including negatives, and a new object holds
		/// 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_publishState", Name="PUBLISH_STATE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public int PublishState
		{
			get
			{
				return this._publishState;
			}
			set
			{
				if ((this._publishState != value))
				{
					this.OnPublishStateChanging(value);
					this.SendPropertyChanging();
					this._publishState = value;
					this.SendPropertyChanged("PublishState");
					this.OnPublishStateChanged();
				}
			}
		}
		
		/// <summary>
		/// Free text with no address-format check, stored under QUICK_ACCOUNT_EMAIL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountEmail", Name="QUICK_ACCOUNT_EMAIL", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickAccountEmail
		{
			get
			{
				return this._quickAccountEmail;
			}
			set
			{
				if ((this._quickAccountEmail != value))
				{
					this.OnQuickAccountEmailChanging(value);
					this.SendPropertyChanging();
					this._quickAccountEmail = value;
					this.SendPropertyChanged("QuickAccountEmail");
					this.OnQuickAccountEmailChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable TEXT column, set and notified like the other text columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountName", Name="QUICK_ACCOUNT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickAccountName
		{
			get
			{
				return this._quickAccountName;
			}
			set
			{
				if ((this._quickAccountName != value))
				{
					this.OnQuickAccountNameChanging(value);
					this.SendPropertyChanging();
					this._quickAccountName = value;
					this.SendPropertyChanged("QuickAccountName");
					this.OnQuickAccountNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Kept as text, so leading zeros, spaces and symbols in the value are preserved exactly.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountPhone", Name="QUICK_ACCOUNT_PHONE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickAccountPhone
		{
			get
			{
				return this._quickAccountPhone;
			}
			set
			{
				if ((this._quickAccountPhone != value))
				{
					this.OnQuickAccountPhoneChanging(value);
					this.SendPropertyChanging();
					this._quickAccountPhone = value;
					this.SendPropertyChanged("QuickAccountPhone");
					this.OnQuickAccountPhoneChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable TEXT column. Its field, hooks and event name are separate from
		/// QuickAccountName.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickContactName", Name="QUICK_CONTACT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickContactName
		{
			get
			{
				return this._quickContactName;
			}
			set
			{
				if ((this._quickContactName != value))
				{
					this.OnQuickContactNameChanging(value);
					this.SendPropertyChanging();
					this._quickContactName = value;
					this.SendPropertyChanged("QuickContactName");
					this.OnQuickContactNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Separate from QuickAccountEmail. Each has its own field, column and event name, so
		/// setting one leaves the other untouched.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickEmail", Name="QUICK_EMAIL", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickEmail
		{
			get
			{
				return this._quickEmail;
			}
			set
			{
				if ((this._quickEmail != value))
				{
					this.OnQuickEmailChanging(value);
					this.SendPropertyChanging();
					this._quickEmail = value;
					this.SendPropertyChanged("QuickEmail");
					this.OnQuickEmailChanged();
				}
			}
		}
		
		/// <summary>
		/// Text, like QuickAccountPhone, with no normalisation applied on set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickPhone", Name="QUICK_PHONE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string QuickPhone
		{
			get
			{
				return this._quickPhone;
			}
			set
			{
				if ((this._quickPhone != value))
				{
					this.OnQuickPhoneChanging(value);
					this.SendPropertyChanging();
					this._quickPhone = value;
					this.SendPropertyChanged("QuickPhone");
					this.OnQuickPhoneChanged();
				}
			}
		}
		
		/// <summary>
		/// A non-nullable int compared by value. Assigning the current ranking does nothing, and
		/// any other int notifies.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ranking", Name="RANKING", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public int Ranking
		{
			get
			{
				return this._ranking;
			}
			set
			{
				if ((this._ranking != value))
				{
					this.OnRankingChanging(value);
					this.SendPropertyChanging();
					this._ranking = value;
					this.SendPropertyChanged("Ranking");
					this.OnRankingChanged();
				}
			}
		}
		
		/// <summary>
		/// Free text. Setting it does not change ReasonOfCloseID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reasonOfCloseDescription", Name="REASON_OF_CLOSE_DESCRIPTION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string ReasonOfCloseDescription
		{
			get
			{
				return this._reasonOfCloseDescription;
			}
			set
			{
				if ((this._reasonOfCloseDescription != value))
				{
					this.OnReasonOfCloseDescriptionChanging(value);
					this.SendPropertyChanging();
					this._reasonOfCloseDescription = value;
					this.SendPropertyChanged("ReasonOfCloseDescription");
					this.OnReasonOfCloseDescriptionChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored independently of ReasonOfCloseDescription. Nothing in this class looks one up
		/// from the other.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reasonOfCloseID", Name="REASON_OF_CLOSE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string ReasonOfCloseID
		{
			get
			{
				return this._reasonOfCloseID;
			}
			set
			{
				if ((this._reasonOfCloseID != value))
				{
					this.OnReasonOfCloseIDChanging(value);
					this.SendPropertyChanging();
					this._reasonOfCloseID = value;
					this.SendPropertyChanged("ReasonOfCloseID");
					this.OnReasonOfCloseIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The column Name is used verbatim in SQL and must match the table's column spelling
		/// exactly, whatever the property is called. The value is a non-nullable INTEGER that
		/// defaults to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyConDiTiiOn", Name="RECURRENCY_CONDITIION", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public int ReCurrencyConDiTIIon
		{
			get
			{
				return this._reCurrencyConDiTiiOn;
			}
			set
			{
				if ((this._reCurrencyConDiTiiOn != value))
				{
					this.OnReCurrencyConDiTIIonChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyConDiTiiOn = value;
					this.SendPropertyChanged("ReCurrencyConDiTIIon");
					this.OnReCurrencyConDiTIIonChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable int with no range check, so values such as 0 or 40 are stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyDay", Name="RECURRENCY_DAY", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> ReCurrencyDay
		{
			get
			{
				return this._reCurrencyDay;
			}
			set
			{
				if ((this._reCurrencyDay != value))
				{
					this.OnReCurrencyDayChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyDay = value;
					this.SendPropertyChanged("ReCurrencyDay");
					this.OnReCurrencyDayChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable int. Nothing checks it against ReCurrencyDay or limits it to any range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyMonth", Name="RECURRENCY_MONTH", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> ReCurrencyMonth
		{
			get
			{
				return this._reCurrencyMonth;
			}
			set
			{
				if ((this._reCurrencyMonth != value))
				{
					this.OnReCurrencyMonthChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyMonth = value;
					this.SendPropertyChanged("ReCurrencyMonth");
					this.OnReCurrencyMonthChanged();
				}
			}
		}
		
		/// <summary>
		/// Text with no link enforced to Stage. The two are set and notified independently.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyStageID", Name="RECURRENCY_STAGE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string ReCurrencyStageID
		{
			get
			{
				return this._reCurrencyStageID;
			}
			set
			{
				if ((this._reCurrencyStageID != value))
				{
					this.OnReCurrencyStageIDChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyStageID = value;
					this.SendPropertyChanged("ReCurrencyStageID");
					this.OnReCurrencyStageIDChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable DATETIME. Equal ticks count as unchanged, and null versus a date counts as a
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyStartingDate", Name="RECURRENCY_STARTING_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<System.DateTime> ReCurrencyStartingDate
		{
			get
			{
				return this._reCurrencyStartingDate;
			}
			set
			{
				if ((this._reCurrencyStartingDate != value))
				{
					this.OnReCurrencyStartingDateChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyStartingDate = value;
					this.SendPropertyChanged("ReCurrencyStartingDate");
					this.OnReCurrencyStartingDateChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable INTEGER, accepted as given with no check against ReCurrencyConDiTIIon.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reCurrencyType", Name="RECURRENCY_TYPE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public System.Nullable<int> ReCurrencyType
		{
			get
			{
				return this._reCurrencyType;
			}
			set
			{
				if ((this._reCurrencyType != value))
				{
					this.OnReCurrencyTypeChanging(value);
					this.SendPropertyChanging();
					this._reCurrencyType = value;
					this.SendPropertyChanged("ReCurrencyType");
					this.OnReCurrencyTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable TEXT column following the common setter sequence.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesTeam", Name="SALES_TEAM", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string SalesTeam
		{
			get
			{
				return this._salesTeam;
			}
			set
			{
				if ((this._salesTeam != value))
				{
					this.OnSalesTeamChanging(value);
					this.SendPropertyChanging();
					this._salesTeam = value;
					this.SendPropertyChanged("SalesTeam");
					this.OnSalesTeamChanged();
				}
			}
		}
		
		/// <summary>
		/// Text. Changing it does not touch SalesTeam.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string SalesUnitID
		{
			get
			{
				return this._salesUnitID;
			}
			set
			{
				if ((this._salesUnitID != value))
				{
					this.OnSalesUnitIDChanging(value);
					this.SendPropertyChanging();
					this._salesUnitID = value;
					this.SendPropertyChanged("SalesUnitID");
					this.OnSalesUnitIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Free text. Assigning a new stage does not update LastMoveDate or any other field; each
		/// of those changes only through its own setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stage", Name="STAGE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public string Stage
		{
			get
			{
				return this._stage;
			}
			set
			{
				if ((this._stage != value))
				{
					this.OnStageChanging(value);
					this.SendPropertyChanging();
					this._stage = value;
					this.SendPropertyChanged("Stage");
					this.OnStageChanged();
				}
			}
		}
		
		/// <summary>
		/// LINQ to SQL change tracking subscribes here when the entity is attached to a
		/// DataContext, and other listeners may subscribe as well. It is raised before a field is
		/// overwritten.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after the new value is stored, carrying the name of the property that changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Protected virtual, so a subclass can change how or whether the event is raised. Setters
		/// call it with no argument, so an override cannot tell which property is changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers the delegate is null, and nothing is raised.
			if ((this.PropertyChanging != null))
			{
				// Passes this object as the sender along with the shared argument instance.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Protected virtual. Every setter passes a literal equal to its own property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A new PropertyChangedEventArgs is created on each raise, unlike the shared
				// instance used for PropertyChanging.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
