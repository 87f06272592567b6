using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The token file exists but could not be read as the token JSON.
    /// </summary>
    public class JsonParseException : Exception
    {
        public JsonParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
