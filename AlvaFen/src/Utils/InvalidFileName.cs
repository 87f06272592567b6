using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The file name can not be stored as a document name (see FileHelper.ValidateFileName).
    /// </summary>
    public class InvalidFileName : Exception
    {
        public InvalidFileName(string message) : base(message)
        {
        }
    }
}
