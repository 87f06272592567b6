// Stand-in for the Outlook items (Microsoft.Office.Interop.Outlook): MailItem, ContactItem,
// TaskItem, AppointmentItem, their item and user properties, attachments, recipients and address
// entries, kept in memory. An item created with Items.Add belongs to its folder once it is saved;
// saving gives it an EntryID and a new LastModificationTime; deleting moves it to Deleted Items.
// Dates are kept in local time; 4501-01-01 stands for "no date", as in Outlook.
// Compiled into the Outlook add-ins only (their project files include it), together with OutlookPlugin's
// own Outlook declarations; the Office stand-in assembly in the folder above leaves it out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public abstract class OutlookItem
    {
        internal static readonly DateTime NoDate = new DateTime(4501, 1, 1, 0, 0, 0, DateTimeKind.Local);

        private Folder folder;
        private bool saved;

        protected OutlookItem(Folder folder, string messageClass)
        {
            this.folder = folder;
            MessageClass = messageClass;
            EntryID = string.Empty;
            Importance = OlImportance.olImportanceNormal;
            CreationTime = DateTime.Now;
            LastModificationTime = CreationTime;
            UserProperties = new UserProperties();
            ItemProperties = new StandInItemProperties(this);
            Attachments = new StandInAttachments();
        }

        /// <summary>
        /// Empty until the item is saved for the first time.
        /// </summary>
        public string EntryID { get; private set; }

        public string MessageClass { get; set; }

        public virtual string Subject { get; set; }

        public string Body { get; set; }

        public OlImportance Importance { get; set; }

        public DateTime CreationTime { get; private set; }

        public DateTime LastModificationTime { get; private set; }

        public object Parent
        {
            get { return folder; }
        }

        public ItemProperties ItemProperties { get; private set; }

        public UserProperties UserProperties { get; private set; }

        public Attachments Attachments { get; private set; }

        public void Save()
        {
            if (!saved)
            {
                EntryID = OutlookIds.New();
                saved = true;
            }
            LastModificationTime = DateTime.Now;
            folder.Items.Attach(this);
        }

        /// <summary>
        /// Moves the item to Deleted Items; an item already there is removed for good.
        /// </summary>
        public void Delete()
        {
            if (!saved)
                return;
            folder.Items.Detach(this);
            if (folder == folder.DeletedItems)
                return;
            folder = folder.DeletedItems;
            folder.Items.Attach(this);
        }

        internal static DateTime ToLocal(DateTime value)
        {
            if (value == NoDate)
                return NoDate;
            return value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : DateTime.SpecifyKind(value, DateTimeKind.Local);
        }
    }

    public class MailItem : OutlookItem
    {
        internal MailItem(Folder folder)
            : base(folder, "IPM.Note")
        {
            Recipients = new Recipients(folder.Store.Session);
            ReceivedTime = NoDate;
        }

        public AddressEntry Sender { get; set; }

        public string SenderName
        {
            get
            {
                var entry = Sender as StandInAddressEntry;
                return entry != null ? entry.Name : Sender != null ? Sender.Address : string.Empty;
            }
        }

        public string SenderEmailAddress
        {
            get { return Sender != null ? Sender.Address : string.Empty; }
        }

        public string SenderEmailType
        {
            get { return Sender != null ? Sender.Type : string.Empty; }
        }

        /// <summary>
        /// A mail created here is a draft until the host marks it as sent or received.
        /// </summary>
        public bool Sent { get; set; }

        /// <summary>
        /// ReceivedTime, like Sent above it, can be set freely here, while both are read-only in
        /// Outlook.
        /// </summary>
        public DateTime ReceivedTime { get; set; }

        public Recipients Recipients { get; private set; }

        /// <summary>
        /// The body as a plain RTF document.
        /// </summary>
        public byte[] RTFBody
        {
            get
            {
                // The RTF is rebuilt from Body on every read, so it carries no formatting. In
                // Outlook, RTFBody returns the item's stored RTF and can also be assigned, which
                // this stub does not allow.
                var rtf = new StringBuilder(@"{\rtf1\ansi\deff0 ");
                foreach (char c in (Body ?? string.Empty).Replace("\r\n", "\n"))
                {
                    if (c == '\\' || c == '{' || c == '}')
                        rtf.Append('\\').Append(c);
                    else if (c == '\n')
                        rtf.Append(@"\par ");
                    else if (c > 127)
                        rtf.Append(@"\u").Append((short)c).Append('?');
                    else
                        rtf.Append(c);
                }
                rtf.Append('}');
                return Encoding.ASCII.GetBytes(rtf.ToString());
            }
        }
    }

    public class ContactItem : OutlookItem
    {
        private const string PictureName = "ContactPicture.jpg";

        internal ContactItem(Folder folder)
            : base(folder, "IPM.Contact")
        {
        }

        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string WebPage { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCountry { get; set; }

        /// <summary>
        /// A contact's subject is its full name.
        /// </summary>
        public override string Subject
        {
            get { return string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(x => !string.IsNullOrEmpty(x))); }
            set { }
        }

        public bool HasPicture
        {
            get { return Pictures.Any(); }
        }

        /// <summary>
        /// The picture is kept as an attachment of the contact, as Outlook does.
        /// </summary>
        public void AddPicture(string Path)
        {
            RemovePicture();
            ((StandInAttachments)Attachments).Add(Path, PictureName);
        }

        public void RemovePicture()
        {
            foreach (Attachment picture in Pictures.ToList())
                ((StandInAttachments)Attachments).Remove(picture);
        }

        private IEnumerable<Attachment> Pictures
        {
            get { return Attachments.Cast<Attachment>().Where(x => x.FileName == PictureName); }
        }
    }

    public class TaskItem : OutlookItem
    {
        private OlTaskStatus status;

        internal TaskItem(Folder folder)
            : base(folder, "IPM.Task")
        {
            StartDate = NoDate;
            DueDate = NoDate;
            DateCompleted = NoDate;
            ReminderTime = NoDate;
            Ownership = OlTaskOwnership.olNewTask;
        }

        private DateTime startDate, dueDate, dateCompleted, reminderTime;

        public DateTime StartDate { get { return startDate; } set { startDate = ToLocal(value); } }
        public DateTime DueDate { get { return dueDate; } set { dueDate = ToLocal(value); } }
        public DateTime DateCompleted { get { return dateCompleted; } set { dateCompleted = ToLocal(value); } }
        public DateTime ReminderTime { get { return reminderTime; } set { reminderTime = ToLocal(value); } }

        public bool ReminderSet { get; set; }

        public OlTaskOwnership Ownership { get; private set; }

        /// <summary>
        /// Status and Complete follow each other: a complete task has status olTaskComplete.
        /// </summary>
        public OlTaskStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public bool Complete
        {
            get { return status == OlTaskStatus.olTaskComplete; }
            set
            {
                if (value)
                    status = OlTaskStatus.olTaskComplete;
                else if (status == OlTaskStatus.olTaskComplete)
                    status = OlTaskStatus.olTaskNotStarted;
            }
        }
    }

    public class AppointmentItem : OutlookItem
    {
        private DateTime start, end;

        internal AppointmentItem(Folder folder)
            : base(folder, "IPM.Appointment")
        {
            // A new appointment starts at the next half hour and lasts half an hour.
            DateTime now = DateTime.Now;
            start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute < 30 ? 30 : 0, 0, DateTimeKind.Local).AddHours(now.Minute < 30 ? 0 : 1);
            end = start.AddMinutes(30);
        }

        public DateTime Start { get { return start; } set { start = ToLocal(value); } }
        public DateTime End { get { return end; } set { end = ToLocal(value); } }

        public DateTime StartUTC
        {
            get { return start.ToUniversalTime(); }
            set { start = DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime(); }
        }

        public DateTime EndUTC
        {
            get { return end.ToUniversalTime(); }
            set { end = DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime(); }
        }

        public string Location { get; set; }

        public bool ReminderSet { get; set; }

        public int ReminderMinutesBeforeStart { get; set; }
    }

    public class UserProperty
    {
        private object value;

        internal UserProperty(string name, OlUserPropertyType type)
        {
            Name = name;
            Type = type;
            Value = null;
        }

        public string Name { get; private set; }

        public OlUserPropertyType Type { get; private set; }

        /// <summary>
        /// A text property holds a string; a text property never set reads as empty.
        /// </summary>
        public dynamic Value
        {
            get { return value; }
            set { this.value = Type == OlUserPropertyType.olText ? (value == null ? string.Empty : Convert.ToString(value)) : value; }
        }
    }

    public class UserProperties : IEnumerable
    {
        private readonly List<UserProperty> properties = new List<UserProperty>();

        /// <summary>
        /// By name (null when the item has no such property) or by position counted from 1.
        /// </summary>
        public UserProperty this[object Index]
        {
            get
            {
                if (Index is string)
                    return properties.FirstOrDefault(x => string.Equals(x.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                return properties[Convert.ToInt32(Index) - 1];
            }
        }

        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            // AddToFolderFields and DisplayFormat are ignored in this stub. In Outlook, the first
            // also adds the property to the folder's fields and the second sets how the property
            // is displayed.
            UserProperty property = this[Name];
            if (property != null)
                throw new COMException("A property with this name already exists.", unchecked((int)0x80040106));
            property = new UserProperty(Name, Type);
            properties.Add(property);
            return property;
        }

        public IEnumerator GetEnumerator()
        {
            return properties.ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// One property of an item: a user property, or one of the item's own properties by name.
    /// </summary>
    public class ItemProperty
    {
        private readonly object item;
        private readonly PropertyInfo builtIn;
        private readonly UserProperty user;

        internal ItemProperty(object item, PropertyInfo builtIn)
        {
            this.item = item;
            this.builtIn = builtIn;
        }

        internal ItemProperty(UserProperty user)
        {
            this.user = user;
        }

        public dynamic Value
        {
            get { return user != null ? user.Value : builtIn.GetValue(item, null); }
            set
            {
                if (user != null)
                {
                    user.Value = value;
                    return;
                }
                if (!builtIn.CanWrite)
                    throw new COMException("The property " + builtIn.Name + " cannot be set.", unchecked((int)0x80020003));
                builtIn.SetValue(item, value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(builtIn.PropertyType) ?? builtIn.PropertyType), null);
            }
        }
    }

    public class StandInItemProperties : ItemProperties
    {
        private readonly OutlookItem item;

        internal StandInItemProperties(OutlookItem item)
        {
            this.item = item;
        }

        /// <summary>
        /// By name: a user property first, then one of the item's own properties, else null.
        /// </summary>
        public ItemProperty this[object Index]
        {
            get
            {
                string name = Convert.ToString(Index);
                UserProperty user = item.UserProperties[name];
                if (user != null)
                    return new ItemProperty(user);
                PropertyInfo builtIn = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                return builtIn != null && builtIn.GetIndexParameters().Length == 0 ? new ItemProperty(item, builtIn) : null;
            }
        }

        public ItemProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat)
        {
            return new ItemProperty(item.UserProperties.Add(Name, Type));
        }

        public IEnumerator GetEnumerator()
        {
            var list = new List<ItemProperty>();
            foreach (PropertyInfo builtIn in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.GetIndexParameters().Length == 0))
                list.Add(new ItemProperty(item, builtIn));
            foreach (UserProperty user in item.UserProperties)
                list.Add(new ItemProperty(user));
            return list.GetEnumerator();
        }
    }

    public class StandInAttachment : Attachment
    {
        private readonly byte[] content;

        internal StandInAttachment(string fileName, byte[] content)
        {
            FileName = fileName;
            this.content = content;
        }

        public string FileName { get; private set; }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, content);
        }
    }

    public class StandInAttachments : Attachments
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public int Count
        {
            get { return attachments.Count; }
        }

        /// <summary>
        /// By position counted from 1, or by file name.
        /// </summary>
        public Attachment this[object Index]
        {
            get
            {
                if (Index is string)
                    return attachments.First(x => x.FileName == (string)Index);
                return attachments[Convert.ToInt32(Index) - 1];
            }
        }

        /// <summary>
        /// Attaches a copy of the file at Source.
        /// </summary>
        public Attachment Add(string Source, string DisplayName = null)
        {
            // Here the second argument becomes the attachment's FileName, and
            // ContactItem.AddPicture relies on that. In Outlook, the second argument of Add is the
            // attachment type and DisplayName comes fourth.
            var attachment = new StandInAttachment(DisplayName ?? System.IO.Path.GetFileName(Source), File.ReadAllBytes(Source));
            attachments.Add(attachment);
            return attachment;
        }

        internal void Remove(Attachment attachment)
        {
            attachments.Remove(attachment);
        }

        public IEnumerator GetEnumerator()
        {
            return attachments.ToList().GetEnumerator();
        }
    }

    public class StandInAddressEntry : AddressEntry
    {
        private readonly NameSpace session;

        internal StandInAddressEntry(NameSpace session, string name, string address)
        {
            this.session = session;
            Name = name;
            Address = address;
            Type = "SMTP";
        }

        public string Name { get; private set; }

        public string Address { get; set; }

        /// <summary>
        /// "SMTP" for an internet address, "EX" for an Exchange user.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The contact of the default contacts folder that has this address, or null.
        /// </summary>
        public ContactItem GetContact()
        {
            return session.DefaultContactsFolder.Items.Snapshot().OfType<ContactItem>()
                .FirstOrDefault(x => new[] { x.Email1Address, x.Email2Address, x.Email3Address }.Any(a => string.Equals(a, Address, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Only an Exchange entry has an Exchange user.
        /// </summary>
        public ExchangeUser GetExchangeUser()
        {
            // In this stub, PrimarySmtpAddress is just the entry's own Address. In Outlook, an
            // Exchange entry's Address is an Exchange distinguished name, and the SMTP address is
            // a separate value.
            return Type == "EX" ? new ExchangeUser(Address) : null;
        }
    }

    public class ExchangeUser
    {
        internal ExchangeUser(string primarySmtpAddress)
        {
            PrimarySmtpAddress = primarySmtpAddress;
        }

        public string PrimarySmtpAddress { get; private set; }
    }

    public class Recipient
    {
        /// <summary>
        /// "Name &lt;address&gt;" gives that name and address; a bare text is both.
        /// </summary>
        internal Recipient(NameSpace session, string recipientName)
        {
            string name = recipientName.Trim();
            string address = name;
            int open = name.LastIndexOf('<');
            int close = name.LastIndexOf('>');
            if (open >= 0 && close > open)
            {
                address = name.Substring(open + 1, close - open - 1).Trim();
                name = name.Substring(0, open).Trim();
                if (name.Length == 0)
                    name = address;
            }
            Name = name;
            Address = address;
            AddressEntry = new StandInAddressEntry(session, name, address);
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        public AddressEntry AddressEntry { get; private set; }
    }

    public class Recipients : IEnumerable
    {
        private readonly NameSpace session;
        private readonly List<Recipient> recipients = new List<Recipient>();

        internal Recipients(NameSpace session)
        {
            this.session = session;
        }

        public Recipient Add(string Name)
        {
            var recipient = new Recipient(session, Name);
            recipients.Add(recipient);
            return recipient;
        }

        public IEnumerator GetEnumerator()
        {
            return recipients.ToList().GetEnumerator();
        }
    }
}
