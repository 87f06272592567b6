using System;

namespace AlvaFen.Serializers
{
    /// <summary>
    /// What every synchronised entity carries: its ID (a pipeline ID or an Outlook EntryID,
    /// depending on which side built it) and its creation and modification times in UTC.
    /// </summary>
    public class Identity
    {
        public string ID { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Compared between the two sides to decide which copy is newer.
        /// </summary>
        public DateTime Modified { get; set; }
    }
}
