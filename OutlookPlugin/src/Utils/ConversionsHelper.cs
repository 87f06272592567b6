using AlvaFen;
using AlvaFen.Utils;
using System;

namespace OutlookPlugin.Utils
{
    public class ConversionsHelper : ConversionsHelperBase
    {
        /// <summary>
        /// Outlook uses this local-kind date to mean "no date"; it is compared by exact equality.
        /// </summary>
        public readonly  DateTime OutlookDateNotSet = new DateTime(4501, 1, 1, 0, 0, 0, DateTimeKind.Local);        

        /// <summary>
        /// Convert the DateTime from Outlook with DateTimeKind.Local to the internal UTC date
        /// </summary>
        public DateTime? OutlookDateToInternal(DateTime outlookDateTime)
        {
            // The sentinel becomes null instead of converting it to UTC.
            if (!outlookDateTime.Equals(OutlookDateNotSet))
            {
                return outlookDateTime.ToUniversalTime();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Convert the InternalDate without DateTimeKind into Outlook Date with DateTimeKind.Local
        /// </summary>
        public DateTime InternalToOutlookDate(DateTime? internalDateTime)
        {
            // A null input returns the sentinel through ToLocalTime, so the kind of
            // OutlookDateNotSet decides whether it comes back unchanged.
            return internalDateTime.GetValueOrDefault(OutlookDateNotSet).ToLocalTime();
        }

        /// <summary>
        /// Get the string representation of the Outlook date
        /// </summary>
        public string OutlookDateToText(DateTime outlookDateTime)
        {
            // Both the sentinel and DateTime.MinValue count as unset and show the localized
            // "NoValue" text.
            if (outlookDateTime.Equals(OutlookDateNotSet) || outlookDateTime.Equals(DateTime.MinValue))
            {
                return LocalContent.GetLanguageHelper().GetText("NoValue");
            }
            else
            {
                // Day-first format, for example 05.03.2021, independent of the user's culture.
                return outlookDateTime.ToString("dd.MM.yyyy");
            }
        }
    }
}
