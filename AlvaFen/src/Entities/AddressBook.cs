using System;
using AlvaFen.Serializers;

namespace AlvaFen.Entities
{
    /// <summary>
    /// The fields contacts and accounts share: business address, e-mail addresses and phone
    /// numbers.
    /// </summary>
    public class AddressBook : Identity
    {
        public string Address { get; set; }

        public string City { get; set; }

        public string StateProvince { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string Comments { get; set; }

        /// <summary>
        /// The primary e-mail address; Email2 and Email3 are the further ones.
        /// </summary>
        public string Email { get; set; }

        public string Email2 { get; set; }

        public string Email3 { get; set; }

        public string PhoneBussiness { get; set; }

        public string PhoneBussiness2 { get; set; }

        public string PhoneHome { get; set; }

        public string PhoneMobile { get; set; }

        public string BussinessFax { get; set; }

        /// <summary>
        /// The account the entry belongs to, if any.
        /// </summary>
        public string AccountID { get; set; }

        public bool isDeleted { get; set; }
    }
}
