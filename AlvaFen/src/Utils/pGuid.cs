/*
 * Builds prefixed id strings of the form OT-7FFFFFFE- followed by a hyphenated GUID: a fresh
 * random one from NewGuid, or Guid.Empty from Empty.
 */
using System;

namespace AlvaFen.Utils
{
    public class pGuid
    {
        private const string ApplicationPrefix = "OT";
        private const string OwnerIDPrefix = "7FFFFFFE";

        public string Empty
        {
            get { return string.Format("{0}-{1}-{2}", ApplicationPrefix, OwnerIDPrefix, Guid.Empty); }
        }

        public string NewGuid()
        {
            return string.Format("{0}-{1}-{2}", ApplicationPrefix, OwnerIDPrefix, Guid.NewGuid());
        }
    }
}
