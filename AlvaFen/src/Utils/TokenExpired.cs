using System;

namespace AlvaFen.Utils
{
    /// <summary>
    /// The desktop application's token has expired; the user has to sign in again.
    /// </summary>
    public class TokenExpired : Exception
    {
        public TokenExpired()
        {
        }
    }
}
