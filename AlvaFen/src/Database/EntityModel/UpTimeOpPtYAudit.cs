/*
 * Maps one row of the main.UPTIME_OPPTY_AUDIT table to an object that LINQ to SQL can read and
 * write. The row holds paired Old and New values for each audited column, plus the ID key, OpID,
 * the Created and Modified stamps, and WhoChanged. LINQ to SQL loads and reads the private backing
 * fields directly through each column's Storage name, so filling an entity from a query raises no
 * events. Assignments made in code go through setters that compare the values, call
 * SendPropertyChanging, store the value, then call SendPropertyChanged. Every property shares the
 * same two events, so a listener sees one stream per entity.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;


namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// The Name string, including its main. qualifier, is what the generated SQL addresses. The
	/// class name plays no part in the mapping, so renaming the class leaves queries unchanged,
	/// while renaming the table means editing only this string.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="main.UPTIME_OPPTY_AUDIT")]
	public class UpTimeOpPtYAudit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging call, so
		/// no object is allocated per assignment. As a result, a handler cannot tell from these
		/// args which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		/// <summary>
		/// The Storage strings in the ColumnAttribute lines below name these fields exactly.
		/// Renaming a field without updating its Storage string breaks the mapping at runtime, not
		/// at compile time.
		/// </summary>
		private string _accountDescriptionNew;
		
		private string _accountDescriptionOld;
		
		private string _accountIndustryDriverNew;
		
		private string _accountIndustryDriverOld;
		
		private string _accountRelationHistoryNew;
		
		private string _accountRelationHistoryOld;
		
		private string _accountStrategyNew;
		
		private string _accountStrategyOld;
		
		/// <summary>
		/// Nullable date pair: a null on either side is stored as NULL. This lets an audit row
		/// record a date that was absent before or after the change.
		/// </summary>
		private System.Nullable<System.DateTime> _closingDateNew;
		
		private System.Nullable<System.DateTime> _closingDateOld;
		
		/// <summary>
		/// Created and Modified are non-nullable DateTime, so a newly constructed entity holds
		/// DateTime.MinValue in both until something assigns them. That is the value written if the
		/// caller never sets them.
		/// </summary>
		private System.DateTime _created;
		
		private string _customerAccountNew;
		
		private string _customerAccountOld;
		
		/// <summary>
		/// String key of the row. ID is the only member marked IsPrimaryKey, so the data context
		/// identifies and caches instances of this class by this value.
		/// </summary>
		private string _id;
		
		private string _keyCustomerContactNew;
		
		private string _keyCustomerContactOld;
		
		private System.DateTime _modified;
		
		private string _opID;
		
		private string _opportunityDescriptionNew;
		
		private string _opportunityDescriptionOld;
		
		private string _opportunityNameNew;
		
		private string _opportunityNameOld;
		
		/// <summary>
		/// Nullable doubles: null stands for a missing amount on that side of the change, distinct
		/// from 0.0.
		/// </summary>
		private System.Nullable<double> _opportunityValueNew;
		
		private System.Nullable<double> _opportunityValueOld;
		
		private string _ownerNew;
		
		private string _ownerOld;
		
		private string _quickAccountEmailNew;
		
		private string _quickAccountEmailOld;
		
		private string _quickAccountNameNew;
		
		private string _quickAccountNameOld;
		
		private string _quickAccountPhoneNew;
		
		private string _quickAccountPhoneOld;
		
		private string _quickContactNameNew;
		
		private string _quickContactNameOld;
		
		private string _quickEmailNew;
		
		private string _quickEmailOld;
		
		private string _quickPhoneNew;
		
		private string _quickPhoneOld;
		
		/// <summary>
		/// Ranking and Status pairs are nullable ints, so "no value" and 0 stay distinguishable on
		/// each side.
		/// </summary>
		private System.Nullable<int> _rankingNew;
		
		private System.Nullable<int> _rankingOld;
		
		private string _reasonOfCloseNew;
		
		private string _reasonOfCloseOld;
		
		private string _salesUnitNew;
		
		private string _salesUnitOld;
		
		private string _stageNew;
		
		private string _stageOld;
		
		private System.Nullable<int> _statusNew;
		
		private System.Nullable<int> _statusOld;
		
		/// <summary>
		/// Single text column with no Old/New twin, mapped like the others.
		/// </summary>
		private string _whoChanged;
		
		/// <summary>
		/// Raised before a field changes. LINQ to SQL's change tracker listens here so it can copy
		/// the entity's original values the first time it is modified, which is why this event must
		/// come before the assignment.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after the field already holds its new value, carrying the property name so
		/// listeners can read the updated value at once.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over these accessors under Just My Code.
		/// AutoSync.Never tells LINQ to SQL not to read the column back after an insert or update,
		/// so the object keeps whatever value the code assigned.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountDescriptionNew", Name="ACCOUNT_DESCRIPTION_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountDescriptionNew
		{
			get
			{
				return this._accountDescriptionNew;
			}
			set
			{
				// String != compares contents, so assigning an equal string from a different
				// instance raises nothing. Null and the empty string count as different, so
				// switching between them raises both events.
				if ((this._accountDescriptionNew != value))
				{
					// Changing is raised while the old value is still in the field. If these two
					// lines were swapped, a tracker taking its snapshot here would record the new
					// value as the original.
					this.SendPropertyChanging();
					this._accountDescriptionNew = value;
					// The name passed is the property name, not the column name, e.g.
					// AccountDescriptionNew rather than ACCOUNT_DESCRIPTION_NEW. Nothing checks
					// this string, so it must be edited by hand if the property is renamed.
					this.SendPropertyChanged("AccountDescriptionNew");
				}
			}
		}
		
		/// <summary>
		/// Old half of the pair; with its New twin it records the value before and after one
		/// change. This class never copies one into the other, so whoever builds the row fills
		/// both.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountDescriptionOld", Name="ACCOUNT_DESCRIPTION_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountDescriptionOld
		{
			get
			{
				return this._accountDescriptionOld;
			}
			set
			{
				if ((this._accountDescriptionOld != value))
				{
					this.SendPropertyChanging();
					this._accountDescriptionOld = value;
					this.SendPropertyChanged("AccountDescriptionOld");
				}
			}
		}
		
		/// <summary>
		/// Same pattern as the pair above: TEXT column, nullable by default because CanBeNull is
		/// not set, and not refreshed after submit.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountIndustryDriverNew", Name="ACCOUNT_INDUSTRY_DRIVER_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountIndustryDriverNew
		{
			get
			{
				return this._accountIndustryDriverNew;
			}
			set
			{
				if ((this._accountIndustryDriverNew != value))
				{
					this.SendPropertyChanging();
					this._accountIndustryDriverNew = value;
					this.SendPropertyChanged("AccountIndustryDriverNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountIndustryDriverOld", Name="ACCOUNT_INDUSTRY_DRIVER_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountIndustryDriverOld
		{
			get
			{
				return this._accountIndustryDriverOld;
			}
			set
			{
				if ((this._accountIndustryDriverOld != value))
				{
					this.SendPropertyChanging();
					this._accountIndustryDriverOld = value;
					this.SendPropertyChanged("AccountIndustryDriverOld");
				}
			}
		}
		
		/// <summary>
		/// The TEXT mapping declares no size, so the client applies no length check and sends
		/// whatever string was assigned.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountRelationHistoryNew", Name="ACCOUNT_RELATION_HISTORY_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountRelationHistoryNew
		{
			get
			{
				return this._accountRelationHistoryNew;
			}
			set
			{
				if ((this._accountRelationHistoryNew != value))
				{
					this.SendPropertyChanging();
					this._accountRelationHistoryNew = value;
					this.SendPropertyChanged("AccountRelationHistoryNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountRelationHistoryOld", Name="ACCOUNT_RELATION_HISTORY_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountRelationHistoryOld
		{
			get
			{
				return this._accountRelationHistoryOld;
			}
			set
			{
				if ((this._accountRelationHistoryOld != value))
				{
					this.SendPropertyChanging();
					this._accountRelationHistoryOld = value;
					this.SendPropertyChanged("AccountRelationHistoryOld");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull is left at its default of true, so a null string here is written as NULL
		/// rather than rejected.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountStrategyNew", Name="ACCOUNT_STRATEGY_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountStrategyNew
		{
			get
			{
				return this._accountStrategyNew;
			}
			set
			{
				if ((this._accountStrategyNew != value))
				{
					this.SendPropertyChanging();
					this._accountStrategyNew = value;
					this.SendPropertyChanged("AccountStrategyNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accountStrategyOld", Name="ACCOUNT_STRATEGY_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountStrategyOld
		{
			get
			{
				return this._accountStrategyOld;
			}
			set
			{
				if ((this._accountStrategyOld != value))
				{
					this.SendPropertyChanging();
					this._accountStrategyOld = value;
					this.SendPropertyChanged("AccountStrategyOld");
				}
			}
		}
		
		/// <summary>
		/// Nullable&lt;DateTime&gt; != is lifted: null against null counts as equal and raises
		/// nothing, while null against a date counts as a change. DateTime equality compares ticks
		/// only, so the same clock reading with a different DateTimeKind is treated as no change.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_closingDateNew", Name="CLOSING_DATE_NEW", DbType="DATETIME", AutoSync=AutoSync.Never)]
		public System.Nullable<System.DateTime> ClosingDateNew
		{
			get
			{
				return this._closingDateNew;
			}
			set
			{
				if ((this._closingDateNew != value))
				{
					this.SendPropertyChanging();
					this._closingDateNew = value;
					this.SendPropertyChanged("ClosingDateNew");
				}
			}
		}
		
		/// <summary>
		/// Same lifted comparison as ClosingDateNew. Setting null over an existing date fires both
		/// events and stores NULL on submit.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_closingDateOld", Name="CLOSING_DATE_OLD", DbType="DATETIME", AutoSync=AutoSync.Never)]
		public System.Nullable<System.DateTime> ClosingDateOld
		{
			get
			{
				return this._closingDateOld;
			}
			set
			{
				if ((this._closingDateOld != value))
				{
					this.SendPropertyChanging();
					this._closingDateOld = value;
					this.SendPropertyChanged("ClosingDateOld");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the column as required. The non-nullable type already rules out
		/// null, so an unset Created is sent as DateTime.MinValue rather than failing.
		/// </summary>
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
				if ((this._created != value))
				{
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		/// <summary>
		/// Stored as plain text, not as an association to another entity, so no navigation property
		/// exists and the value is whatever string the caller copies in.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customerAccountNew", Name="CUSTOMER_ACCOUNT_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string CustomerAccountNew
		{
			get
			{
				return this._customerAccountNew;
			}
			set
			{
				if ((this._customerAccountNew != value))
				{
					this.SendPropertyChanging();
					this._customerAccountNew = value;
					this.SendPropertyChanged("CustomerAccountNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customerAccountOld", Name="CUSTOMER_ACCOUNT_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string CustomerAccountOld
		{
			get
			{
				return this._customerAccountOld;
			}
			set
			{
				if ((this._customerAccountOld != value))
				{
					this.SendPropertyChanging();
					this._customerAccountOld = value;
					this.SendPropertyChanged("CustomerAccountOld");
				}
			}
		}
		
		/// <summary>
		/// IsPrimaryKey makes this the identity the data context uses for its cache and for
		/// locating the row on update or delete. Set ID before the entity is attached or inserted,
		/// because the cache is keyed on it, and CanBeNull=false marks a null key as invalid.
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
		
		/// <summary>
		/// The column name KEYCUSTOMER_CONTACT_NEW lacks the underscore that the property name
		/// suggests. The Name string, not the property name, decides which column is used.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_keyCustomerContactNew", Name="KEYCUSTOMER_CONTACT_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string KeyCustomerContactNew
		{
			get
			{
				return this._keyCustomerContactNew;
			}
			set
			{
				if ((this._keyCustomerContactNew != value))
				{
					this.SendPropertyChanging();
					this._keyCustomerContactNew = value;
					this.SendPropertyChanged("KeyCustomerContactNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_keyCustomerContactOld", Name="KEYCUSTOMER_CONTACT_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string KeyCustomerContactOld
		{
			get
			{
				return this._keyCustomerContactOld;
			}
			set
			{
				if ((this._keyCustomerContactOld != value))
				{
					this.SendPropertyChanging();
					this._keyCustomerContactOld = value;
					this.SendPropertyChanged("KeyCustomerContactOld");
				}
			}
		}
		
		/// <summary>
		/// Nothing in this class updates Modified when another property is set. A caller that wants
		/// it current must assign it explicitly.
		/// </summary>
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
		
		/// <summary>
		/// OpID is a plain TEXT column with no association attribute, so no related entity is
		/// loaded through it and any join on it must be written in the query.
		/// </summary>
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
		
		/// <summary>
		/// Text pair like the account columns; both halves may be null independently.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityDescriptionNew", Name="OPPORTUNITY_DESCRIPTION_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OpportunityDescriptionNew
		{
			get
			{
				return this._opportunityDescriptionNew;
			}
			set
			{
				if ((this._opportunityDescriptionNew != value))
				{
					this.SendPropertyChanging();
					this._opportunityDescriptionNew = value;
					this.SendPropertyChanged("OpportunityDescriptionNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityDescriptionOld", Name="OPPORTUNITY_DESCRIPTION_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OpportunityDescriptionOld
		{
			get
			{
				return this._opportunityDescriptionOld;
			}
			set
			{
				if ((this._opportunityDescriptionOld != value))
				{
					this.SendPropertyChanging();
					this._opportunityDescriptionOld = value;
					this.SendPropertyChanged("OpportunityDescriptionOld");
				}
			}
		}
		
		/// <summary>
		/// Paired name columns follow the same compare, notify, store, notify sequence as every
		/// other setter here.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityNameNew", Name="OPPORTUNITY_NAME_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OpportunityNameNew
		{
			get
			{
				return this._opportunityNameNew;
			}
			set
			{
				if ((this._opportunityNameNew != value))
				{
					this.SendPropertyChanging();
					this._opportunityNameNew = value;
					this.SendPropertyChanged("OpportunityNameNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityNameOld", Name="OPPORTUNITY_NAME_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OpportunityNameOld
		{
			get
			{
				return this._opportunityNameOld;
			}
			set
			{
				if ((this._opportunityNameOld != value))
				{
					this.SendPropertyChanging();
					this._opportunityNameOld = value;
					this.SendPropertyChanged("OpportunityNameOld");
				}
			}
		}
		
		/// <summary>
		/// Nullable&lt;double&gt; != uses double comparison, so assigning NaN while the field
		/// already holds NaN still counts as a change and raises both events. Two nulls compare
		/// equal and raise nothing.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityValueNew", Name="OPPORTUNITY_VALUE_NEW", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		public System.Nullable<double> OpportunityValueNew
		{
			get
			{
				return this._opportunityValueNew;
			}
			set
			{
				if ((this._opportunityValueNew != value))
				{
					this.SendPropertyChanging();
					this._opportunityValueNew = value;
					this.SendPropertyChanged("OpportunityValueNew");
				}
			}
		}
		
		/// <summary>
		/// Example: the field holds 100.0 and 100.0 is assigned, so 100.0 != 100.0 is false and no
		/// event fires. Assigning null over it fires both events and stores NULL.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_opportunityValueOld", Name="OPPORTUNITY_VALUE_OLD", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		public System.Nullable<double> OpportunityValueOld
		{
			get
			{
				return this._opportunityValueOld;
			}
			set
			{
				if ((this._opportunityValueOld != value))
				{
					this.SendPropertyChanging();
					this._opportunityValueOld = value;
					this.SendPropertyChanged("OpportunityValueOld");
				}
			}
		}
		
		/// <summary>
		/// Owner pair is text, so any identifier format the caller uses is stored unchanged.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerNew", Name="OWNER_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OwnerNew
		{
			get
			{
				return this._ownerNew;
			}
			set
			{
				if ((this._ownerNew != value))
				{
					this.SendPropertyChanging();
					this._ownerNew = value;
					this.SendPropertyChanged("OwnerNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerOld", Name="OWNER_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string OwnerOld
		{
			get
			{
				return this._ownerOld;
			}
			set
			{
				if ((this._ownerOld != value))
				{
					this.SendPropertyChanging();
					this._ownerOld = value;
					this.SendPropertyChanged("OwnerOld");
				}
			}
		}
		
		/// <summary>
		/// The Quick* columns are ordinary text pairs. The mapping applies no format check to
		/// emails or phone numbers, so any string is stored.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountEmailNew", Name="QUICK_ACCOUNT_EMAIL_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountEmailNew
		{
			get
			{
				return this._quickAccountEmailNew;
			}
			set
			{
				if ((this._quickAccountEmailNew != value))
				{
					this.SendPropertyChanging();
					this._quickAccountEmailNew = value;
					this.SendPropertyChanged("QuickAccountEmailNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountEmailOld", Name="QUICK_ACCOUNT_EMAIL_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountEmailOld
		{
			get
			{
				return this._quickAccountEmailOld;
			}
			set
			{
				if ((this._quickAccountEmailOld != value))
				{
					this.SendPropertyChanging();
					this._quickAccountEmailOld = value;
					this.SendPropertyChanged("QuickAccountEmailOld");
				}
			}
		}
		
		/// <summary>
		/// The account name pair is separate from CustomerAccount; each has its own columns and is
		/// set independently.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountNameNew", Name="QUICK_ACCOUNT_NAME_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountNameNew
		{
			get
			{
				return this._quickAccountNameNew;
			}
			set
			{
				if ((this._quickAccountNameNew != value))
				{
					this.SendPropertyChanging();
					this._quickAccountNameNew = value;
					this.SendPropertyChanged("QuickAccountNameNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountNameOld", Name="QUICK_ACCOUNT_NAME_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountNameOld
		{
			get
			{
				return this._quickAccountNameOld;
			}
			set
			{
				if ((this._quickAccountNameOld != value))
				{
					this.SendPropertyChanging();
					this._quickAccountNameOld = value;
					this.SendPropertyChanged("QuickAccountNameOld");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountPhoneNew", Name="QUICK_ACCOUNT_PHONE_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountPhoneNew
		{
			get
			{
				return this._quickAccountPhoneNew;
			}
			set
			{
				if ((this._quickAccountPhoneNew != value))
				{
					this.SendPropertyChanging();
					this._quickAccountPhoneNew = value;
					this.SendPropertyChanged("QuickAccountPhoneNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickAccountPhoneOld", Name="QUICK_ACCOUNT_PHONE_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountPhoneOld
		{
			get
			{
				return this._quickAccountPhoneOld;
			}
			set
			{
				if ((this._quickAccountPhoneOld != value))
				{
					this.SendPropertyChanging();
					this._quickAccountPhoneOld = value;
					this.SendPropertyChanged("QuickAccountPhoneOld");
				}
			}
		}
		
		/// <summary>
		/// Contact name pair follows the same rules: null allowed, ordinal string comparison, no
		/// read-back after submit.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickContactNameNew", Name="QUICK_CONTACT_NAME_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickContactNameNew
		{
			get
			{
				return this._quickContactNameNew;
			}
			set
			{
				if ((this._quickContactNameNew != value))
				{
					this.SendPropertyChanging();
					this._quickContactNameNew = value;
					this.SendPropertyChanged("QuickContactNameNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickContactNameOld", Name="QUICK_CONTACT_NAME_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickContactNameOld
		{
			get
			{
				return this._quickContactNameOld;
			}
			set
			{
				if ((this._quickContactNameOld != value))
				{
					this.SendPropertyChanging();
					this._quickContactNameOld = value;
					this.SendPropertyChanged("QuickContactNameOld");
				}
			}
		}
		
		/// <summary>
		/// QuickEmail and QuickAccountEmail map to different columns, so setting one leaves the
		/// other untouched.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickEmailNew", Name="QUICK_EMAIL_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickEmailNew
		{
			get
			{
				return this._quickEmailNew;
			}
			set
			{
				if ((this._quickEmailNew != value))
				{
					this.SendPropertyChanging();
					this._quickEmailNew = value;
					this.SendPropertyChanged("QuickEmailNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickEmailOld", Name="QUICK_EMAIL_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickEmailOld
		{
			get
			{
				return this._quickEmailOld;
			}
			set
			{
				if ((this._quickEmailOld != value))
				{
					this.SendPropertyChanging();
					this._quickEmailOld = value;
					this.SendPropertyChanged("QuickEmailOld");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickPhoneNew", Name="QUICK_PHONE_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickPhoneNew
		{
			get
			{
				return this._quickPhoneNew;
			}
			set
			{
				if ((this._quickPhoneNew != value))
				{
					this.SendPropertyChanging();
					this._quickPhoneNew = value;
					this.SendPropertyChanged("QuickPhoneNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_quickPhoneOld", Name="QUICK_PHONE_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickPhoneOld
		{
			get
			{
				return this._quickPhoneOld;
			}
			set
			{
				if ((this._quickPhoneOld != value))
				{
					this.SendPropertyChanging();
					this._quickPhoneOld = value;
					this.SendPropertyChanged("QuickPhoneOld");
				}
			}
		}
		
		/// <summary>
		/// INTEGER column mapped to int?, so stored values must fit in a 32-bit int when read back.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rankingNew", Name="RANKING_NEW", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> RankingNew
		{
			get
			{
				return this._rankingNew;
			}
			set
			{
				// Example: the field holds null and 3 is assigned, so null != 3 is true, events
				// fire and the field becomes 3. Assigning 3 again gives 3 != 3, which is false, so
				// nothing happens.
				if ((this._rankingNew != value))
				{
					this.SendPropertyChanging();
					this._rankingNew = value;
					this.SendPropertyChanged("RankingNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rankingOld", Name="RANKING_OLD", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> RankingOld
		{
			get
			{
				return this._rankingOld;
			}
			set
			{
				if ((this._rankingOld != value))
				{
					this.SendPropertyChanging();
					this._rankingOld = value;
					this.SendPropertyChanged("RankingOld");
				}
			}
		}
		
		/// <summary>
		/// Text pair, kept alongside the Stage and Status pairs below.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reasonOfCloseNew", Name="REASON_OF_CLOSE_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ReasonOfCloseNew
		{
			get
			{
				return this._reasonOfCloseNew;
			}
			set
			{
				if ((this._reasonOfCloseNew != value))
				{
					this.SendPropertyChanging();
					this._reasonOfCloseNew = value;
					this.SendPropertyChanged("ReasonOfCloseNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reasonOfCloseOld", Name="REASON_OF_CLOSE_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ReasonOfCloseOld
		{
			get
			{
				return this._reasonOfCloseOld;
			}
			set
			{
				if ((this._reasonOfCloseOld != value))
				{
					this.SendPropertyChanging();
					this._reasonOfCloseOld = value;
					this.SendPropertyChanged("ReasonOfCloseOld");
				}
			}
		}
		
		/// <summary>
		/// Sales unit pair, stored as text with no lookup against another table in this mapping.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitNew", Name="SALES_UNIT_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string SalesUnitNew
		{
			get
			{
				return this._salesUnitNew;
			}
			set
			{
				if ((this._salesUnitNew != value))
				{
					this.SendPropertyChanging();
					this._salesUnitNew = value;
					this.SendPropertyChanged("SalesUnitNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_salesUnitOld", Name="SALES_UNIT_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string SalesUnitOld
		{
			get
			{
				return this._salesUnitOld;
			}
			set
			{
				if ((this._salesUnitOld != value))
				{
					this.SendPropertyChanging();
					this._salesUnitOld = value;
					this.SendPropertyChanged("SalesUnitOld");
				}
			}
		}
		
		/// <summary>
		/// Stage is mapped as TEXT while Status below is an INTEGER. The two pairs are independent
		/// columns, and setting one never changes the other.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageNew", Name="STAGE_NEW", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string StageNew
		{
			get
			{
				return this._stageNew;
			}
			set
			{
				if ((this._stageNew != value))
				{
					this.SendPropertyChanging();
					this._stageNew = value;
					this.SendPropertyChanged("StageNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_stageOld", Name="STAGE_OLD", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string StageOld
		{
			get
			{
				return this._stageOld;
			}
			set
			{
				if ((this._stageOld != value))
				{
					this.SendPropertyChanging();
					this._stageOld = value;
					this.SendPropertyChanged("StageOld");
				}
			}
		}
		
		/// <summary>
		/// Nullable int pair: a null on either side writes NULL, while 0 is stored as an ordinary
		/// value.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_statusNew", Name="STATUS_NEW", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> StatusNew
		{
			get
			{
				return this._statusNew;
			}
			set
			{
				if ((this._statusNew != value))
				{
					this.SendPropertyChanging();
					this._statusNew = value;
					this.SendPropertyChanged("StatusNew");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_statusOld", Name="STATUS_OLD", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> StatusOld
		{
			get
			{
				return this._statusOld;
			}
			set
			{
				if ((this._statusOld != value))
				{
					this.SendPropertyChanging();
					this._statusOld = value;
					this.SendPropertyChanged("StatusOld");
				}
			}
		}
		
		/// <summary>
		/// WhoChanged has no Old/New twin and, unlike Created and Modified, may be null because
		/// CanBeNull is left at its default.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_whoChanged", Name="WHO_CHANGED", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string WhoChanged
		{
			get
			{
				return this._whoChanged;
			}
			set
			{
				if ((this._whoChanged != value))
				{
					this.SendPropertyChanging();
					this._whoChanged = value;
					this.SendPropertyChanged("WhoChanged");
				}
			}
		}
		
		/// <summary>
		/// Protected virtual, so a subclass can intercept or suppress the notice. The delegate is
		/// copied to a local first, so if the last handler unsubscribes on another thread between
		/// the null test and the call, the call still uses a non-null delegate.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				// Passes the shared empty-name args, so an override that needs to know which
				// property is changing cannot get it from here.
				handler(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called by every setter after the store, with that property's name. Like the changing
		/// side, it copies the delegate before testing it.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				// A new args object is built per call, unlike the changing side, because it must
				// carry the specific property name. With no subscribers, nothing is allocated.
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
