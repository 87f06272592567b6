/*
 * Holds one flattened TORLEVIACACHE row as a LINQ to SQL entity, with every column except ID
 * nullable and no column synced back after writes. LINQ to SQL fills the private fields directly
 * through each Storage name when it reads rows, so loading raises no events. A setter that gets a
 * different value raises PropertyChanging, stores the value, then raises PropertyChanged with its
 * property name. SQL uses the column names given in each Column attribute, while the copy by
 * property name uses the property names, so renaming either side can break a different path.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Maps to TORLEVIACACHE of the add-in database: flattened rows of opportunities, stages
	/// and address book entries. Property names follow the pipeline entities, so values are
	/// copied over by name (GenericRemapp.SimpleEntityToEntity); the value types are nullable
	/// to take both the nullable and the plain columns of those entities.
	/// </summary>
	[Table(Name="main.TORLEVIACACHE")]
	public class TorleViacAche : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Reused for every PropertyChanging call because it names no property, so a listener
		/// learns only that some column of this row is about to change.
		/// </summary>
		static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		string _address;

		string _addressBookID;

		string _city;

		DateTime? _closingDate;

		string _code;

		string _comments;

		string _country;

		string _currencyID;

		string _customerAccount;

		string _email1;

		string _firstName;

		int? _gender;

		string _homepage;

		/// <summary>
		/// This is the only value field that is not nullable. Every other value field is nullable,
		/// so a copied null stays null instead of turning into 0 or DateTime.MinValue.
		/// </summary>
		int _iD;

		int? _isArchive;

		int? _isDeleted;

		string _keyCustomerContact;

		DateTime? _lostOrFinishedDate;

		string _middleName;

		string _opportunityDescription;

		string _opportunityID;

		string _opportunityName;

		int? _opportunityState;

		double? _opportunityValue;

		double? _opportunityValueForeGIn;

		string _organization;

		int? _ownerID;

		string _phone1;

		string _quickAccountName;

		string _quickEmail;

		string _quickFirstName;

		string _quickLastName;

		string _quickPhone;

		int? _ranking;

		int? _role;

		string _salesUnitID;

		string _salesUnitName;

		string _salutation;

		string _stage;

		string _stageID;

		string _stageName;

		int? _stageOrder;

		double? _stagePerCent;

		string _stateProvince;

		string _surname;

		string _symbol;

		string _title;

		int? _type;

		string _zipCode;

		public TorleViacAche()
		{
		}

		/// <summary>
		/// Here the property and column names differ only in case. SQL uses ADDRESS from the
		/// attribute, while the copy by name matches Address.
		/// </summary>
		[Column(Storage="_address", Name="ADDRESS", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Address
		{
			get
			{
				return _address;
			}
			set
			{
				// String != compares by value, ordinally and case-sensitively. So changing "Main
				// St" to "main st" raises events, an equal copy of the string does not, and null
				// and "" count as different values.
				if ((_address != value))
				{
					SendPropertyChanging();
					_address = value;
					SendPropertyChanged("Address");
				}
			}
		}

		[Column(Storage="_addressBookID", Name="ADDRESSBOOK_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string AddressBookID
		{
			get
			{
				return _addressBookID;
			}
			set
			{
				if ((_addressBookID != value))
				{
					SendPropertyChanging();
					_addressBookID = value;
					SendPropertyChanged("AddressBookID");
				}
			}
		}

		[Column(Storage="_city", Name="CITY", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string City
		{
			get
			{
				return _city;
			}
			set
			{
				if ((_city != value))
				{
					SendPropertyChanging();
					_city = value;
					SendPropertyChanged("City");
				}
			}
		}

		/// <summary>
		/// A nullable DATETIME, so null means no date, which is not the same as DateTime.MinValue.
		/// </summary>
		[Column(Storage="_closingDate", Name="CLOSING_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public DateTime? ClosingDate
		{
			get
			{
				return _closingDate;
			}
			set
			{
				// The lifted DateTime comparison treats null against any date as a change. Two
				// dates compare by ticks and ignore Kind, so a UTC value and a local value with
				// equal ticks raise nothing.
				if ((_closingDate != value))
				{
					SendPropertyChanging();
					_closingDate = value;
					SendPropertyChanged("ClosingDate");
				}
			}
		}

		[Column(Storage="_code", Name="CODE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Code
		{
			get
			{
				return _code;
			}
			set
			{
				if ((_code != value))
				{
					SendPropertyChanging();
					_code = value;
					SendPropertyChanged("Code");
				}
			}
		}

		/// <summary>
		/// The column is TEXT with no size given in DbType, so this mapping sets no length limit.
		/// </summary>
		[Column(Storage="_comments", Name="COMMENTS", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Comments
		{
			get
			{
				return _comments;
			}
			set
			{
				if ((_comments != value))
				{
					SendPropertyChanging();
					_comments = value;
					SendPropertyChanged("Comments");
				}
			}
		}

		[Column(Storage="_country", Name="COUNTRY", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Country
		{
			get
			{
				return _country;
			}
			set
			{
				if ((_country != value))
				{
					SendPropertyChanging();
					_country = value;
					SendPropertyChanged("Country");
				}
			}
		}

		/// <summary>
		/// The currency is held only as an ID string and no rate is stored on the row.
		/// OpportunityValue and OpportunityValueForeGIn are stored as given and neither is derived
		/// from the other here.
		/// </summary>
		[Column(Storage="_currencyID", Name="CURRENCY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string CurrencyID
		{
			get
			{
				return _currencyID;
			}
			set
			{
				if ((_currencyID != value))
				{
					SendPropertyChanging();
					_currencyID = value;
					SendPropertyChanged("CurrencyID");
				}
			}
		}

		[Column(Storage="_customerAccount", Name="CUSTOMER_ACCOUNT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string CustomerAccount
		{
			get
			{
				return _customerAccount;
			}
			set
			{
				if ((_customerAccount != value))
				{
					SendPropertyChanging();
					_customerAccount = value;
					SendPropertyChanged("CustomerAccount");
				}
			}
		}

		[Column(Storage="_email1", Name="EMAIL1", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Email1
		{
			get
			{
				return _email1;
			}
			set
			{
				if ((_email1 != value))
				{
					SendPropertyChanging();
					_email1 = value;
					SendPropertyChanged("Email1");
				}
			}
		}

		[Column(Storage="_firstName", Name="FIRST_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string FirstName
		{
			get
			{
				return _firstName;
			}
			set
			{
				if ((_firstName != value))
				{
					SendPropertyChanging();
					_firstName = value;
					SendPropertyChanged("FirstName");
				}
			}
		}

		/// <summary>
		/// A nullable INTEGER with no range check, so any int is accepted. Null and 0 are different
		/// values, so setting 0 on a row that holds null raises both events.
		/// </summary>
		[Column(Storage="_gender", Name="GENDER", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? Gender
		{
			get
			{
				return _gender;
			}
			set
			{
				if ((_gender != value))
				{
					SendPropertyChanging();
					_gender = value;
					SendPropertyChanged("Gender");
				}
			}
		}

		/// <summary>
		/// The property is Homepage but the column is HOME_PAGE. Renaming the property keeps SQL
		/// working through the Name argument, but it changes which source property the copy by name
		/// matches.
		/// </summary>
		[Column(Storage="_homepage", Name="HOME_PAGE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Homepage
		{
			get
			{
				return _homepage;
			}
			set
			{
				if ((_homepage != value))
				{
					SendPropertyChanging();
					_homepage = value;
					SendPropertyChanged("Homepage");
				}
			}
		}

		/// <summary>
		/// Assigned by the database; the cache queries fill it from ROWID and read it back unused.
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
				// Assigning ID by hand raises the same events as any other column, but after an
				// insert its value comes from the database through AutoSync.OnInsert.
				if ((_iD != value))
				{
					SendPropertyChanging();
					_iD = value;
					SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// An integer flag rather than a bool, so this class treats null, 0 and any other number as
		/// three distinct stored states.
		/// </summary>
		[Column(Storage="_isArchive", Name="IS_ARCHIVE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? IsArchive
		{
			get
			{
				return _isArchive;
			}
			set
			{
				if ((_isArchive != value))
				{
					SendPropertyChanging();
					_isArchive = value;
					SendPropertyChanged("IsArchive");
				}
			}
		}

		/// <summary>
		/// Nullable here, unlike the non-null IS_DELETED of Reminder, so a cache row can have no
		/// deletion flag at all.
		/// </summary>
		[Column(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? IsDeleted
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

		/// <summary>
		/// Maps to KEYCUSTOMER_CONTACT, with no underscore after KEY, so the column name cannot be
		/// derived from the property name by a simple rule.
		/// </summary>
		[Column(Storage="_keyCustomerContact", Name="KEYCUSTOMER_CONTACT", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string KeyCustomerContact
		{
			get
			{
				return _keyCustomerContact;
			}
			set
			{
				if ((_keyCustomerContact != value))
				{
					SendPropertyChanging();
					_keyCustomerContact = value;
					SendPropertyChanged("KeyCustomerContact");
				}
			}
		}

		/// <summary>
		/// A second nullable date beside ClosingDate. Each setter compares only its own field, so
		/// changing one never raises events for the other.
		/// </summary>
		[Column(Storage="_lostOrFinishedDate", Name="LOST_OR_FINISHED_DATE", DbType="DATETIME", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public DateTime? LostOrFinishedDate
		{
			get
			{
				return _lostOrFinishedDate;
			}
			set
			{
				if ((_lostOrFinishedDate != value))
				{
					SendPropertyChanging();
					_lostOrFinishedDate = value;
					SendPropertyChanged("LostOrFinishedDate");
				}
			}
		}

		[Column(Storage="_middleName", Name="MIDDLE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string MiddleName
		{
			get
			{
				return _middleName;
			}
			set
			{
				if ((_middleName != value))
				{
					SendPropertyChanging();
					_middleName = value;
					SendPropertyChanged("MiddleName");
				}
			}
		}

		[Column(Storage="_opportunityDescription", Name="OPPORTUNITY_DESCRIPTION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OpportunityDescription
		{
			get
			{
				return _opportunityDescription;
			}
			set
			{
				if ((_opportunityDescription != value))
				{
					SendPropertyChanging();
					_opportunityDescription = value;
					SendPropertyChanged("OpportunityDescription");
				}
			}
		}

		/// <summary>
		/// A plain text column rather than the key, which is ID, so this mapping does not make
		/// OpportunityID unique across rows.
		/// </summary>
		[Column(Storage="_opportunityID", Name="OPPORTUNITY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OpportunityID
		{
			get
			{
				return _opportunityID;
			}
			set
			{
				if ((_opportunityID != value))
				{
					SendPropertyChanging();
					_opportunityID = value;
					SendPropertyChanged("OpportunityID");
				}
			}
		}

		[Column(Storage="_opportunityName", Name="OPPORTUNITY_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string OpportunityName
		{
			get
			{
				return _opportunityName;
			}
			set
			{
				if ((_opportunityName != value))
				{
					SendPropertyChanging();
					_opportunityName = value;
					SendPropertyChanged("OpportunityName");
				}
			}
		}

		/// <summary>
		/// Values of OpportunityState: 0 current, 1 archived, 2 won (last stage).
		/// </summary>
		[Column(Storage="_opportunityState", Name="OPPORTUNITY_STATE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? OpportunityState
		{
			get
			{
				return _opportunityState;
			}
			set
			{
				// A stored 2 cast to OpportunityState gives Won and a stored 1 gives Arcwon. The
				// setter takes any int, so a value such as 3 is stored even though the enum has no
				// member for it.
				if ((_opportunityState != value))
				{
					SendPropertyChanging();
					_opportunityState = value;
					SendPropertyChanged("OpportunityState");
				}
			}
		}

		/// <summary>
		/// In the lifted double comparison NaN never equals itself, so assigning NaN raises both
		/// events every time, even when NaN is already stored.
		/// </summary>
		[Column(Storage="_opportunityValue", Name="OPPORTUNITY_VALUE", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public double? OpportunityValue
		{
			get
			{
				return _opportunityValue;
			}
			set
			{
				if ((_opportunityValue != value))
				{
					SendPropertyChanging();
					_opportunityValue = value;
					SendPropertyChanged("OpportunityValue");
				}
			}
		}

		/// <summary>
		/// The property name keeps the column's spelling FOREGIN, so the copy by name matches only
		/// a source property spelled the same way.
		/// </summary>
		[Column(Storage="_opportunityValueForeGIn", Name="OPPORTUNITY_VALUE_FOREGIN", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public double? OpportunityValueForeGIn
		{
			get
			{
				return _opportunityValueForeGIn;
			}
			set
			{
				if ((_opportunityValueForeGIn != value))
				{
					SendPropertyChanging();
					_opportunityValueForeGIn = value;
					SendPropertyChanged("OpportunityValueForeGIn");
				}
			}
		}

		[Column(Storage="_organization", Name="ORGANIZATION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Organization
		{
			get
			{
				return _organization;
			}
			set
			{
				if ((_organization != value))
				{
					SendPropertyChanging();
					_organization = value;
					SendPropertyChanged("Organization");
				}
			}
		}

		/// <summary>
		/// Nullable, so a row with no owner reads null rather than 0.
		/// </summary>
		[Column(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? OwnerID
		{
			get
			{
				return _ownerID;
			}
			set
			{
				if ((_ownerID != value))
				{
					SendPropertyChanging();
					_ownerID = value;
					SendPropertyChanged("OwnerID");
				}
			}
		}

		[Column(Storage="_phone1", Name="PHONE1", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Phone1
		{
			get
			{
				return _phone1;
			}
			set
			{
				if ((_phone1 != value))
				{
					SendPropertyChanging();
					_phone1 = value;
					SendPropertyChanged("Phone1");
				}
			}
		}

		/// <summary>
		/// The Quick columns are separate TEXT columns from Organization, Email1, Phone1, FirstName
		/// and Surname, and nothing in this class keeps them in step.
		/// </summary>
		[Column(Storage="_quickAccountName", Name="QUICK_ACCOUNT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string QuickAccountName
		{
			get
			{
				return _quickAccountName;
			}
			set
			{
				if ((_quickAccountName != value))
				{
					SendPropertyChanging();
					_quickAccountName = value;
					SendPropertyChanged("QuickAccountName");
				}
			}
		}

		[Column(Storage="_quickEmail", Name="QUICK_EMAIL", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string QuickEmail
		{
			get
			{
				return _quickEmail;
			}
			set
			{
				if ((_quickEmail != value))
				{
					SendPropertyChanging();
					_quickEmail = value;
					SendPropertyChanged("QuickEmail");
				}
			}
		}

		[Column(Storage="_quickFirstName", Name="QUICK_FIRST_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string QuickFirstName
		{
			get
			{
				return _quickFirstName;
			}
			set
			{
				if ((_quickFirstName != value))
				{
					SendPropertyChanging();
					_quickFirstName = value;
					SendPropertyChanged("QuickFirstName");
				}
			}
		}

		[Column(Storage="_quickLastName", Name="QUICK_LAST_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string QuickLastName
		{
			get
			{
				return _quickLastName;
			}
			set
			{
				if ((_quickLastName != value))
				{
					SendPropertyChanging();
					_quickLastName = value;
					SendPropertyChanged("QuickLastName");
				}
			}
		}

		[Column(Storage="_quickPhone", Name="QUICK_PHONE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string QuickPhone
		{
			get
			{
				return _quickPhone;
			}
			set
			{
				if ((_quickPhone != value))
				{
					SendPropertyChanging();
					_quickPhone = value;
					SendPropertyChanged("QuickPhone");
				}
			}
		}

		/// <summary>
		/// Has no range check, so any int or null is stored.
		/// </summary>
		[Column(Storage="_ranking", Name="RANKING", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? Ranking
		{
			get
			{
				return _ranking;
			}
			set
			{
				if ((_ranking != value))
				{
					SendPropertyChanging();
					_ranking = value;
					SendPropertyChanged("Ranking");
				}
			}
		}

		/// <summary>
		/// Nullable INTEGER, so assigning the same number twice raises events only the first time.
		/// </summary>
		[Column(Storage="_role", Name="ROLE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? Role
		{
			get
			{
				return _role;
			}
			set
			{
				if ((_role != value))
				{
					SendPropertyChanging();
					_role = value;
					SendPropertyChanged("Role");
				}
			}
		}

		/// <summary>
		/// The sales unit's name is stored on every row beside its ID, and this class never
		/// refreshes the name from the ID.
		/// </summary>
		[Column(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string SalesUnitID
		{
			get
			{
				return _salesUnitID;
			}
			set
			{
				if ((_salesUnitID != value))
				{
					SendPropertyChanging();
					_salesUnitID = value;
					SendPropertyChanged("SalesUnitID");
				}
			}
		}

		[Column(Storage="_salesUnitName", Name="SALES_UNIT_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string SalesUnitName
		{
			get
			{
				return _salesUnitName;
			}
			set
			{
				if ((_salesUnitName != value))
				{
					SendPropertyChanging();
					_salesUnitName = value;
					SendPropertyChanged("SalesUnitName");
				}
			}
		}

		[Column(Storage="_salutation", Name="SALUTATION", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Salutation
		{
			get
			{
				return _salutation;
			}
			set
			{
				if ((_salutation != value))
				{
					SendPropertyChanging();
					_salutation = value;
					SendPropertyChanged("Salutation");
				}
			}
		}

		/// <summary>
		/// Stage, StageID and StageName are three independent text columns, so setting one raises
		/// events only for that property.
		/// </summary>
		[Column(Storage="_stage", Name="STAGE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Stage
		{
			get
			{
				return _stage;
			}
			set
			{
				if ((_stage != value))
				{
					SendPropertyChanging();
					_stage = value;
					SendPropertyChanged("Stage");
				}
			}
		}

		[Column(Storage="_stageID", Name="STAGE_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string StageID
		{
			get
			{
				return _stageID;
			}
			set
			{
				if ((_stageID != value))
				{
					SendPropertyChanging();
					_stageID = value;
					SendPropertyChanged("StageID");
				}
			}
		}

		[Column(Storage="_stageName", Name="STAGE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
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

		/// <summary>
		/// Null and 0 are distinct here, so a row with no order reads null and setting 0 on it
		/// raises both events.
		/// </summary>
		[Column(Storage="_stageOrder", Name="STAGE_ORDER", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? StageOrder
		{
			get
			{
				return _stageOrder;
			}
			set
			{
				if ((_stageOrder != value))
				{
					SendPropertyChanging();
					_stageOrder = value;
					SendPropertyChanged("StageOrder");
				}
			}
		}

		/// <summary>
		/// A DOUBLE with no range check, so the setter stores 50, 0.5 and 150 alike and the scale
		/// is whatever the source supplied.
		/// </summary>
		[Column(Storage="_stagePerCent", Name="STAGE_PERCENT", DbType="DOUBLE", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public double? StagePerCent
		{
			get
			{
				return _stagePerCent;
			}
			set
			{
				if ((_stagePerCent != value))
				{
					SendPropertyChanging();
					_stagePerCent = value;
					SendPropertyChanged("StagePerCent");
				}
			}
		}

		[Column(Storage="_stateProvince", Name="STATE_PROVINCE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string StateProvince
		{
			get
			{
				return _stateProvince;
			}
			set
			{
				if ((_stateProvince != value))
				{
					SendPropertyChanging();
					_stateProvince = value;
					SendPropertyChanged("StateProvince");
				}
			}
		}

		[Column(Storage="_surname", Name="SURNAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Surname
		{
			get
			{
				return _surname;
			}
			set
			{
				if ((_surname != value))
				{
					SendPropertyChanging();
					_surname = value;
					SendPropertyChanged("Surname");
				}
			}
		}

		[Column(Storage="_symbol", Name="SYMBOL", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Symbol
		{
			get
			{
				return _symbol;
			}
			set
			{
				if ((_symbol != value))
				{
					SendPropertyChanging();
					_symbol = value;
					SendPropertyChanged("Symbol");
				}
			}
		}

		/// <summary>
		/// Stored as text, like Salutation, and compared ordinally, so a change in case alone
		/// counts as a change.
		/// </summary>
		[Column(Storage="_title", Name="TITLE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				if ((_title != value))
				{
					SendPropertyChanging();
					_title = value;
					SendPropertyChanged("Title");
				}
			}
		}

		/// <summary>
		/// A nullable INTEGER like Role and Gender, so the setter stores any value and treats null
		/// and 0 as different.
		/// </summary>
		[Column(Storage="_type", Name="TYPE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public int? Type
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

		/// <summary>
		/// Stored as TEXT, so leading zeros survive, as in "01234". The setter compares strings, so
		/// "1234" and "01234" count as different values.
		/// </summary>
		[Column(Storage="_zipCode", Name="ZIP_CODE", DbType="TEXT", AutoSync=AutoSync.Never)]
		[DebuggerNonUserCode()]
		public string ZipCode
		{
			get
			{
				return _zipCode;
			}
			set
			{
				if ((_zipCode != value))
				{
					SendPropertyChanging();
					_zipCode = value;
					SendPropertyChanged("ZipCode");
				}
			}
		}

		/// <summary>
		/// The LINQ to SQL change tracker subscribes here for instances it tracks, so raising this
		/// before each write lets it keep the row's original values for the update.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual, so a subclass can override it, but an override that does not raise the event
		/// hides changes from any tracker that relies on it.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Builds a new argument on each call that carries the property name, so listeners can tell
		/// which of the many columns changed.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			// With no handler attached nothing is raised, so setting properties on an untracked
			// instance only stores the values.
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
