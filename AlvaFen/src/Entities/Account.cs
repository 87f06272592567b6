using System;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A company of the address book.
    /// </summary>
    public class Account : AddressBook
    {
        public string Organization { get; set; }

        public string HomePage { get; set; }
    }
}
