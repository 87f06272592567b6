/*
 * Thrown by SaveToTorlevia when no document or temp file exists.
 */
using System;

namespace AlvaFen.Addins
{
    public class NoActiveDocumentException : Exception
    {
        public NoActiveDocumentException() : base()
        { }
    }
}
