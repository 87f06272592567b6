/*
 * Exception type that SaveToTorlevia logs as a warning before showing the unsupported-file-type
 * message.
 */
using System;

namespace AlvaFen.Addins
{
    public class UnsupportedFileTypeExeption : Exception
    {
        public UnsupportedFileTypeExeption()
            : base()
        { }
    }
}
