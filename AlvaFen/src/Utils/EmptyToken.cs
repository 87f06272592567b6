using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The desktop application has published no token: it is not running or nobody is signed in.
    /// </summary>
    public class EmptyToken : Exception
    {
        public EmptyToken()
        {
        }
    }
}
