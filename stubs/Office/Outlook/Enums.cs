// Stand-in for the enumerations of the Outlook object model (Microsoft.Office.Interop.Outlook)
// that the Outlook add-in reads and writes. Values are the numbers the add-in relies on.
// Compiled into the Outlook add-ins only (their project files include it), together with OutlookPlugin's
// own Outlook declarations; the Office stand-in assembly in the folder above leaves it out.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderTasks = 13,
        olFolderDrafts = 16
    }

    public enum OlTaskStatus
    {
        olTaskNotStarted = 0,
        olTaskInProgress = 1,
        olTaskComplete = 2,
        olTaskWaiting = 3,
        olTaskDeferred = 4
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public enum OlExchangeConnectionMode
    {
        olNoExchange = 0,
        olCachedOffline = 200,
        olDisconnected = 300,
        olCachedDisconnected = 400
    }

    public enum OlExchangeStoreType
    {
        olPrimaryExchangeMailbox = 0,
        olNotExchange = 3
    }

    public enum OlStoreType
    {
        olStoreDefault = 1
    }

    public enum OlUserPropertyType
    {
        olText = 1
    }

    public enum OlTaskOwnership
    {
        olNewTask = 0,
        olDelegatedTask = 1,
        olOwnTask = 2
    }
}
