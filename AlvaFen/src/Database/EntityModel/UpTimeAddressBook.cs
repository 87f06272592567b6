/*
 * Maps one row of the main.UPTIME_ADDRESSBOOK table onto a mutable object for System.Data.Linq.
 * Each Column attribute ties a property to a database column and, through Storage, to the private
 * field behind it. Every property setter follows the same path. It compares the incoming value
 * with the field and, only when they differ, raises PropertyChanging, stores the value, then
 * raises PropertyChanged with the property's name. A DataContext's change tracker can use the
 * first event to note the old state before it is overwritten, and bindings can use the second.
 */
namespace AlvaFen.Database.EntityModel {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;

	/// <summary>
	/// The name, schema prefix included, is what the mapping uses for this entity's rows, so a
	/// renamed table needs this string changed to match.
	/// </summary>
	[Table(Name="main.UPTIME_ADDRESSBOOK")]
	public class UpTimeAddressBook : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One instance is shared by every entity and every property, so the Changing event always
		/// carries an empty name. Handlers learn which object is about to change but not which
		/// property. Reusing it spares an allocation per setter call, unlike SendPropertyChanged,
		/// which builds new arguments each time.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs("");
		
		/// <summary>
		/// Value-type fields such as this one start at 0, or DateTime.MinValue for the date fields,
		/// on a new instance. Their columns are mapped as non-null, so that default is what a new
		/// row carries if nothing is assigned.
		/// </summary>
		private int _accountClass;
		
		/// <summary>
		/// Reference-type fields start as null. For columns mapped without CanBeNull=false, a null
		/// here stands for a database null.
		/// </summary>
		private string _accountID;
		
		private string _accountTypeID;
		
		private string _address;
		
		private string _city;
		
		private string _comments;
		
		private string _company;
		
		private string _country;
		
		private System.DateTime _created;
		
		private string _email1;
		
		private string _email2;
		
		private string _email3;
		
		private string _email4;
		
		private string _email5;
		
		private string _firstName;
		
		/// <summary>
		/// Nullable int fields let the INTEGER columns GENDER, OWNER_ID and TYPE carry database
		/// nulls, which a plain int field could not hold.
		/// </summary>
		private System.Nullable<int> _gender;
		
		private string _goOgleEntityID;
		
		private string _homepage;
		
		private string _id;
		
		private string _inDustRiEsID;
		
		private int _isDeleted;
		
		private string _middleName;
		
		private System.DateTime _modified;
		
		private string _organization;
		
		private System.Nullable<int> _ownerID;
		
		private string _phone1;
		
		private string _phone2;
		
		private string _phone3;
		
		private string _phone4;
		
		private string _phone5;
		
		/// <summary>
		/// Keeps whatever array reference the caller assigned, because the setter stores the
		/// reference itself rather than a copy of the bytes.
		/// </summary>
		private byte[] _picture;
		
		private string _position;
		
		private int _publishState;
		
		private string _quickAccountEmail;
		
		private string _quickAccountPhone;
		
		private string _salesUnitID;
		
		private string _salutation;
		
		private string _stateProvince;
		
		private string _surname;
		
		private string _title;
		
		private System.Nullable<int> _type;
		
		private string _zipCode;

