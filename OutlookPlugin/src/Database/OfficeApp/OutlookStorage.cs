/*
 * Reads and writes Outlook contacts, appointments, tasks and accounts in a dedicated PST store,
 * and falls back to the session's default store when that PST is absent and cannot be created. On
 * the read path each Get…ByEntryID method builds three lambdas: a mapping-type filter, an item
 * filter and a remap to an internal entity. It passes them to getEntityBy_Wrapper, which marks
 * matching mappings deleted, scans the folder, clears the mark on every mapping whose item is
 * still present, and returns entities for new or changed items. On the write path each Save…Item
 * method opens an item by entry ID or adds a new one, copies the fields, saves it and returns its
 * EntryID. Store lookups, folders and items are COM objects released with Marshal.ReleaseComObject
 * once used.
 */
using AlvaFen.Database.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace OutlookPlugin.Database.OfficeApp
{
  /// <summary>
  /// Holds no store handle between calls: each instance method resolves the store again through
  /// GetStore or GetStoreID.
  /// </summary>
  public class OutlookStorage : AlvaFen.Database.OfficeApp.OfficeStorage
  {
    /// <summary>
    /// Starts with a backslash, so it is appended directly to the LocalApplicationData path to give
    /// the PST's full file path; GetTorleviaStore compares a store's FilePath against that exact
    /// string.
    /// </summary>
    public const string StorePath = "\\Microsoft\\Outlook\\TorleviaStore.pst";
    public const int TaskStatusCompleted = 3;

    /// <summary>
    /// The read filters compare message classes with plain equality, so items saved with one of the
    /// Torlevia subclasses never pass as the base class.
    /// </summary>
    public static readonly string AppoitmentMessageClass = "IPM.Appointment";
    public static readonly string AppoitmentTorleviaMessageClass = "IPM.Appointment.Torlevia";
    public static readonly string TaskMessageClass = "IPM.Task";
    public static readonly string TaskTorleviaMessageClass = "IPM.Task.Torlevia";
    public static readonly string ContactMessageClass = "IPM.Contact";

    public List<AlvaFen.Entities.Contact> GetContactsByEntryID(string entryID, DateTime fromDateTime, string currentDbID, AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage, ref List<Mappings> mappingsList)
    {
      // Contacts share their mappings with both SysUser and AddressBook entity types, so both take
      // part in the deleted-marking and in the entry-ID matching.
      Func<Mappings, bool> entityTypeCondit = (Mappings m) =>
        m.EntityType == (int)AlvaFen.Database.EntityModel._PEntityTypes.SysUser ||
        m.EntityType == (int)AlvaFen.Database.EntityModel._PEntityTypes.AddressBook;

      // Items whose matched mapping is of the AddressBook type are left out of the result, even
      // when they changed.
      Func<Mappings, bool> amIAccount = (Mappings m) => m.EntityType == (int)AlvaFen.Database.EntityModel._PEntityTypes.AddressBook;

      // A contact passes only if its class is exactly IPM.Contact and at least one of first,
      // middle or last name is non-empty.
      Func<dynamic, bool> entityPassTroughCondit = (dynamic item) => Convert.ToString(item.MessageClass) != ContactMessageClass ? false : !string.IsNullOrEmpty(item.FirstName) || !string.IsNullOrEmpty(item.LastName) || !string.IsNullOrEmpty(item.MiddleName);
      // mParams is built in getEntityBy_Wrapper in the order {currentUserFullName, currentOwnerID,
      // currentDbID, torleviaStorage}, so index 3 is the storage and index 2 the database ID.
      Func<dynamic, List<dynamic>, AlvaFen.Entities.Contact> entityRemap = (dynamic item, List<dynamic> mParams) => OutlookPlugin.Remapping.OutlookToInternal.ToContact(item, mParams[3], mParams[2]);
      
      return getEntityBy_Wrapper(entryID, fromDateTime, entityTypeCondit, entityPassTroughCondit, entityRemap, ref mappingsList, amIAccount: amIAccount, currentDbID: currentDbID, torleviaStorage: torleviaStorage);
    }

    public List<AlvaFen.Entities.Appointment> GetAppoitmentsByEntryID(string entryID, DateTime fromDateTime, int currentOwnerID, ref List<Mappings> mappingsList)
    {
      Func<Mappings, bool> entityTypeCondit = (Mappings m) => m.EntityType == (int)AlvaFen.Database.EntityModel._PEntityTypes.Appointment;
      Func<dynamic, bool> entityPassTroughCondit = (dynamic item) => Convert.ToString(item.MessageClass) == AppoitmentMessageClass;
      
      // A failed conversion is traced and yields null, and that null is still added to the
      // returned list, so callers may see null entries.
      Func<dynamic, List<dynamic>, AlvaFen.Entities.Appointment> entityRemap = (dynamic item, List<dynamic> mParams) =>
      {
        try
        {
          return OutlookPlugin.Remapping.OutlookToInternal.ToAppointment(item, mParams[1]);
        }
        catch (Exception ex)
        {
          System.Diagnostics.Trace.TraceError(ex.ToString());
          return null;
        }
      };

      return getEntityBy_Wrapper(entryID, fromDateTime, entityTypeCondit, entityPassTroughCondit, entityRemap, ref mappingsList, currentOwnerID: currentOwnerID);
    }

    /// <summary>
    /// Mutates mappingsList as well as returning entities. Every mapping of the filtered type whose
    /// Outlook item is found gets Deleted set to null. Every mapping whose item is not found keeps
    /// a Deleted value, which is either its earlier one or fromDateTime in UTC.
    /// </summary>
    private List<OUT> getEntityBy_Wrapper<OUT>(string entryID, 
                                               DateTime fromDateTime,
                                               Func<Mappings, bool> entityTypeCondit,
                                               Func<dynamic, bool> entityPassTroughCondit,
                                               Func<dynamic, List<dynamic>, OUT> entityRemap,
                                               ref List<Mappings> mappingsList,
                                               int currentOwnerID = -1,
                                               string currentUserFullName = null,
                                               Func<Mappings, bool> amIAccount = null,
                                               string currentDbID=null,
                                               AlvaFen.Database.Torlevia.TorleviaStorage torleviaStorage = null)
    {
      List<OUT> entitiesList = new List<OUT>();

      Folder folder = GetFolder(entryID);
      // The items are copied into an array first, so the later loops index a fixed snapshot rather
      // than the live COM collection.
      var items = folder != null ? folder.Items.OfType<dynamic>().ToArray() : new dynamic[0];

      // Marks every mapping of this type as deleted unless it already carries a deletion time. The
      // item scan below clears the mark for items that still exist. If the folder cannot be
      // opened, no item clears it and every mapping of this type stays marked.
      for (int i = 0; i < mappingsList.Count; i++)
      {
        if (entityTypeCondit(mappingsList[i]))
        {
          if (!mappingsList[i].Deleted.HasValue)
            mappingsList[i].Deleted = fromDateTime.ToUniversalTime();
        }
      }

      // Guid.Empty as a string is what CreateNewFolder returns on failure, so such an ID is
      // treated like a missing folder.
      if ((entryID != Guid.Empty.ToString()) && (folder != null))
      {
        for (int i = 0; i < items.Count(); i++)
        {
          dynamic item = items[i];

          string tempEntryID = item.EntryID;
          // LastModificationTime is compared below with fromDateTime, so an item edited at or
          // after fromDateTime counts as changed.
          var mDate = item.LastModificationTime.ToUniversalTime();

          bool needToBeRemoved = false;
          bool dontDeleteMapping = false;
          bool currentUserIsAccount = false;

          // An item can match several mappings; all of them are revived, and one AddressBook match
          // is enough to exclude the item.
          for (int m = 0; m < mappingsList.Count; m++)
          {
            if (entityTypeCondit(mappingsList[m]) && String.CompareOrdinal(mappingsList[m].OutlookEntityID, tempEntryID) == 0)
            {
              // Relies on the first loop having filled Deleted for every mapping of this type. A
              // mapping that carried a deletion time earlier than fromDateTime means the item
              // reappeared, so it is returned again.
              if (mappingsList[m].Deleted.Value.ToUniversalTime() < fromDateTime)
                needToBeRemoved = true;

              dontDeleteMapping = true;
              mappingsList[m].Deleted = null;

              if (!currentUserIsAccount && (amIAccount != null))
                currentUserIsAccount = amIAccount(mappingsList[m]);
            }
          }

          // Includes an item when it reappeared, was modified at or after fromDateTime, or matched
          // no mapping at all. Example: a new contact with a first name and no mapping has
          // dontDeleteMapping false and is returned. The item must also pass the type filter and
          // must not be matched to an AddressBook mapping.
          if ((needToBeRemoved || mDate >= fromDateTime || !dontDeleteMapping) &&
              entityPassTroughCondit(item) &&
              !currentUserIsAccount)
          {
            entitiesList.Add(entityRemap(item, new List<dynamic>() { currentUserFullName, currentOwnerID, currentDbID, torleviaStorage }));
          }

          // Each item is released right after use, including those the filter skipped; the remap
          // must therefore finish reading the item before this point.
          System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
        }
      }

      items = null;

      if (folder != null)
        System.Runtime.InteropServices.Marshal.ReleaseComObject(folder);
      folder = null;
      return entitiesList;
    }

    public List<AlvaFen.Entities.Task> GetTasksByEntryID(string entryID, DateTime fromDateTime, int currentOwnerID, string currentUserFullName, ref List<Mappings> mappingsList)
    {
      Func<Mappings, bool> entityTypeCondit = (Mappings m) => m.EntityType == (int)AlvaFen.Database.EntityModel._PEntityTypes.Task;
      // Only tasks with Ownership 0 or 2 and the plain IPM.Task class pass, so items saved with
      // the Torlevia task class are never read back as changes.
      Func<dynamic, bool> entityPassTroughCondit = (dynamic item) => ((int)item.Ownership == 2 || (int)item.Ownership == 0) && Convert.ToString(item.MessageClass) == TaskMessageClass;
      // ToTask gets the user's full name (index 0) and owner ID (index 1) from the shared
      // parameter list.
      Func<dynamic, List<dynamic>, AlvaFen.Entities.Task >entityRemap = (dynamic item, List<dynamic> mParams) => OutlookPlugin.Remapping.OutlookToInternal.ToTask(item, mParams[0], mParams[1]);

      return getEntityBy_Wrapper(entryID, fromDateTime, entityTypeCondit, entityPassTroughCondit, entityRemap, ref mappingsList, currentOwnerID, currentUserFullName);
    }

    /// <summary>
    /// Returns null instead of throwing when the ID cannot be resolved, after logging a warning;
    /// getEntityBy_Wrapper then treats the folder as empty.
    /// </summary>
    public Folder GetFolder(string entryID)
    {
      Folder folder = null;

      try
      {
        folder = GetFolderFromID(entryID);
      }
      catch (Exception ex)
      {
        Globals.logHelper.LogIt(ex, NLog.LogLevel.Warn);
      }

      return folder;
    }

    public string SaveContactItem(AlvaFen.Entities.Contact _contact, MAPIFolder customFolder, string itemID, string originatedDbID)
    {
      ContactItem item = null;

      // A non-empty itemID opens the existing item in the folder's store; an empty or null one
      // adds a new item of the folder's default type.
      if (!string.IsNullOrEmpty(itemID))
      {
        item = customFolder.Items.Session.GetItemFromID(itemID, customFolder.StoreID) as ContactItem;
      }
      else
      {
        item = customFolder.Items.Add(System.Reflection.Missing.Value) as ContactItem;
      }

      item.BusinessAddressStreet = (new Utils.ConversionsHelper()).InternalStringToOutlook(_contact.Address);
      item.BusinessFaxNumber = _contact.BussinessFax;
      item.BusinessAddressCity = _contact.City;
      item.Body = (new Utils.ConversionsHelper()).InternalStringToOutlook(_contact.Comments);
      item.BusinessAddressCountry = _contact.Country;
      item.Email1Address = _contact.Email;
      item.Email2Address = _contact.Email2;
      item.Email3Address = _contact.Email3;

      item.BusinessTelephoneNumber = _contact.PhoneBussiness;
      item.Business2TelephoneNumber = _contact.PhoneBussiness2;
      item.HomeTelephoneNumber = _contact.PhoneHome;
      item.MobileTelephoneNumber = _contact.PhoneMobile;
      item.BusinessAddressState = _contact.StateProvince;
      item.BusinessAddressPostalCode = _contact.ZipCode;
      item.FirstName = _contact.FirstName;
      item.JobTitle = _contact.JobPosition;
      item.LastName = _contact.Lastname;
      item.MiddleName = _contact.MiddleName;
      item.Title = _contact.Title;
      item.CompanyName = _contact.Company;
      // The account link is written through ItemProperties, which SetItemProperty creates as a
      // text property on first use.
      SetItemProperty(CustomUserPropertyName.AccountID, _contact.AccountID, item.ItemProperties, OlUserPropertyType.olText);

      // Any existing picture is removed first, so a contact saved without image data ends up with
      // no picture at all.
      if (item.HasPicture)
      {
        item.RemovePicture();
      }

      if (_contact.ImageData != null)
      {
        if (_contact.ImageData.Length > 0)
        {
          // The image bytes are first written to a file through the image-processing helper,
          // because AddPicture takes a file path.
          item.AddPicture(AlvaFen.LocalContent.ImageProcessing().CreateImageFile(_contact.ImageData, _contact.ImageName));
        }
      }

      item.Save();

      // The EntryID is read after Save, so a newly added item returns its final ID; callers store
      // it for the next lookup by entry ID.
      string entryID = item.EntryID;

      System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
      item = null;

      // Forces a collection after the release so that wrappers still held elsewhere are finalized
      // promptly.
      GC.Collect();

      return entryID;
    }

    public static void SetItemProperty(string name, string value, ItemProperties itemProperties, OlUserPropertyType type)
    {
      // Reuses the property with this name, and adds it with the given type when the lookup yields
      // null, so repeated saves update one property instead of adding more.
      var itemProperty = itemProperties[name] ?? itemProperties.Add(name, type);
      itemProperty.Value = value;
    }

    public static string GetItemProperty(string name, ItemProperties itemProperties)
    {
      // Returns null when the property is absent; a present property's Value is turned into text
      // with ToString.
      var itemProperty = itemProperties[name];
      if (itemProperty != null)
      {
        return itemProperty.Value.ToString();
      }
      return null;
    }

    public static void SetUserProperty(string name, string value, UserProperties userProperties, OlUserPropertyType type)
    {
      // Same get-or-add pattern as SetItemProperty, applied to the UserProperties collection.
      var userProperty = userProperties[name] ?? userProperties.Add(name, type);
      userProperty.Value = value;
    }

    /// <summary>
    /// Links the item itemID to the opportunity and address book entry given; the item is saved
    /// only when a link changes.
    /// </summary>
    public void SetLinkProperties(string itemID, string opptyID, string addressBookID)
    {
      // The item is looked up in the store from GetStoreID, not in a caller-supplied folder.
      dynamic item = Globals.application.Session.GetItemFromID(itemID, GetStoreID());
      UserProperties userProperties = item.UserProperties;
      // A null argument counts as equal to an empty stored value. Example: opptyID null with an
      // OpptyID property holding "" matches. Both properties must exist and match for the save to
      // be skipped.
      if (userProperties[CustomUserPropertyName.OpptyID] != null && userProperties[CustomUserPropertyName.OpptyID].Value == (opptyID ?? string.Empty)
          && userProperties[CustomUserPropertyName.AddressBookID] != null && userProperties[CustomUserPropertyName.AddressBookID].Value == (addressBookID ?? string.Empty))
        return;
      SetUserProperty(CustomUserPropertyName.OpptyID, opptyID, userProperties, OlUserPropertyType.olText);
      SetUserProperty(CustomUserPropertyName.AddressBookID, addressBookID, userProperties, OlUserPropertyType.olText);
      item.Save();
    }

    public string SaveAppointmentItem(AlvaFen.Entities.Appointment _appointment, MAPIFolder customFolder, string itemID, int currentOwnerID, string organizerName, string acceptedAttendes, string rejectedAttendes, string tentativeAttendes, string originatingDbID)
    {
      AppointmentItem item = null;

      if (!string.IsNullOrEmpty(itemID))
      {
        item = customFolder.Items.Session.GetItemFromID(itemID, customFolder.StoreID) as AppointmentItem;
      }
      else
      {
        item = customFolder.Items.Add(System.Reflection.Missing.Value) as AppointmentItem;
      }

      // Text and dates go through the shared converter so that the Outlook values use the same
      // encoding and time handling as the read path.
      item.Subject = LocalContent.GetConverter().InternalStringToOutlook(_appointment.Subject);
      item.Body = LocalContent.GetConverter().InternalStringToOutlook(_appointment.Description);
      item.Start = LocalContent.GetConverter().InternalToOutlookDate(_appointment.StartDate);
      item.End = LocalContent.GetConverter().InternalToOutlookDate(_appointment.EndDate);
      item.Location = _appointment.Location;

      // Items owned by someone else or delegated get the Torlevia message class, which keeps them
      // out of the read-back filter that matches the plain class only.
      if (_appointment.OwnerID != currentOwnerID || _appointment.DelegateClientID != 0)
      {
        item.MessageClass = AppoitmentTorleviaMessageClass;
      }
      else
      {
        item.MessageClass = AppoitmentMessageClass;
      }

      // A reminder is set only when it exists, has a real end date, is not deleted, and its Status
      // is not 2; otherwise any reminder on the item is turned off.
      if ((_appointment._Reminder != null) &&
          (_appointment._Reminder.EndDate > DateTime.MinValue) &&
          (!_appointment._Reminder.isDeleted) &&
          (_appointment._Reminder.Status != 2))
      {
        // The reminder end date is treated as the alert time. Example: a start at 10:00 with a
        // reminder at 09:45 gives 15 minutes. A reminder after the start gives a negative value,
        // which is clamped to 0.
        int mins = (int)(_appointment.StartDate - _appointment._Reminder.EndDate).TotalMinutes;
        item.ReminderMinutesBeforeStart = mins < 0 ? 0 : mins;
        item.ReminderSet = true;
      }
      else
      {
        item.ReminderSet = false;
      }

      // Attendee lists and the organizer are stored as text properties on the item, together with
      // the opportunity and address-book links.
      SetItemProperty("Organizer", organizerName, item.ItemProperties, OlUserPropertyType.olText);
      SetItemProperty("AcceptedAttendes", acceptedAttendes, item.ItemProperties, OlUserPropertyType.olText);
      SetItemProperty("RejectedAttendes", rejectedAttendes, item.ItemProperties, OlUserPropertyType.olText);
      SetItemProperty("TentativeAttendes", tentativeAttendes, item.ItemProperties, OlUserPropertyType.olText);
      SetItemProperty(CustomUserPropertyName.OpptyID, _appointment.OpptyID, item.ItemProperties, OlUserPropertyType.olText);
      SetItemProperty(CustomUserPropertyName.AddressBookID, _appointment.AddressBookID, item.ItemProperties, OlUserPropertyType.olText);
      item.Save();

      string entryID = item.EntryID;

      System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
      item = null;

      GC.Collect();

      return entryID;
    }

    public string SaveTaskItem(AlvaFen.Entities.Task task, MAPIFolder customFolder, string itemID, int currentOwnerID, string currentClientFullName, string originatingDbID)
    {
      Utils.ConversionsHelper ch = new Utils.ConversionsHelper();

      TaskItem item = null;

      if (!string.IsNullOrEmpty(itemID))
      {
        item = customFolder.Items.Session.GetItemFromID(itemID, customFolder.StoreID) as TaskItem;
      }
      else
      {
        item = customFolder.Items.Add(System.Reflection.Missing.Value) as TaskItem;
      }

      item.Subject = ch.InternalStringToOutlook(task.Subject);
      item.Body = ch.InternalStringToOutlook(task.Description);

      // Priority 1, 2 and 3 map to low, normal and high; any other value falls back to normal.
      item.Importance = (task.Priority == 1) ? OlImportance.olImportanceLow : (task.Priority == 2) ? OlImportance.olImportanceNormal : (task.Priority == 3) ? OlImportance.olImportanceHigh : OlImportance.olImportanceNormal;

      // If the existing start date lies after the new due date, the start is replaced with the
      // converter's value for null before DueDate is set.
      if (item.StartDate > task.EndDate)
      {
        item.StartDate = ch.InternalToOutlookDate(null);
      }

      item.DueDate = ch.InternalToOutlookDate(task.EndDate);

      // Complete and DateCompleted are set from the internal status and completion time before
      // Status is assigned by the switch below.
      item.Complete = task.Status == (int)AlvaFen.Utils.Enums.Enums.TaskStatus.Completed;
      item.DateCompleted = ch.InternalToOutlookDate(task.CompletedAt);

      switch (task.Status)
      {
        case (int)AlvaFen.Utils.Enums.Enums.TaskStatus.InProgress:
          item.Status = OlTaskStatus.olTaskInProgress;
          break;
        case (int)AlvaFen.Utils.Enums.Enums.TaskStatus.Completed:
          item.Status = OlTaskStatus.olTaskComplete;
          break;
        case (int)AlvaFen.Utils.Enums.Enums.TaskStatus.Deferred:
          item.Status = OlTaskStatus.olTaskWaiting;
          break;
        case (int)AlvaFen.Utils.Enums.Enums.TaskStatus.Waiting:
          item.Status = OlTaskStatus.olTaskDeferred;
          break;
        default:
          item.Status = OlTaskStatus.olTaskNotStarted;
          break;
      }

      // Same rule as for appointments: tasks owned by someone else or delegated get the Torlevia
      // class, and the task read filter accepts only IPM.Task.
      if (task.OwnerID != currentOwnerID || task.DelegateClientID != 0)
      {
        item.MessageClass = TaskTorleviaMessageClass;
      }
      else
      {
        item.MessageClass = TaskMessageClass;
      }

      // Unlike appointments, task reminders use the reminder's end date as an absolute
      // ReminderTime rather than an offset from the start.
      if ((task._Reminder != null) &&
          (task._Reminder.EndDate > DateTime.MinValue) &&
          (!task._Reminder.isDeleted) &&
          (task._Reminder.Status != 2))
      {
        item.ReminderSet = true;
        item.ReminderTime = ch.InternalToOutlookDate(task._Reminder.EndDate);
      }
      else
      {
        item.ReminderSet = false;
        item.ReminderTime = ch.InternalToOutlookDate(null);
      }

      // Task links go to UserProperties, the same collection SetLinkProperties reads, while
      // appointments write them through ItemProperties.
      SetUserProperty(CustomUserPropertyName.OpptyID, task.OpptyID, item.UserProperties, OlUserPropertyType.olText);
      SetUserProperty(CustomUserPropertyName.AddressBookID, task.AddressBookID, item.UserProperties, OlUserPropertyType.olText);

      item.Save();

      string entryID = item.EntryID;

      System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
      item = null;

      GC.Collect();

      return entryID;
    }

    /// <summary>
    /// Writes the same address, phone and e-mail fields as SaveContactItem, plus the organization
    /// as company name and the home page. It sets no name fields, picture or account property.
    /// </summary>
    public string SaveAccountItem(AlvaFen.Entities.Account _account, MAPIFolder customFolder, string itemID)
    {
      ContactItem item = null;

      if (!string.IsNullOrEmpty(itemID))
      {
        item = customFolder.Items.Session.GetItemFromID(itemID, customFolder.StoreID) as ContactItem;
      }
      else
      {
        item = customFolder.Items.Add(System.Reflection.Missing.Value) as ContactItem;
      }

      item.BusinessAddressStreet = (new Utils.ConversionsHelper()).InternalStringToOutlook(_account.Address);
      item.BusinessFaxNumber = _account.BussinessFax;
      item.BusinessAddressCity = _account.City;
      item.Body = (new Utils.ConversionsHelper()).InternalStringToOutlook(_account.Comments);
      item.BusinessAddressCountry = _account.Country;
      item.Email1Address = _account.Email;
      item.Email2Address = _account.Email2;
      item.Email3Address = _account.Email3;

      item.BusinessTelephoneNumber = _account.PhoneBussiness;
      item.Business2TelephoneNumber = _account.PhoneBussiness2;
      item.HomeTelephoneNumber = _account.PhoneHome;
      item.MobileTelephoneNumber = _account.PhoneMobile;
      item.BusinessAddressState = _account.StateProvince;
      item.BusinessAddressPostalCode = _account.ZipCode;
      item.CompanyName = _account.Organization;
      item.WebPage = _account.HomePage;
      item.Save();

      string entryID = item.EntryID;

      System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
      item = null;

      return entryID;
    }

    public void ClearTrash()
    {
      // The retry budget is shared by both passes below, so at most three waits of 1.5 seconds
      // happen in the whole call; a fourth access-denied error ends the pass.
      int retryCount = 3;
      const int ERROR_ACCESS_DENIED = -2147221223; // 0x80040119

      Folder trashFolder = GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
      // Outlook collections are 1-based, so Count is the last index; removing from the end means
      // the remaining indexes stay valid. Example: with three subfolders it removes 3, then 2,
      // then 1.
      while (trashFolder.Folders.Count != 0)
      {
        try
        {
          int folderNumber = trashFolder.Folders.Count;
          trashFolder.Folders.Remove(folderNumber);
        }
        catch (System.Runtime.InteropServices.COMException exc)
        {
          // Only access-denied errors are retried after a pause; any other COM error or exception
          // stops this pass, and the second pass still runs.
          if (exc.ErrorCode == ERROR_ACCESS_DENIED)
          {
            if (retryCount <= 0)
              break;
            else
            {
              System.Threading.Thread.Sleep(1500);
              retryCount--;
            }
          }
          else
          {
            break;
          }
        }
        catch (Exception ex)
        {
          Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
          break;
        }
      }

      System.Runtime.InteropServices.Marshal.ReleaseComObject(trashFolder.Folders);
      System.Runtime.InteropServices.Marshal.ReleaseComObject(trashFolder);
      // The Deleted Items folder is fetched again after release, so the second pass works on a
      // fresh folder object.
      trashFolder = GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);

      while (trashFolder.Folders.Count != 0)
      {
        try
        {
          int folderNumber = trashFolder.Folders.Count;

          // The second pass empties each remaining subfolder from its last item down before
          // removing the folder itself.
          while (trashFolder.Folders[folderNumber].Items.Count != 0)
          {
            trashFolder.Folders[folderNumber].Items.Remove(trashFolder.Folders[folderNumber].Items.Count);
          }

          trashFolder.Folders.Remove(folderNumber);
        }
        catch (System.Runtime.InteropServices.COMException exc)
        {
          if (exc.ErrorCode == ERROR_ACCESS_DENIED)
          {
            if (retryCount <= 0)
              break;
            else
            {
              System.Threading.Thread.Sleep(1500);
              retryCount--;
            }
          }
          else
          {
            break;
          }
        }
        catch (Exception ex)
        {
          Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
          break;
        }
      }

      System.Runtime.InteropServices.Marshal.ReleaseComObject(trashFolder.Folders);
      System.Runtime.InteropServices.Marshal.ReleaseComObject(trashFolder);
      trashFolder = null;
    }

    public Folder GetDefaultFolder(OlDefaultFolders FolderType)
    {
      // Uses the Torlevia PST when it exists, otherwise the default store. The store wrapper is
      // released here, while the returned folder is left to the caller.
      Store defaultStore = GetStore();
      var result = defaultStore.GetDefaultFolder(FolderType) as Folder;

      System.Runtime.InteropServices.Marshal.ReleaseComObject(defaultStore);

      return result;
    }

    public Folder GetFolderFromID(string EntryIDFolder)
    {
      // Folder IDs are always resolved against the store from GetStoreID, so IDs from another
      // store resolve only if Outlook can find them there.
      return Globals.application.Session.GetFolderFromID(EntryIDFolder, GetStoreID()) as Folder;
    }

    private bool CreateTorleviaStore()
    {
      Store store = null;
      Folder rootFolder = null;
      try
      {
        string localAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        // Built exactly as in GetTorleviaStore, so the store added here is found again by the path
        // comparison.
        string pstPath = localAppDataPath + StorePath;

        // Adds the PST in the default format, and creates the file when it does not yet exist at
        // that path.
        Globals.application.Session.AddStoreEx(pstPath, OlStoreType.olStoreDefault);

        store = GetTorleviaStore();
        rootFolder = store.GetRootFolder() as Folder;
        // The root folder is renamed to the localized store name so that users see it under that
        // name.
        rootFolder.Name = AlvaFen.LocalContent.GetLanguageHelper().GetText("TorleviaStoreName");
      }
      catch (Exception ex)
      {
        Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
        return false;
      }
      finally
      {
        if (rootFolder != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(rootFolder);
        if (store != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(store);
      }

      return true;
    }

    public Store GetStore()
    {
      // The caller owns the returned store and must release it, as GetDefaultFolder and GetStoreID
      // do.
      Store store = GetTorleviaStore();
      if (store != null)
      { 
        return store;
      }
      // use default store if none found
      Store defaultStore = Globals.application.Session.DefaultStore;
      // The PST is created only when the default store is not itself a data-file store; otherwise,
      // or if creation fails, the default store is returned.
      if (!defaultStore.IsDataFileStore && CreateTorleviaStore())
      {
        System.Runtime.InteropServices.Marshal.ReleaseComObject(defaultStore);
        return GetTorleviaStore();
      }

      return defaultStore;
    }

    private Store GetTorleviaStore()
    {
      string localAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
      string pstPath = localAppDataPath + StorePath;
      var stores = Globals.application.Session.Stores;
      try
      {
        foreach (Store store in stores)
        {
          // Plain string equality is used, so the stored FilePath must match the built path
          // character for character, including case.
          if (store.FilePath == pstPath)
          {
            // The matching store is returned unreleased for the caller; every non-matching store
            // is released before the next one is read.
            return store;
          }
          System.Runtime.InteropServices.Marshal.ReleaseComObject(store);
        }
        return null;
      }
      catch
      {
        // Any failure while enumerating counts as not found, which makes GetStore try to create
        // the PST or fall back to the default store.
        return null;
      }
      finally
      {
        System.Runtime.InteropServices.Marshal.ReleaseComObject(stores);
      }
    }

    public string GetStoreID()
    {
      Store store = null;
      try
      {
        store = GetStore();
        // Returns from inside try, so the finally block still releases the store after its ID has
        // been read.
        return store.StoreID;
      }
      catch (Exception ex)
      {
        Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
      }
      finally
      {
        if (store != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(store);
      }
      // Reached only after a logged failure; callers such as GetFolderFromID then pass a null
      // store ID.
      return null;
    }

    public string CreateNewFolder(string folderName, OlDefaultFolders folderType)
    {
      MAPIFolder folder = null;
      Folder newFolder = null;

      try
      {
        folder = GetDefaultFolder(folderType);
        // The new folder is created under the default folder of the same type and takes that
        // type's item type.
        newFolder = folder.Folders.Add(folderName, folderType) as Folder;
        newFolder.Description = folderName;

        return newFolder.EntryID;
      }
      catch (Exception ex)
      {
        LocalContent.GetPopups().ShowMessageCannotCreateFolder();

        Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
        // Returns Guid.Empty as a string on failure, after a popup and a log entry;
        // getEntityBy_Wrapper treats that value as no folder.
        return Guid.Empty.ToString();
      }
      finally
      {
        if (folder != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(folder);
        if (newFolder != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(newFolder);
        folder = null;
        newFolder = null;
      }
    }

    public int FolderCountByName(string folderName, OlDefaultFolders defaultfodersType)
    {
      int result = 0;
      MAPIFolder folder = GetDefaultFolder(defaultfodersType);
      Folders folders = folder.Folders;
      foreach (Folder f in folders)
      {
        // Names are compared after trimming and lower-casing. Example: " Clients" and "clients "
        // count as the same name.
        if (f.Name.Trim().ToLower() == folderName.Trim().ToLower())
        {
          result++;
        }
        System.Runtime.InteropServices.Marshal.ReleaseComObject(f);
      }

      System.Runtime.InteropServices.Marshal.ReleaseComObject(folders);
      folders = null;
      return result;
    }

    /// <summary>
    /// Returns true whether or not the deletion succeeded; failures are only logged.
    /// </summary>
    public bool DeleteItem(MAPIFolder customFolder, string itemID)
    {
      dynamic item = null;
      try
      {
        item = customFolder.Items.Session.GetItemFromID(itemID, customFolder.StoreID);
        item.Delete();
        return true;
      }
      catch (Exception ex)
      {
        Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
        return true;
      }
      finally
      {
        if (item != null)
          System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
        item = null;
      }
    }

    private static DateTime SetKindToUTC(DateTime datetime)
    {
      // Changes only the Kind flag and keeps the ticks, so 10:00 local becomes 10:00 UTC without
      // any conversion.
      return DateTime.SpecifyKind(datetime, DateTimeKind.Utc);
    }
  }
}
