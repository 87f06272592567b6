using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Reads the token that the desktop application publishes for the signed-in user: a JSON file
    /// in its local store folder, with Token's field names.
    /// </summary>
    public class TokenManager
    {
        /// <summary>
        /// File name of the token in FileHelper.GetLocalStorePath().
        /// </summary>
        public const string TokenFileName = "token.json";

        /// <summary>
        /// Throws EmptyToken when there is no token, JsonParseException when it can not be read,
        /// TokenExpired when it has expired and TokenIncompatible when it is made for another
        /// product family than Config.TargetProductFamily.
        /// </summary>
        public Token GetToken()
        {
            string path = Path.Combine(LocalContent.GetFileHelper().GetLocalStorePath(), TokenFileName);
            if (!LocalContent.GetFileHelper().FileExists(path))
                throw new EmptyToken();
            string json;
            try
            {
                json = File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                throw new JsonParseException("The token file can not be read: " + path, ex);
            }
            if (String.IsNullOrWhiteSpace(json))
                throw new EmptyToken();

            Token token;
            try
            {
                token = toToken(DynamicJson.Parse(json));
            }
            catch (Exception ex)
            {
                throw new JsonParseException("The token file is no token: " + path, ex);
            }

            if (token.expired || token.expires < DateTime.UtcNow)
                throw new TokenExpired();
            if (token.productFamily != Config.TargetProductFamily)
                throw new TokenIncompatible();
            return token;
        }

        private static Token toToken(object json)
        {
            var values = (IDictionary<string, object>)json;
            var token = new Token
            {
                expires = toDate(get(values, "expires")),
                lastOpenedDbGuid = (string)get(values, "lastOpenedDbGuid"),
                expired = Convert.ToBoolean(get(values, "expired")),
                productFamily = Convert.ToInt32(get(values, "productFamily")),
                teamPipelines = new List<TeamPipeline>(),
            };
            var pipelines = get(values, "teamPipelines") as IEnumerable;
            if (pipelines != null)
                token.teamPipelines.AddRange(pipelines.Cast<IDictionary<string, object>>().Select(x => new TeamPipeline
                {
                    displayName = (string)get(x, "displayName"),
                    imageData = toBytes(get(x, "imageData")),
                    isTrial = Convert.ToBoolean(get(x, "isTrial")),
                    dbGuid = (string)get(x, "dbGuid"),
                    expired = Convert.ToBoolean(get(x, "expired")),
                    dbFileExists = Convert.ToBoolean(get(x, "dbFileExists")),
                    expires = toDate(get(x, "expires")),
                }));
            var profile = get(values, "userProfile") as IDictionary<string, object>;
            if (profile != null)
                token.userProfile = new UserProfile
                {
                    firstname = (string)get(profile, "firstname"),
                    company = (string)get(profile, "company"),
                    email = (string)get(profile, "email"),
                    middlename = (string)get(profile, "middlename"),
                    lastname = (string)get(profile, "lastname"),
                    user_id = Convert.ToInt32(get(profile, "user_id")),
                    password = (string)get(profile, "password"),
                    country = (string)get(profile, "country"),
                    city = (string)get(profile, "city"),
                    position = (string)get(profile, "position"),
                    phone = (string)get(profile, "phone"),
                };
            return token;
        }

        /// <summary>
        /// A missing field reads as null, i.e. as the default of its type.
        /// </summary>
        private static object get(IDictionary<string, object> values, string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Dates come as the serializer's "\/Date(ms)\/" (already a DateTime) or as ISO 8601 text;
        /// the result is UTC.
        /// </summary>
        private static DateTime toDate(object value)
        {
            if (value == null)
                return DateTime.MinValue;
            if (value is DateTime)
                return ((DateTime)value).ToUniversalTime();
            return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        /// <summary>
        /// Image data comes as base64 text or as an array of byte values.
        /// </summary>
        private static byte[] toBytes(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return Convert.FromBase64String((string)value);
            return ((IEnumerable)value).Cast<object>().Select(Convert.ToByte).ToArray();
        }
    }
}
