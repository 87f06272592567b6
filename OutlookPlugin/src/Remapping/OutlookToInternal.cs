/*
 * Converts Outlook interop items (contacts, mail, attachments, tasks and appointments) into the
 * internal AlvaFen entity types. Contacts first pass through a shared generic helper that fills
 * the common address-book fields, and then ToContact or ToAccount adds the fields for its own
 * type. ToContact also checks the contact's company against mapped accounts in the storage, and
 * may write the AccountID user property back to the Outlook item and save it. Emails and
 * attachments become Document records whose bytes pass through AddAMF3ByteArrayPrefixBytes, and
 * attachments are first written to the temp folder. Tasks and appointments map status, priority
 * and dates, and get a Reminder when Outlook has one set.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using OutlookPlugin.Database.OfficeApp;
using OutlookPlugin.Utils;
using AlvaFen;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using AlvaFen.Entities;
using System.IO;
using System.Drawing;
using Attachments = Microsoft.Office.Interop.Outlook.Attachments;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using Environment = System.Environment;
using Task = AlvaFen.Entities.Task;
using Account = AlvaFen.Entities.Account;
using Reminder = AlvaFen.Entities.Reminder;

namespace OutlookPlugin.Remapping
{
    internal class OutlookToInternal
    {
        #region Address Book
        /// <summary>
        /// Chooses the concrete entity by comparing the simple type name of T with Contact and
        /// Account. For any other T nothing is filled and null is returned, so the public callers
        /// cast the result to the type they asked for. Only the street address and body go through
        /// the converter; the other strings are copied as they are, and the creation and
        /// modification times are converted to UTC.
        /// </summary>
        private static AddressBook ToAddressBook<T>(ContactItem _contact) where T: new()
        {
            AddressBook _addressBook = null;
			if (typeof(Contact).Name == typeof(T).Name) _addressBook = new Contact();
			else if (typeof(Account).Name == typeof(T).Name) _addressBook = new Account();
			if (_addressBook != null)
			{
				_addressBook.Address = LocalContent.GetConverter().OutlookStringToInternal(_contact.BusinessAddressStreet);
				_addressBook.BussinessFax = _contact.BusinessFaxNumber;
				_addressBook.City = _contact.BusinessAddressCity;
				_addressBook.Comments = LocalContent.GetConverter().OutlookStringToInternal(_contact.Body);
				_addressBook.Country = _contact.BusinessAddressCountry;
				_addressBook.Email = _contact.Email1Address;
				_addressBook.Email2 = _contact.Email2Address;
				_addressBook.Email3 = _contact.Email3Address;
				_addressBook.ID = _contact.EntryID;
				_addressBook.PhoneBussiness = _contact.BusinessTelephoneNumber;
				_addressBook.PhoneBussiness2 = _contact.Business2TelephoneNumber;
				_addressBook.PhoneHome = _contact.HomeTelephoneNumber;
				_addressBook.PhoneMobile = _contact.MobileTelephoneNumber;
				_addressBook.StateProvince = _contact.BusinessAddressState;
				_addressBook.ZipCode = _contact.BusinessAddressPostalCode;
				_addressBook.Created = _contact.CreationTime.ToUniversalTime();
				_addressBook.Modified = _contact.LastModificationTime.ToUniversalTime();
				_addressBook.ID = _contact.EntryID;                
			}
			return _addressBook;
        }
        
        
        /// <summary>
        /// Fills the shared fields, then the person fields. Before returning, it reconciles the
        /// company name with an account mapping, which can change both Company and AccountID and
        /// can save the Outlook item.
        /// </summary>
        public static Contact ToContact(ContactItem _contact, TorleviaStorage pStorage, string dbID)
        {
            Contact _addressBook = (Contact)ToAddressBook<Contact>(_contact);
            _addressBook.FirstName = _contact.FirstName;
            _addressBook.JobPosition = _contact.JobTitle;
            // An empty or null last name is stored as "?", so Lastname is never empty.
            _addressBook.Lastname =  string.IsNullOrEmpty(_contact.LastName) ? "?" : _contact.LastName; 
            _addressBook.MiddleName = _contact.MiddleName;
            _addressBook.Title = _contact.Title;
            _addressBook.Company = _contact.CompanyName;
            // AccountID comes from the custom user property, or is null when the contact has no
            // such property.
            _addressBook.AccountID = _contact.ItemProperties[OutlookPlugin.Database.OfficeApp.CustomUserPropertyName.AccountID] != null ? _contact.ItemProperties[OutlookPlugin.Database.OfficeApp.CustomUserPropertyName.AccountID].Value : null;
           
            // Picture bytes and name are set only when Outlook reports a picture. The name is
            // built from Guid.Empty, so it is the same for every contact.
            _addressBook.ImageData = _contact.HasPicture ? GetPictureData(_contact.Attachments) : null;
			_addressBook.ImageName = _contact.HasPicture ? Guid.Empty + ".jpg" : null;
            
            if (!string.IsNullOrEmpty(_contact.CompanyName))
            {
                // The lookup uses both the company name and the AccountID currently stored on the
                // contact.
                UpTimeAddressBook FindedAcount = pStorage.FindMappedAccount(_contact.CompanyName,_addressBook.AccountID); // overeni mapovani
                if (FindedAcount != null)
                {

                    // When a mapping is found, Company is cleared and AccountID points at the
                    // mapped account. The Outlook item is written and saved only when its property
                    // is missing or holds a different ID, so an unchanged contact is not saved
                    // again.
                    _addressBook.Company = null; // nastavime company name na null, kvuli synchronizaci
                    _addressBook.AccountID = FindedAcount.ID; // nastavime mapovani
                    if(_contact.ItemProperties[OutlookPlugin.Database.OfficeApp.CustomUserPropertyName.AccountID] == null
                        || _contact.ItemProperties[OutlookPlugin.Database.OfficeApp.CustomUserPropertyName.AccountID].Value != FindedAcount.ID)
                    {
                        OutlookStorage.SetItemProperty(CustomUserPropertyName.AccountID, FindedAcount.ID, _contact.ItemProperties,OlUserPropertyType.olText);
                        _contact.Save();
                    }
                }
                else
                {
                    // No matching company, so the stored account link on the contact is cleared,
                    // and the contact saved only when it had one.
                    OutlookStorage.SetItemProperty(CustomUserPropertyName.AccountID, null, _contact.ItemProperties, OlUserPropertyType.olText);
                    // This check reads AccountID before the next line clears it, so the order of
                    // these two lines matters.
                    if (!string.IsNullOrEmpty(_addressBook.AccountID))
                        _contact.Save();
                    _addressBook.AccountID = null;
                }
            }
            
            return _addressBook;
        }

        /// <summary>
        /// Outlook attachment collections start at index 1, so the loop runs from 1 to Count
        /// inclusive. Each attachment is saved to the same temp path, which overwrites the previous
        /// one, and then read back. The first one that decodes as an image is re-encoded and
        /// returned. If none decodes, or there are no attachments, the result is null.
        /// </summary>
        private static byte[] GetPictureData(Attachments Attachments)
        {
            byte[] bInArram = null;
            for (int i = 1; i <= Attachments.Count; i++)
            {
                string atPath = Path.GetTempPath() + Guid.Empty + ".jpg";
                Attachments[i].SaveAsFile(atPath);
				byte[] fileBytes = AlvaFen.LocalContent.GetFileHelper().ReadFileToBytes(atPath);
				Image oyIMage = AlvaFen.LocalContent.ImageProcessing().ByteArrayToImage(fileBytes);
                if (oyIMage != null)
                {
                    bInArram = AlvaFen.LocalContent.ImageProcessing().ImageToByteArray(oyIMage);
                    break;
                }
            }
            return bInArram;
        }

        /// <summary>
        /// Only the file-name part of the attachment name is used. A name that is empty or made
        /// only of dots and spaces (for example ". .", which trims to nothing) is replaced with a
        /// new GUID. The file is saved to the temp folder and its bytes are read back.
        /// </summary>
        private static byte[] GetFileData(Attachment attachment)
        {
            string fileName = Path.GetFileName(attachment.FileName);
            if (string.IsNullOrEmpty(fileName) || fileName.Trim('.', ' ').Length == 0)
                fileName = Guid.NewGuid().ToString();
            string atPath = Path.Combine(Path.GetTempPath(), fileName);
            attachment.SaveAsFile(atPath);
			return AlvaFen.LocalContent.GetFileHelper().ReadFileToBytes(atPath);
        }

		/// <summary>
		/// Adds the organization and home page to the shared fields. It relies on ToAddressBook
		/// returning an Account for this type argument.
		/// </summary>
		public static Account ToAccount(ContactItem _contact)
		{
			Account _account = (Account)ToAddressBook<Account>(_contact);
			_account.Organization = _contact.CompanyName;
			_account.HomePage = _contact.WebPage;
			return _account;
		}
        #endregion

        /// <summary>
        /// Turns a mail into a text document. The name is the subject, or the localized "EmptyName"
        /// text when the subject is empty, plus ".txt", so the subject "Invoice" gives
        /// "Invoice.txt". The content has localized subject, received-date, sender and recipient
        /// lines, with recipients joined by "; ", then a dashed separator and a blank line, then
        /// the body.
        /// </summary>
        public static Document ToDocument(MailItem _email, string _opid, string _stageID ,int _positionOffset)
        {
            var documentName  = (!string.IsNullOrEmpty(_email.Subject) ? _email.Subject : AlvaFen.LocalContent.GetLanguageHelper().GetText("EmptyName")) + ".txt";
            string text = String.Empty;
            text += AlvaFen.LocalContent.GetLanguageHelper().GetText("subject") + _email.Subject + Environment.NewLine;
			text +=  AlvaFen.LocalContent.GetLanguageHelper().GetText("date") + _email.ReceivedTime + Environment.NewLine;
			text +=  AlvaFen.LocalContent.GetLanguageHelper().GetText("from") + DirectMapping.GetExchangeUserAddress(_email.Sender) + Environment.NewLine;
			text +=  AlvaFen.LocalContent.GetLanguageHelper().GetText("to") + String.Join("; ", _email.Recipients.Cast<Recipient>().Select(x => DirectMapping.GetExchangeUserAddress(x.AddressEntry)).ToArray()) + Environment.NewLine;
            text += "--------------------------------------------------------------------------------" + Environment.NewLine + Environment.NewLine;
            text += _email.Body;
			// Size is the length of the bytes before the prefix is added, not the length of Data.
			byte[] bytes = AlvaFen.LocalContent.GetFileHelper().CreateFileFromString(text, documentName);
            return new Document
				{
					Data = AlvaFen.LocalContent.GetAMF3ByteConvertor().AddAMF3ByteArrayPrefixBytes(bytes),
					FileName = documentName,
					OPID = _opid,
					StageID = _stageID,
					Size = bytes.Length,
					PositionOffset = _positionOffset
				};
        }

        /// <summary>
        /// The document's StageID is null here whatever _stageID is passed, and IsTemplate is 0.
        /// FileName keeps the attachment's own name, not the temp-file name GetFileData may have
        /// chosen.
        /// </summary>
        public static Document ToDocument(Attachment _attachment, string _opid, string _stageID, int _positionOffset)
        {
            byte[] bytes = GetFileData(_attachment);
            return new Document
				{
					Data = AlvaFen.LocalContent.GetAMF3ByteConvertor().AddAMF3ByteArrayPrefixBytes(bytes),
					FileName = _attachment.FileName,
					OPID = _opid,
					StageID = null,
					Size = bytes.Length,
					PositionOffset = _positionOffset,
					IsTemplate = 0
				};
        }

		/// <summary>
		/// CompletedAt and CompletedBy are set only for a completed task. Status maps in progress
		/// to 2, complete to 3, waiting to 4, deferred to 5 and any other value to 1. Priority maps
		/// low, normal and high to 1, 2 and 3; any other importance leaves Priority unset.
		/// </summary>
		public static Task ToTask(TaskItem taskItem, string fullName, int ownerID)
		{
			Task _task = new Task();
			if (taskItem.Complete)
			{
				_task.CompletedAt = LocalContent.GetConverter().OutlookDateToInternal(taskItem.DateCompleted);
				_task.CompletedBy = fullName;
			}
			_task.Created = taskItem.CreationTime.ToUniversalTime();
			_task.Modified = taskItem.LastModificationTime.ToUniversalTime();
			_task.OwnerID = ownerID;
			switch (taskItem.Status)
			{
			case OlTaskStatus.olTaskInProgress:
				_task.Status = 2;
				break;
			case OlTaskStatus.olTaskComplete:
				_task.Status = 3;
				break;
			case OlTaskStatus.olTaskWaiting:
				_task.Status = 4;
				break;
			case OlTaskStatus.olTaskDeferred:
				_task.Status = 5;
				break;
			default:
				_task.Status = 1;
				break;
			}
			switch (taskItem.Importance)
			{
			case OlImportance.olImportanceLow:
				_task.Priority = 1;
				break;
			case OlImportance.olImportanceNormal:
				_task.Priority = 2;
				break;
			case OlImportance.olImportanceHigh:
				_task.Priority = 3;
				break;
			}
			_task.Subject = taskItem.Subject;
			_task.Description = LocalContent.GetConverter().OutlookStringToInternal(taskItem.Body);
			_task.EndDate = LocalContent.GetConverter().OutlookDateToInternal(taskItem.DueDate);
			_task.ID = taskItem.EntryID;
			_task.isDeleted = false;

			// Both custom properties follow the same rule: an empty value becomes null, and a
			// missing property leaves the field unset.
			ItemProperty opptyID = taskItem.ItemProperties["AssignedOpptyID"];
			if (opptyID != null)
				_task.OpptyID = string.IsNullOrEmpty(opptyID.Value) ? null : opptyID.Value;
			opptyID = null;

			opptyID = taskItem.ItemProperties["AssignedAddressBookID"];
			if (opptyID != null)
				_task.AddressBookID = string.IsNullOrEmpty(opptyID.Value) ? null : opptyID.Value;

			// The reminder is due at the task's ReminderTime in UTC, starts with status 1 and is
			// linked to the task through its EntryID.
			if (taskItem.ReminderSet)
			{
				_task._Reminder = new Reminder
								  {
									  OwnerID = ownerID,
									  Subject = new ConversionsHelper().OutlookStringToInternal(taskItem.Subject),
									  Status = 1,
									  EndDate = taskItem.ReminderTime.ToUniversalTime(),
									  MessageActivityID = taskItem.EntryID,
									  isDeleted = false,
									  Created = taskItem.CreationTime.ToUniversalTime(),
									  Modified = taskItem.LastModificationTime.ToUniversalTime()
								  };
			}
			return _task;
		}

		/// <summary>
		/// Start and end come from Outlook's UTC properties, so they need no conversion; subject
		/// and body go through a fresh converter.
		/// </summary>
		public static Appointment ToAppointment(AppointmentItem appoitmentItem, int ownerID)
		{
			Appointment _appoitment = new Appointment();
			_appoitment.Created = appoitmentItem.CreationTime.ToUniversalTime();
			_appoitment.Modified = appoitmentItem.LastModificationTime.ToUniversalTime();
			_appoitment.OwnerID = ownerID;
			_appoitment.Description = new ConversionsHelper().OutlookStringToInternal(appoitmentItem.Body);
			_appoitment.Subject = new ConversionsHelper().OutlookStringToInternal(appoitmentItem.Subject);
			_appoitment.EndDate = appoitmentItem.EndUTC;
			_appoitment.isDeleted = false;
			_appoitment.Location = appoitmentItem.Location;
			_appoitment.StartDate = appoitmentItem.StartUTC;
			_appoitment.ID = appoitmentItem.EntryID;

			ItemProperty opptyID = appoitmentItem.ItemProperties["AssignedOpptyID"];
			if (opptyID != null)
				_appoitment.OpptyID = string.IsNullOrEmpty(opptyID.Value) ? null : opptyID.Value;
			opptyID = null;

			opptyID = appoitmentItem.ItemProperties["AssignedAddressBookID"];
			if (opptyID != null)
				_appoitment.AddressBookID = string.IsNullOrEmpty(opptyID.Value) ? null : opptyID.Value;

			if (appoitmentItem.ReminderSet)
			{
				// The reminder is due ReminderMinutesBeforeStart minutes before the UTC start. For
				// a start at 10:00 with 15 minutes, that is 09:45. It is linked to the appointment
				// through its EntryID.
				_appoitment._Reminder = new Reminder
				{
					OwnerID = ownerID,
					Subject = new ConversionsHelper().OutlookStringToInternal(appoitmentItem.Subject),
					Status = 1,
					EndDate = appoitmentItem.StartUTC.AddMinutes(appoitmentItem.ReminderMinutesBeforeStart * -1),
					MessageAppoitmentID = appoitmentItem.EntryID,
					isDeleted = false,
					Created = appoitmentItem.CreationTime.ToUniversalTime(),
					Modified = appoitmentItem.LastModificationTime.ToUniversalTime()
				};
			}
			return _appoitment;
		}
	}
}
