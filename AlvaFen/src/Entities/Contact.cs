using System;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A person of the address book.
    /// </summary>
    public class Contact : AddressBook
    {
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string Lastname { get; set; }

        public string Title { get; set; }

        public string JobPosition { get; set; }

        /// <summary>
        /// Free-text company name; cleared when the contact is linked to an account through
        /// AccountID.
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// The contact's picture as image bytes (without the AMF3 prefix the pipeline stores), or
        /// null when there is none; ImageName is then null as well.
        /// </summary>
        public byte[] ImageData { get; set; }

        public string ImageName { get; set; }
    }
}
