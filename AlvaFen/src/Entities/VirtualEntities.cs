using AlvaFen.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace AlvaFen.Entities
{
    /// <summary>
    /// Holds the row classes, which share an Identity base, and the marker attributes applied to
    /// their properties.
    /// </summary>
    public class VirtualEntities
    {
        /// <summary>
        /// Base row type with ID, Name and an Icon that is built on the first read through the
        /// overridable LoadIcon.
        /// </summary>
        public class Identity
        {
            #region GridHelper
            [Visibility(false)]
            public int COUNTER { get; set; }

            ImageSource icon = null;
            [CustomAttribute(true)]
            public ImageSource Icon
            {
                get
                {
                    // The icon is loaded once and then cached. Later changes to the fields that
                    // LoadIcon reads, such as Type, Stage or FullName, do not change an icon
                    // already returned. If LoadIcon returns null, the next read tries to load it
                    // again.
                    if (icon == null)
                    {
                        icon = this.LoadIcon();
                    }
                    return icon;
                }
            }
            #endregion GridHelper

            [Visibility(false)]
            public string ID { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// The default is an empty BitmapImage; subclasses override this to pick an icon from
            /// their own data.
            /// </summary>
            protected virtual ImageSource LoadIcon()
            {
                return new System.Windows.Media.Imaging.BitmapImage();
            }

            /// <summary>
            /// Relabels the value as UTC without shifting its ticks, so ToLocalTime converts it as
            /// a UTC time. For example, 10:00 Unspecified becomes 10:00 UTC, which reads as 12:00
            /// in a UTC+2 zone.
            /// </summary>
            protected DateTime SetKindToUTC(DateTime datetime)
            {
                return DateTime.SpecifyKind(datetime, DateTimeKind.Utc);
            }
        }


        public class AddressBook : Identity
        {
            public string Type { get; set; }
            [Visibility(false)]
            public string Email { get; set; }
            [AliasOf("Email")]
            [SortAliasOf("Email1")]
            public string Email1 { get; set; }
            public string Phone { get; set; }
            public string Company { get; set; }
            public string Owner { get; set; }
            public string Country { get; set; }
            public string SalesUnit { get; set; }

            /// <summary>
            /// Caches the result of IsAccount, so a later change to Type is not seen.
            /// </summary>
            bool? isaccount;
            public bool IsAccount()
            {
                if (!isaccount.HasValue)
                {
                    // Compares Type with the localized text for Account, ignoring case by
                    // lower-casing both sides.
                    isaccount = LocalContent.GetLanguageHelper().GetText("Account").ToLower().Equals(this.Type.ToLower());
                }
                return isaccount.Value;
            }

            /// <summary>
            /// Picks the account or contact bitmap from IsAccount, so the icon follows Type as it
            /// was on the first Icon read.
            /// </summary>
            protected override ImageSource LoadIcon()
            {
                if (IsAccount())
                {
                    return LocalContent.ImageProcessing().Bitmap2BitmapFramePng(Resources.ico_account);
                }
                else
                {
                    return LocalContent.ImageProcessing().Bitmap2BitmapFramePng(Resources.ico_contact);
                }
            }
        }

        /// <summary>
        /// Marks a computed property with the name of the property it stands for; for example,
        /// FormatedSize names Size.
        /// </summary>
        public class AliasOf : Attribute
        {
            public AliasOf(string aliasName)
            {
                AliasName = aliasName;
            }
            public string AliasName { get; set; }
        }

        /// <summary>
        /// Flag marker; in this file it is applied, with true, only to Icon.
        /// </summary>
        public class CustomAttribute : Attribute
        {
            public CustomAttribute(bool isCustom)
            {
                IsCustom = isCustom;
            }
            public bool IsCustom { get; set; }
        }

        public class Document : Identity
        {
            [Visibility(false)]
            public double Size { get; set; }
            /// <summary>
            /// Has no setter, so it formats Size again through the file helper on every read.
            /// </summary>
            [AliasOf("Size")]
            public string FormatedSize
            {
                get
                {
                    return LocalContent.GetFileHelper().FileSizeToString(this.Size);
                }
            }

            [Visibility(false)]
            public DateTime Modified { get; set; }
            [AliasOf("Modified")]
            public string FormatedModified
            {
                get
                {
                    // Modified is treated as UTC whatever its Kind and is then shown in local
                    // time. The long date pattern drops the time of day.
                    DateTime dt = this.SetKindToUTC(this.Modified).ToLocalTime();
                    return dt.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
                }
            }
            public string Owner { get; set; }

            /// <summary>
            /// Hides the base Name. Setting it stores the whole value in FullName. Reading it
            /// returns the file name without its extension, taken from FullName. For example,
            /// "C:\docs\report.pdf" reads as "report". Code that holds the object as an Identity
            /// reads the base Name, which this setter never fills.
            /// </summary>
            public new string Name
            {
                get
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(FullName);
                    string _extension = System.IO.Path.GetExtension(FullName);
                    // Caps the name so that name plus extension fits in 260 characters. For
                    // example, ".docx" has 5 characters, which leaves 255 for the name.
                    int maxNameLength = 260 - _extension.Count();
                    if ((!string.IsNullOrEmpty(name)) && name.Count() > maxNameLength)
                    {
                        return name.Substring(0, maxNameLength);
                    }
                    else
                    {
                        return name;
                    }
                }
                set
                {
                    FullName = value;
                }
            }

            [Visibility(false)]
            public string FullName { get; set; }

            /// <summary>
            /// The icon is looked up by FullName, so FullName needs to be set before Icon is first
            /// read, because the result is cached.
            /// </summary>
            protected override ImageSource LoadIcon()
            {
                return LocalContent.GetFileIconLoader().GetFileByName(this.FullName);
            }
        }
        public class Opportunity : Identity
        {
            public string Stage { get; set; }

            [Visibility(false)]
            public double Value { get; set; }
            [AliasOf("Value")]
            public string VisibleValue
            {
                get
                {
                    // A culture built from the LCID is writable, so its currency symbol can be
                    // swapped without touching CurrentCulture. For example, 1234.5 with en-US
                    // rules and the symbol "€" gives "€1,234.50".
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID);
                    culture.NumberFormat.CurrencySymbol = LocalContent.CurrencySymbol;
                    // Leads show neither a value nor a closing date; both text properties return
                    // an empty string for them.
                    if (!IsLeads())
                    {
                        return this.Value.ToString("C", culture);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            [Visibility(false)]
            public DateTime ClosingDate { get; set; }
            [AliasOf("ClosingDate")]
            public string FormatedClosingDate
            {
                get
                {
                    if (!IsLeads())
                    {
                        DateTime dt = this.SetKindToUTC(this.ClosingDate).ToLocalTime();
                        return dt.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            public string AccountPrimaryEmail { get; set; }
            public string ContactPrimaryEmail { get; set; }

            public string Owner { get; set; }
            public string Account { get; set; }
            public string Contact { get; set; }
            public string SalesUnit { get; set; }

            /// <summary>
            /// Caches the result of IsLeads, so a later change to Stage is not seen.
            /// </summary>
            bool? islead;
            public bool IsLeads()
            {
                if (!islead.HasValue)
                {
                    // Compares Stage with the localized text for Leads, ignoring case.
                    islead = LocalContent.GetLanguageHelper().GetText("Leads").ToLower().Equals(this.Stage.ToLower());
                }
                return islead.Value;
            }

            protected override ImageSource LoadIcon()
            {
                // Picks the lead or opportunity bitmap from IsLeads, using Stage as it was when
                // first checked.
                if (IsLeads())
                {
                    return LocalContent.ImageProcessing().Bitmap2BitmapFramePng(Resources.ico_lead);
                }
                else
                {
                    return LocalContent.ImageProcessing().Bitmap2BitmapFramePng(Resources.ico_oppty);
                }
            }
        }

        /// <summary>
        /// Has the same shape as AliasOf but is a separate type, so each marker can be looked up on
        /// its own. Email1 names itself here.
        /// </summary>
        public class SortAliasOf : Attribute
        {
            public SortAliasOf(string aliasName)
            {
                AliasName = aliasName;
            }
            public string AliasName { get; set; }
        }

        /// <summary>
        /// Set to false on ID, COUNTER and the raw fields that back the formatted or alias
        /// properties.
        /// </summary>
        public class Visibility : Attribute
        {
            public Visibility(bool visible)
            {
                Visible = visible;
            }
            public bool Visible { get; set; }
        }
    }
}
