/*
 * Carries one to-do item's data as plain settable properties with no logic: subject, description,
 * dates, status, priority, completion details, a deletion flag, a Reminder, and string IDs of a
 * linked opportunity, address book entry and activity type.
 */
using System;
using System.Collections.Generic;
using AlvaFen.Serializers;

namespace AlvaFen.Entities
{
    /// <summary>
    /// A task defines an item in the ToDo List / Task manager.
    /// </summary>
    public class Task : Identity
    {
        public string Subject { get; set; }

        /// <summary>
        /// Nullable, so a task can have no owner.
        /// </summary>
        public Int32? OwnerID { get; set; }

        public int DelegateClientID {get; set;}

        public string OpptyID { get; set; }

        public string Description { get; set; }

        public DateTime? EndDate { get; set; }

        public int Status { get; set; }

        public DateTime? CompletedAt { get; set; }

        public string CompletedBy { get; set; }

        public int Priority { get; set; }

        public bool isDeleted { get; set; }

        public Reminder _Reminder { get; set; }

        public string AddressBookID { get; set; }

        public string ActivityTypesID { get; set; }
    }
}
