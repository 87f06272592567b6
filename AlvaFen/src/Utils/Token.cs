/*
 * Plain data holders for a session token: its expiry and expired flag, the last opened database
 * id, a product family number, the user's team pipelines and profile. Only lastOpenedDbGuid has
 * logic, in its setter.
 */
using System;
using System.Collections.Generic;

namespace AlvaFen.Utils
{
    public class Token
    {
        public DateTime expires { get; set; }
        /// <summary>
        /// Backing store for lastOpenedDbGuid, read and written only through that property's
        /// accessors.
        /// </summary>
        private string _lastOpenedDbGuid { get; set; }
        /// <summary>
        /// The special "Torlevia_TEMP" id is stored as empty, so it never counts as a last opened
        /// database.
        /// </summary>
        public string lastOpenedDbGuid { get { return _lastOpenedDbGuid; } set { _lastOpenedDbGuid = value == "Torlevia_TEMP" ? string.Empty : value; } }
        /// <summary>
        /// Each entry describes one pipeline database by its dbGuid, with its own expiry and trial
        /// state.
        /// </summary>
        public List<TeamPipeline> teamPipelines { get; set; }
        public bool expired { get; set; }
        public int productFamily { get; set; }
        public UserProfile userProfile { get; set; }
    }

    public class UserProfile
    {
        public string firstname { get; set; }
        public string company { get; set; }
        public string email { get; set; }
        public string middlename { get; set; }
        public string lastname { get; set; }
        public int user_id { get; set; }
        public string password { get; set; }
        public string country { get; set; }
        public string city { get; set; }
        public string position { get; set; }
        public string phone { get; set; }
    }
    public class TeamPipeline
    {
        public string displayName { get; set; }
        public byte[] imageData { get; set; }
        public bool isTrial { get; set; }
        public string dbGuid { get; set; }
        public bool expired { get; set; }
        public bool dbFileExists { get; set; }
        public DateTime expires { get; set; }
    }
}
