namespace OutlookPlugin.Database.OfficeApp
{
    /// <summary>
    /// Names of the properties the add-in keeps on Outlook items to link them to CRM records.
    /// </summary>
    public static class CustomUserPropertyName
    {
        public const string OpptyID = "AssignedOpptyID";
        public const string AddressBookID = "AssignedAddressBookID";
        public const string LastAssignedDbID = "LastAssignedDBID";
        public const string AccountID = "AssignedAccountID";
    }
}
