/*
 * Converts database rows for address-book entries, message activities and message appointments,
 * with their reminders, into the application's entity objects. ToAccount and ToContact both start
 * from the generic ToAddressBook helper, which fills the shared address-book fields, and then add
 * their own fields. ToContact can also look up the linked account in the storage it is given and
 * take its organization as the company. Task and appointment conversion copy fields directly and
 * attach a reminder entity only when a reminder row is passed. Every date goes through
 * SetKindToUTC, which relabels the value as UTC without shifting it.
 */
using System;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using AlvaFen.Entities;
using AlvaFen.Utils;

namespace AlvaFen.Remapping
{
    public class TorleviaToInternal
    {
        public Account ToAccount(UpTimeAddressBook _addressBookItem)
        {
            // With T set to Account, ToAddressBook builds an Account and fills the shared fields,
            // so the cast holds and only the account-specific fields remain to set here.
            Account _account = (Account)ToAddressBook<Account>(_addressBookItem);
            _account.Organization = _addressBookItem.Organization;
            _account.HomePage = _addressBookItem.Homepage;

            return _account;
        }
        public Contact ToContact(UpTimeAddressBook _addressBookItem, TorleviaStorage pStorage)
        {
            Contact _contact = (Contact)ToAddressBook<Contact>(_addressBookItem);
            _contact.FirstName = _addressBookItem.FirstName;
            _contact.JobPosition = _addressBookItem.Position;
            _contact.Lastname = _addressBookItem.Surname;
            _contact.MiddleName = _addressBookItem.MiddleName;
            _contact.Title = _addressBookItem.Title;
            // RemoveAMF3ByteArrayPrefixBytes strips a leading AMF3 byte-array header (the 0x0C
            // marker plus the encoded length) and returns data without that marker unchanged. A
            // null picture leaves both ImageData and ImageName null.
            _contact.ImageData = _addressBookItem.Picture != null ? LocalContent.GetAMF3ByteConvertor().RemoveAMF3ByteArrayPrefixBytes(_addressBookItem.Picture) : null;
            // The name is built from Guid.Empty rather than a new GUID, so every contact that has
            // a picture gets the same image name.
            _contact.ImageName = _addressBookItem.Picture != null ? Guid.Empty + ".jpg" : null;
            _contact.Company = _addressBookItem.Company;
            _contact.AccountID = _addressBookItem.AccountID;

            // If the contact is linked to an account that the storage can find, that account's
            // Organization replaces the Company copied above. If the ID is null or empty, or the
            // lookup returns null, the row's own Company stays.
            if (!String.IsNullOrEmpty(_addressBookItem.AccountID))
            {
                var _account = pStorage.GetAccount(_addressBookItem.AccountID);
                if (_account != null)
                {
                    _contact.Company = _account.Organization;
                }
            }
            return _contact;
        }
        /// <summary>
        /// Picks the concrete type by comparing short type names, not the types themselves, so any
        /// T named Contact or Account matches. For any other T it returns null and copies nothing.
        /// The new() constraint is not used to build the object.
        /// </summary>
        private AddressBook ToAddressBook<T>(UpTimeAddressBook _addressBookItem) where T : new()
        {
            AddressBook _addressBook = null;

            if (typeof(Contact).Name == typeof(T).Name) { _addressBook = new Contact(); }
            else if (typeof(Account).Name == typeof(T).Name) { _addressBook = new Account(); }

            if (_addressBook != null)
            {
                _addressBook.Address = _addressBookItem.Address;
                // The numbered phone columns map by position: Phone1 and Phone2 are business
                // lines, Phone3 is the business fax, Phone4 is mobile and Phone5 is home.
                _addressBook.BussinessFax = _addressBookItem.Phone3;
                _addressBook.City = _addressBookItem.City;
                _addressBook.Comments = _addressBookItem.Comments;
                _addressBook.Country = _addressBookItem.Country;
                _addressBook.Email = _addressBookItem.Email1;
                _addressBook.Email2 = _addressBookItem.Email2;
                _addressBook.Email3 = _addressBookItem.Email3;
                _addressBook.ID = _addressBookItem.ID;
                _addressBook.PhoneBussiness = _addressBookItem.Phone1;
                _addressBook.PhoneBussiness2 = _addressBookItem.Phone2;
                _addressBook.PhoneHome = _addressBookItem.Phone5;
                _addressBook.PhoneMobile = _addressBookItem.Phone4;
                _addressBook.StateProvince = _addressBookItem.StateProvince;
                _addressBook.ZipCode = _addressBookItem.ZipCode;
                _addressBook.Modified = SetKindToUTC(_addressBookItem.Modified);
                _addressBook.Created = SetKindToUTC(_addressBookItem.Created);
                _addressBook.ID = _addressBookItem.ID;
                // Convert.ToBoolean turns the stored IsDeleted value into the flag; for a numeric
                // column, zero means not deleted and any other value means deleted.
                _addressBook.isDeleted = Convert.ToBoolean(_addressBookItem.IsDeleted);
                _addressBook.AccountID = _addressBookItem.AccountID;                
            }
            return _addressBook;
        }

