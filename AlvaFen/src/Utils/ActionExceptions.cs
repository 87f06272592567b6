using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The signed-in user's master rights do not allow the action.
    /// </summary>
    public class NotEnoughPermissions : Exception
    {
        public NotEnoughPermissions(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The local cache of CRM objects could not be read or written.
    /// </summary>
    public class TorleviaCacheException : Exception
    {
    }

    /// <summary>
    /// An action needs selected items and none are selected.
    /// </summary>
    public class NoSelection : Exception
    {
    }
}
