using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The pipeline database or its connection controller can not be used.
    /// </summary>
    public class CorruptDatabase : Exception
    {
        public CorruptDatabase(string message) : base(message)
        {
        }
    }
}
