/*
 * Exception type that SaveToTorlevia logs as a warning before showing the protected-view message.
 */
using System;

namespace AlvaFen.Addins
{
    public class ProtectedViewException : Exception
    {
        public ProtectedViewException()
            : base()
        { }
    }
}