		/// <summary>
		/// Leaves every field at its default. ID and AccountTypeID are both mapped as non-null, yet
		/// a new instance holds null in each until a caller sets them.
		/// </summary>
		public UpTimeAddressBook() {
		}

		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over these accessors. Because Storage names
		/// the field, LINQ to SQL fills the field directly when loading rows, so materializing an
		/// entity runs no setter and raises no events. AutoSync.Never, given on every column here,
		/// means no value is read back after an insert or update.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_accountClass", Name="ACCOUNT_CLASS", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		public int AccountClass {
			get {
				return this._accountClass;
			}
			set {
				// The guard makes redundant assignments silent. With the field at 3, setting 3
				// raises neither event and marks nothing changed, while setting 4 runs the three
				// steps below.
				if ((_accountClass != value)
							) {
					// Changing must fire while the old value is still in the field. A tracker that
					// copies original state at this point would otherwise record the new value and
					// see no difference.
					this.SendPropertyChanging();
					this._accountClass = value;
					// The name passed here is a literal that must match the property name exactly.
					// A mismatch would leave listeners for this property without updates.
					this.SendPropertyChanged("AccountClass");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_accountID", Name="ACCOUNT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string AccountID {
			get {
				return this._accountID;
			}
			set {
				// String != compares contents, not references. Replacing a value with a different
				// string instance holding the same characters raises nothing, while null against
				// any non-null string counts as a change.
				if ((_accountID != value)
							) {
					this.SendPropertyChanging();
					this._accountID = value;
					this.SendPropertyChanged("AccountID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_accountTypeID", Name="ACCOUNT_TYPE_ID", DbType="TEXT", AutoSync=AutoSync.Never, CanBeNull=false)]
		public string AccountTypeID {
			get {
				return this._accountTypeID;
			}
			set {
				if ((_accountTypeID != value)
							) {
					this.SendPropertyChanging();
					this._accountTypeID = value;
					this.SendPropertyChanged("AccountTypeID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_address", Name="ADDRESS", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Address {
			get {
				return this._address;
			}
			set {
				if ((_address != value)
							) {
					this.SendPropertyChanging();
					this._address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_city", Name="CITY", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string City {
			get {
				return this._city;
			}
			set {
				if ((_city != value)
							) {
					this.SendPropertyChanging();
					this._city = value;
					this.SendPropertyChanged("City");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_comments", Name="COMMENTS", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Comments {
			get {
				return this._comments;
			}
			set {
				if ((_comments != value)
							) {
					this.SendPropertyChanging();
					this._comments = value;
					this.SendPropertyChanged("Comments");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_company", Name="COMPANY", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Company {
			get {
				return this._company;
			}
			set {
				if ((_company != value)
							) {
					this.SendPropertyChanging();
					this._company = value;
					this.SendPropertyChanged("Company");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_country", Name="COUNTRY", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Country {
			get {
				return this._country;
			}
			set {
				if ((_country != value)
							) {
					this.SendPropertyChanging();
					this._country = value;
					this.SendPropertyChanged("Country");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_created", Name="CREATED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		public System.DateTime Created {
			get {
				return this._created;
			}
			set {
				// DateTime comparison looks only at ticks and ignores Kind. Moving from a Local
				// value to a Utc value with the same ticks raises no events and leaves the stored
				// Kind as it was.
				if ((_created != value)
							) {
					this.SendPropertyChanging();
					this._created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_email1", Name="EMAIL1", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email1 {
			get {
				return this._email1;
			}
			set {
				if ((_email1 != value)
							) {
					this.SendPropertyChanging();
					this._email1 = value;
					this.SendPropertyChanged("Email1");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_email2", Name="EMAIL2", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email2 {
			get {
				return this._email2;
			}
			set {
				if ((_email2 != value)
							) {
					this.SendPropertyChanging();
					this._email2 = value;
					this.SendPropertyChanged("Email2");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_email3", Name="EMAIL3", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email3 {
			get {
				return this._email3;
			}
			set {
				if ((_email3 != value)
							) {
					this.SendPropertyChanging();
					this._email3 = value;
					this.SendPropertyChanged("Email3");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_email4", Name="EMAIL4", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email4 {
			get {
				return this._email4;
			}
			set {
				if ((_email4 != value)
							) {
					this.SendPropertyChanging();
					this._email4 = value;
					this.SendPropertyChanged("Email4");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_email5", Name="EMAIL5", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Email5 {
			get {
				return this._email5;
			}
			set {
				if ((_email5 != value)
							) {
					this.SendPropertyChanging();
					this._email5 = value;
					this.SendPropertyChanged("Email5");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_firstName", Name="FIRST_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string FirstName {
			get {
				return this._firstName;
			}
			set {
				if ((_firstName != value)
							) {
					this.SendPropertyChanging();
					this._firstName = value;
					this.SendPropertyChanged("FirstName");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_gender", Name="GENDER", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> Gender {
			get {
				return this._gender;
			}
			set {
				// Lifted comparison on Nullable<int> treats null against null as equal and raises
				// nothing. Null against 0 counts as different, so clearing Gender from 0 to null
				// does raise both events.
				if ((_gender != value)
							) {
					this.SendPropertyChanging();
					this._gender = value;
					this.SendPropertyChanged("Gender");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_goOgleEntityID", Name="GOOGLE_ENTITY_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string GoOgleEntityID {
			get {
				return this._goOgleEntityID;
			}
			set {
				if ((_goOgleEntityID != value)
							) {
					this.SendPropertyChanging();
					this._goOgleEntityID = value;
					this.SendPropertyChanged("GoOgleEntityID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_homepage", Name="HOME_PAGE", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Homepage {
			get {
				return this._homepage;
			}
			set {
				if ((_homepage != value)
							) {
					this.SendPropertyChanging();
					this._homepage = value;
					this.SendPropertyChanged("Homepage");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_id", Name="ID", DbType="TEXT", IsPrimaryKey=true, AutoSync=AutoSync.Never, CanBeNull=false)]
		public string ID {
			get {
				return this._id;
			}
			set {
				if ((_id != value)
							) {
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_inDustRiEsID", Name="INDUSTRIES_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string InDustRiEsID {
			get {
				return this._inDustRiEsID;
			}
			set {
				if ((_inDustRiEsID != value)
							) {
					this.SendPropertyChanging();
					this._inDustRiEsID = value;
					this.SendPropertyChanged("InDustRiEsID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_isDeleted", Name="IS_DELETED", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		public int IsDeleted {
			get {
				return this._isDeleted;
			}
			set {
				if ((_isDeleted != value)
							) {
					this.SendPropertyChanging();
					this._isDeleted = value;
					this.SendPropertyChanged("IsDeleted");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_middleName", Name="MIDDLE_NAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string MiddleName {
			get {
				return this._middleName;
			}
			set {
				if ((_middleName != value)
							) {
					this.SendPropertyChanging();
					this._middleName = value;
					this.SendPropertyChanged("MiddleName");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_modified", Name="MODIFIED", DbType="DATETIME", AutoSync=AutoSync.Never, CanBeNull=false)]
		public System.DateTime Modified {
			get {
				return this._modified;
			}
			set {
				if ((_modified != value)
							) {
					this.SendPropertyChanging();
					this._modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_organization", Name="ORGANIZATION", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Organization {
			get {
				return this._organization;
			}
			set {
				if ((_organization != value)
							) {
					this.SendPropertyChanging();
					this._organization = value;
					this.SendPropertyChanged("Organization");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_ownerID", Name="OWNER_ID", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> OwnerID {
			get {
				return this._ownerID;
			}
			set {
				if ((_ownerID != value)
							) {
					this.SendPropertyChanging();
					this._ownerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_phone1", Name="PHONE1", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Phone1 {
			get {
				return this._phone1;
			}
			set {
				if ((_phone1 != value)
							) {
					this.SendPropertyChanging();
					this._phone1 = value;
					this.SendPropertyChanged("Phone1");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_phone2", Name="PHONE2", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Phone2 {
			get {
				return this._phone2;
			}
			set {
				if ((_phone2 != value)
							) {
					this.SendPropertyChanging();
					this._phone2 = value;
					this.SendPropertyChanged("Phone2");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_phone3", Name="PHONE3", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Phone3 {
			get {
				return this._phone3;
			}
			set {
				if ((_phone3 != value)
							) {
					this.SendPropertyChanging();
					this._phone3 = value;
					this.SendPropertyChanged("Phone3");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_phone4", Name="PHONE4", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Phone4 {
			get {
				return this._phone4;
			}
			set {
				if ((_phone4 != value)
							) {
					this.SendPropertyChanging();
					this._phone4 = value;
					this.SendPropertyChanged("Phone4");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_phone5", Name="PHONE5", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Phone5 {
			get {
				return this._phone5;
			}
			set {
				if ((_phone5 != value)
							) {
					this.SendPropertyChanging();
					this._phone5 = value;
					this.SendPropertyChanged("Phone5");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_picture", Name="PICTURE", DbType="BLOB", AutoSync=AutoSync.Never)]
		public byte[] Picture {
			get {
				return this._picture;
			}
			set {
				// Arrays compare by reference. Assigning a new array with identical bytes raises
				// both events, while editing bytes inside the array already held raises nothing,
				// so a fresh array has to be assigned for the edit to be signalled.
				if ((_picture != value)
							) {
					this.SendPropertyChanging();
					this._picture = value;
					this.SendPropertyChanged("Picture");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_position", Name="POSITION", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Position {
			get {
				return this._position;
			}
			set {
				if ((_position != value)
							) {
					this.SendPropertyChanging();
					this._position = value;
					this.SendPropertyChanged("Position");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_publishState", Name="PUBLISH_STATE", DbType="INTEGER", AutoSync=AutoSync.Never, CanBeNull=false)]
		public int PublishState {
			get {
				return this._publishState;
			}
			set {
				if ((_publishState != value)
							) {
					this.SendPropertyChanging();
					this._publishState = value;
					this.SendPropertyChanged("PublishState");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_quickAccountEmail", Name="QUICK_ACCOUNT_EMAIL", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountEmail {
			get {
				return this._quickAccountEmail;
			}
			set {
				if ((_quickAccountEmail != value)
							) {
					this.SendPropertyChanging();
					this._quickAccountEmail = value;
					this.SendPropertyChanged("QuickAccountEmail");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_quickAccountPhone", Name="QUICK_ACCOUNT_PHONE", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string QuickAccountPhone {
			get {
				return this._quickAccountPhone;
			}
			set {
				if ((_quickAccountPhone != value)
							) {
					this.SendPropertyChanging();
					this._quickAccountPhone = value;
					this.SendPropertyChanged("QuickAccountPhone");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_salesUnitID", Name="SALES_UNIT_ID", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string SalesUnitID {
			get {
				return this._salesUnitID;
			}
			set {
				if ((_salesUnitID != value)
							) {
					this.SendPropertyChanging();
					this._salesUnitID = value;
					this.SendPropertyChanged("SalesUnitID");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_salutation", Name="SALUTATION", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Salutation {
			get {
				return this._salutation;
			}
			set {
				if ((_salutation != value)
							) {
					this.SendPropertyChanging();
					this._salutation = value;
					this.SendPropertyChanged("Salutation");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_stateProvince", Name="STATE_PROVINCE", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string StateProvince {
			get {
				return this._stateProvince;
			}
			set {
				if ((_stateProvince != value)
							) {
					this.SendPropertyChanging();
					this._stateProvince = value;
					this.SendPropertyChanged("StateProvince");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_surname", Name="SURNAME", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Surname {
			get {
				return this._surname;
			}
			set {
				if ((_surname != value)
							) {
					this.SendPropertyChanging();
					this._surname = value;
					this.SendPropertyChanged("Surname");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_title", Name="TITLE", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string Title {
			get {
				return this._title;
			}
			set {
				if ((_title != value)
							) {
					this.SendPropertyChanging();
					this._title = value;
					this.SendPropertyChanged("Title");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_type", Name="TYPE", DbType="INTEGER", AutoSync=AutoSync.Never)]
		public System.Nullable<int> Type {
			get {
				return this._type;
			}
			set {
				if ((_type != value)
							) {
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[Column(Storage="_zipCode", Name="ZIP_CODE", DbType="TEXT", AutoSync=AutoSync.Never)]
		public string ZipCode {
			get {
				return this._zipCode;
			}
			set {
				if ((_zipCode != value)
							) {
					this.SendPropertyChanging();
					this._zipCode = value;
					this.SendPropertyChanged("ZipCode");
				}
			}
		}

		/// <summary>
		/// Implementing INotifyPropertyChanging lets a DataContext learn of pending changes through
		/// this event. It can do so instead of comparing every tracked object's values when changes
		/// are submitted.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a field has taken its new value, carrying the name of the property that
		/// changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a subclass can add work. An override that skips the base call silences the
		/// Changing event for every property, because all setters route through here.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			// With no subscriber the call does nothing, so an entity that is not attached to a
			// context or binding pays only this null check per change.
			if ((this.PropertyChanging != null)) {
				// Sends the shared empty-name arguments, so this event cannot be used to filter by
				// property.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Virtual like its partner, so an override without the base call stops every
		/// PropertyChanged notification.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName) {
			if ((this.PropertyChanged != null)) {
				// New arguments are built per call. propertyName always arrives as a non-null
				// literal from a setter in this class, never computed.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
