using System;
using AlvaFen.Serializers;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A calendar appointment, optionally linked to an opportunity or an address book entry.
    /// </summary>
    public class Appointment : Identity
    {
        public string Subject { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// Start and end in UTC.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int OwnerID { get; set; }

        /// <summary>
        /// Non-zero when the appointment was delegated to another user.
        /// </summary>
        public int DelegateClientID { get; set; }

        public string OpptyID { get; set; }

        public string AddressBookID { get; set; }

        public bool isDeleted { get; set; }

        /// <summary>
        /// Null when the appointment has no reminder.
        /// </summary>
        public Reminder _Reminder { get; set; }
    }
}
