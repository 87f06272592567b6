using System;
using AlvaFen.Serializers;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A reminder of a task (MessageActivityID) or an appointment (MessageAppoitmentID).
    /// </summary>
    public class Reminder : Identity
    {
        public int OwnerID { get; set; }

        public string Subject { get; set; }

        /// <summary>
        /// 2 means dismissed; such a reminder is not set on the Outlook item.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// When the reminder is due, in UTC.
        /// </summary>
        public DateTime EndDate { get; set; }

        public string MessageActivityID { get; set; }

        public string MessageAppoitmentID { get; set; }

        public bool isDeleted { get; set; }
    }
}
