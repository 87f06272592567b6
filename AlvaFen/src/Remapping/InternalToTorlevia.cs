/*
 * Maps local contacts, accounts, documents, tasks and appointments into Torlevia objects, copying
 * fields one by one and renaming them where the two sides differ. Contacts and accounts share a
 * common address-book mapping and then add their own fields. Tasks and appointments return the
 * main object and also hand back an optional reminder through an out parameter, built by one
 * shared reminder method. Documents are split into a metadata object and a file-content object,
 * each with a freshly generated ID and current UTC timestamps.
 */
using System;

namespace AlvaFen.Remapping
{
    using System.Linq;

    using AlvaFen.Database.EntityModel;
    using AlvaFen.Entities;
    using Reminder = AlvaFen.Database.EntityModel.Reminder;


    /// <summary>
    /// Converts local objects to objects used in Torlevia
    /// </summary>
    public class InternalToTorlevia
    {
        /// <summary>
        /// Starts from the shared address-book fields, then adds person-specific ones such as name
        /// parts, title and the owning account ID.
        /// </summary>
        public UpTimeAddressBook ToContact(Contact _contact)
        {
            var UpTC = this.ToAddressBookItemBase(_contact);

            UpTC.FirstName = _contact.FirstName;
            UpTC.Position = _contact.JobPosition;
            UpTC.Surname = _contact.Lastname;
            UpTC.MiddleName = _contact.MiddleName;
            UpTC.Title = _contact.Title;
            UpTC.AccountID = _contact.AccountID;
            UpTC.Company = _contact.Company;

            // An image is sent only when it has at least one byte; it gets the AMF3 byte-array
            // prefix first. A null or empty array leaves Picture null.
            UpTC.Picture = _contact.ImageData != null && _contact.ImageData.Count() > 0 ? LocalContent.GetAMF3ByteConvertor().AddAMF3ByteArrayPrefixBytes(_contact.ImageData) : null;

            return UpTC;
        }

        /// <summary>
        /// Accounts reuse the shared address-book fields and add only organization and homepage.
        /// </summary>
        public UpTimeAddressBook ToAccount(Account _account)
        {
            var UpTC = this.ToAddressBookItemBase(_account);

            UpTC.Organization = _account.Organization;
            UpTC.Homepage = _account.HomePage;

            return UpTC;
        }

        /// <summary>
        /// Phone numbers go to numbered slots: business to 1, business 2 to 2, business fax to 3,
        /// mobile to 4 and home to 5. Keep this order in step with whatever reads the Torlevia
        /// object.
        /// </summary>
        private UpTimeAddressBook ToAddressBookItemBase(AddressBook _addressbook)
        {
            return new UpTimeAddressBook()
                       {
                           Address = _addressbook.Address,
                           Phone3= _addressbook.BussinessFax,
                           City = _addressbook.City,
                           Comments = _addressbook.Comments,
                           Country = _addressbook.Country,
                           Email1 = _addressbook.Email,
                           Email2=_addressbook.Email2,
                           Email3=_addressbook.Email3,
                           Phone1 = _addressbook.PhoneBussiness,
                           Phone2=_addressbook.PhoneBussiness2,
                           Phone5=_addressbook.PhoneHome,
                           Phone4=_addressbook.PhoneMobile,
                           StateProvince=_addressbook.StateProvince,
                           ZipCode=_addressbook.ZipCode,

                           Created = _addressbook.Created,
                           Modified = _addressbook.Modified,
                           ID = _addressbook.ID,
                           IsDeleted = Convert.ToInt32(_addressbook.isDeleted)
                       };
        }

