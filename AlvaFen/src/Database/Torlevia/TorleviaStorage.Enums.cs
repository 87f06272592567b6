/*
 * Nested enums of the partial TorleviaStorage class name address book entry kinds and entity
 * subtypes, used through the class, as in TorleviaStorage.EntitySubType.Lead.
 */
using System;

using AlvaFen;
using DbLinq.Data.Linq;
using System.Data.SQLite;
using AlvaFen.Database.EntityModel;

namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        #region WebExtensions Starter
        /// <summary>
        /// Addressbook EntityType (WebIntegration)
        /// </summary>
        public enum AddressBookEntityType
        {
            /// <summary>
            /// Members number from zero, so Contact is 0 and Account is 1.
            /// </summary>
            Contact,
            Account
        }

        /// <summary>
        /// Addressbook Item Type
        /// </summary>
        public enum AddressBookItemType
        {
            /// <summary>
            /// Contact is 0 and Account is 1, the same numbering as AddressBookEntityType.
            /// </summary>
            Contact,
            Account
        }
        #endregion

        /// <summary>
        /// Entity Type Enum
        /// </summary>
        public enum EntitySubType
        {
            /// <summary>
            /// Ignore is 0, so it is the value of any default or unassigned EntitySubType.
            /// </summary>
            Ignore,
            Lead,
            Opportunity,
            Account,
            Contact
        }

    }
}
