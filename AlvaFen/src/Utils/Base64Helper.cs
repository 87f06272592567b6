/*
 * Converts strings to and from Base64 through ASCII bytes, so non-ASCII characters become '?' when
 * encoding, and decoded bytes above 0x7F also become '?'.
 */
using System;
using System.Text;

namespace AlvaFen.Utils
{
    public class Base64Helper
    {
        public string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = UTF8Encoding.ASCII.GetBytes(toEncode);
            string returnValue = Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        public string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData);
            string returnValue = ASCIIEncoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }
    }
}