        /// <summary>
        /// FileID comes from the caller rather than being generated here, while this record's own
        /// ID is new. Created and Modified are set to now rather than copied, and FileSize is the
        /// byte count of Data, so Data must not be null.
        /// </summary>
        public UpTimeDocuments ToDocument(Document _document , string _fileID)
        {
            return new UpTimeDocuments
            {
                Created = DateTime.UtcNow,
                FileID = _fileID,
                Filename = LocalContent.GetFileHelper().GetValidFileName(_document.FileName),
                FileSize = _document.Data.Count(),
                ID = LocalContent.GetpGuid().NewGuid(),
                IsDeleted = 0,
                Modified = DateTime.UtcNow,
                OpID = _document.OPID,
                Position = _document.PositionOffset,
                StageID = _document.StageID,
                IsTemplate = _document.IsTemplate,
            };
        }

        public UpTimeFiles ToFile(Document _document)
        {

            return new UpTimeFiles
            {
                Content = _document.Data,
                Created = DateTime.UtcNow,
                Modified = DateTime.UtcNow,
                ID = LocalContent.GetpGuid().NewGuid()
            };
        }

        /// <summary>
        /// The Torlevia ID is supplied by the caller and is also written onto any reminder, linking
        /// the two.
        /// </summary>
        public MessageActivity ToTask(global::AlvaFen.Entities.Task task, string pID, out Reminder reminder)
        {
            var result = new MessageActivity();
            result.CompletedAt = task.CompletedAt;
            result.CompletedBy = task.CompletedBy;
            result.Created = task.Created;
            result.Modified = task.Modified;
            result.OpPtYID = task.OpptyID;
            // OwnerID must hold a value here, since .Value is read from it.
            result.OwnerID = task.OwnerID.Value;
            result.Priority = task.Priority;
            result.Status = task.Status;
            result.Subject = task.Subject;
            result.Description = task.Description;
            result.ID = pID;
            result.IsDeleted = Convert.ToInt32(task.isDeleted);
            result.EndDate = task.EndDate;
            result.AddressBookID=task.AddressBookID;

            // Out parameters must be assigned on every path, so reminder starts as null and stays
            // null when the task has none.
            reminder=null;
            if (task._Reminder != null)
            {
                reminder = ToReminder(task,pID);
            }

            return result;
        }

        public MessageAppointment ToAppointment(Appointment appointment, string pID, out Reminder reminder)
        {
            var result = new MessageAppointment();
            result.Created = appointment.Created;
            result.Modified = appointment.Modified;
            result.OpPtYID = appointment.OpptyID;
            result.OwnerID = appointment.OwnerID;
            result.Description = appointment.Description;
            result.Subject = appointment.Subject;
            result.EndDate = appointment.EndDate;
            result.IsDeleted = Convert.ToInt32(appointment.isDeleted);
            result.Location = appointment.Location;
            result.StartDate = appointment.StartDate;
            result.ID = pID;
            result.AddressBookID=appointment.AddressBookID;

            reminder = null;
            // Same pattern as ToTask: a reminder is produced only when the appointment carries
            // one.
            if (appointment._Reminder != null)
            {
                reminder = ToReminder(appointment,pID);
            }

            return result;
        }

        /// <summary>
        /// Takes dynamic so a task or an appointment can be passed; members are resolved at run
        /// time, so obj must expose _Reminder and OwnerID.
        /// </summary>
        public Reminder ToReminder(dynamic obj,string torleviaID)
        {
            var remind = new Reminder();
            // A reminder with an empty or null ID is treated as new and gets the current time;
            // otherwise its existing Created value is kept.
            remind.Created = string.IsNullOrEmpty(obj._Reminder.ID) ? DateTime.UtcNow : obj._Reminder.Created;
            remind.Modified = DateTime.UtcNow;
            remind.Status = obj._Reminder.Status;
            remind.EndDate = obj._Reminder.EndDate;
            // Exactly one link is filled by type: an appointment sets MessageAppointmentID and a
            // task sets MessageActivityID, while the other stays null.
            remind.MessageAppointmentID = obj is Appointment ? torleviaID : null;
            remind.MessageActivityID = obj is global::AlvaFen.Entities.Task ? torleviaID : null;
            remind.IsDeleted = 0;
            remind.OwnerID = obj.OwnerID;
            remind.ID = obj._Reminder.ID;

            return remind;
        }


    }
}
