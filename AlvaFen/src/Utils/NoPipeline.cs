/*
 * An exception with no message or data; only its type carries meaning.
 */
using System;

namespace AlvaFen.Utils
{
    public class NoPipeline : Exception
    {
        public NoPipeline()
        {
        }
    }
}
