using System;

namespace AlvaFen.Utils.Formatter
{
    /// <summary>
    /// A class taking three name fields and constructing a combined human name.
    /// </summary>
    public class HumanName
    {
        private readonly string firstname;
        private readonly string lastname;
        private readonly string middlename;

        /// <summary>
        /// Constructs the object (all fields are trimmed).
        /// </summary>
        /// <param name="firstname">First name (mandatory).</param>
        /// <param name="lastname">Last name (mandatory).</param>
        /// <param name="middlename">Middle name (optional).</param>
        public HumanName(string firstname, string lastname, string middlename = null)
        {
            this.firstname = (firstname ?? string.Empty).Trim();
            this.lastname = (lastname ?? string.Empty).Trim();
            this.middlename = (middlename ?? string.Empty).Trim();
        }

        /// <summary>
        /// Obtains human name in the "last, first[ middle]" format.
        /// </summary>
        /// <returns>Human name as string.</returns>
        public override string ToString()
        {
            // Adds the space only when both first and middle names are present, e.g. ("Ann", "",
            // "Lee") gives "Ann Lee".
            var name = firstname + (!string.IsNullOrEmpty(firstname) && !string.IsNullOrEmpty(middlename) ? " " : String.Empty) + middlename;
            // Adds ", " only when both parts are non-empty: ("Ann","Smith") gives "Smith, Ann",
            // ("","Smith") gives "Smith", and all empty gives "".
            return lastname + (!string.IsNullOrEmpty(lastname) && !string.IsNullOrEmpty(name) ? ", " : String.Empty) + name;
        }
    }
}