        public Task ToTask(MessageActivity messageActivity, Database.EntityModel.Reminder reminder)
        {
            Task _task = new Task();

            _task.Created = SetKindToUTC(messageActivity.Created);
            _task.Modified = SetKindToUTC(messageActivity.Modified);
            _task.OpptyID = messageActivity.OpPtYID;
            _task.OwnerID = messageActivity.OwnerID;
            _task.EndDate = SetKindToUTC(messageActivity.EndDate);
            _task.Priority = messageActivity.Priority;
            _task.Status = messageActivity.Status;
            _task.Subject = messageActivity.Subject;
            _task.Description = messageActivity.Description;
            _task.ID = messageActivity.ID;
            _task.isDeleted = Convert.ToBoolean(messageActivity.IsDeleted);
            _task.DelegateClientID = messageActivity.DelegatedClientID;
            _task.AddressBookID = messageActivity.AddressBookID;

            // Completion data is kept only when Status is 3. For any other status, CompletedAt
            // becomes null and CompletedBy becomes an empty string, even if the row holds values.
            _task.CompletedAt = _task.Status == 3 ? SetKindToUTC(messageActivity.CompletedAt) : null;
            _task.CompletedBy = _task.Status == 3 ? messageActivity.CompletedBy : "";


            if (reminder != null)
            {
                // The reminder's Subject comes from the task, not from the reminder row, so the
                // reminder always shows the task's subject.
                _task._Reminder = new Entities.Reminder()
                {
                    OwnerID = reminder.OwnerID,
                    Subject = _task.Subject,
                    Status = reminder.Status,
                    EndDate = SetKindToUTC(reminder.EndDate),
                    MessageActivityID = reminder.MessageActivityID,
                    isDeleted = Convert.ToBoolean(reminder.IsDeleted),
                    Created = SetKindToUTC(reminder.Created),
                    Modified = SetKindToUTC(reminder.Modified),
                    ID = reminder.ID
                };
            }
            return _task;
        }
        public Appointment ToAppointment(MessageAppointment messageAppoitment, Database.EntityModel.Reminder reminder)
        {
            Appointment _appointment = new Appointment();
            _appointment.Created = SetKindToUTC(messageAppoitment.Created);
            _appointment.Modified = SetKindToUTC(messageAppoitment.Modified);
            _appointment.OpptyID = messageAppoitment.OpPtYID;
            _appointment.OwnerID = messageAppoitment.OwnerID;
            _appointment.Description = messageAppoitment.Description;
            _appointment.Subject = messageAppoitment.Subject;
            _appointment.EndDate = SetKindToUTC(messageAppoitment.EndDate);
            _appointment.isDeleted = Convert.ToBoolean(messageAppoitment.IsDeleted);
            _appointment.Location = messageAppoitment.Location;
            _appointment.StartDate = SetKindToUTC(messageAppoitment.StartDate);
            _appointment.ID = messageAppoitment.ID;
            _appointment.DelegateClientID = messageAppoitment.DelegatedClientID;
            _appointment.AddressBookID = messageAppoitment.AddressBookID;

            if (reminder != null)
            {
                // As with tasks, this reminder ID comes from the reminder row.
                _appointment._Reminder = new Entities.Reminder()
                {
                    OwnerID = reminder.OwnerID,
                    Subject = messageAppoitment.Subject,
                    Status = reminder.Status,
                    EndDate = SetKindToUTC(reminder.EndDate),
                    MessageAppoitmentID = reminder.MessageAppointmentID,
                    isDeleted = Convert.ToBoolean(reminder.IsDeleted),
                    Created = SetKindToUTC(reminder.Created),
                    Modified = SetKindToUTC(reminder.Modified),
                    ID = reminder.ID
                };
            }
            return _appointment;
        }

        /// <summary>
        /// DateTime.SpecifyKind changes only the Kind label and keeps the ticks, so a stored 09:00
        /// becomes 09:00 UTC rather than being converted. A null input returns null.
        /// </summary>
        private DateTime? SetKindToUTC(DateTime? datetime)
        {
            if (!datetime.HasValue)
            {
                return null;
            }

            return DateTime.SpecifyKind(datetime.Value, DateTimeKind.Utc);
        }
        /// <summary>
        /// Overload resolution picks this version for non-nullable DateTime fields and the nullable
        /// version for DateTime? fields.
        /// </summary>
        private DateTime SetKindToUTC(DateTime datetime)
        {
            return DateTime.SpecifyKind(datetime, DateTimeKind.Utc);
        }
    }
}
