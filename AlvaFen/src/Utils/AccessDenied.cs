using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Access to the desktop application or to the pipeline database was refused.
    /// </summary>
    public class AccessDenied : Exception
    {
        public AccessDenied()
        {
        }

        public AccessDenied(string message) : base(message)
        {
        }
    }
}
