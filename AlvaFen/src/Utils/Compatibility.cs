using System;
using System.Linq;
using System.Runtime.CompilerServices;
using NLog;

using AlvaFen.Forms;
using AlvaFen.Languages;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Checks whether the add-in and the Office application that loads it are versions this
    /// runtime supports (Config.AddinAlowedVersions, Config.OfficeAlowedVersions).
    /// </summary>
    public class Compatibility
    {
        private readonly int lcid;

        /// <summary>
        /// lcid is the language of the message shown when a version is not supported.
        /// </summary>
        public Compatibility(int lcid)
        {
            this.lcid = lcid;
        }

        /// <summary>
        /// The add-in version is supported when its first three parts are an allowed version
        /// ("2.4.0.15" as "2.4.0"); the Office version when its major part is an allowed one
        /// ("15.0.4569.1506" as "15"). With showMessage an unsupported version is also told to the
        /// user and logged.
        /// </summary>
        public bool CheckCompatibility(bool showMessage, string addinVersion, string appVersion)
        {
            bool addinCompatible = addinVersion != null
                && Config.AddinAlowedVersions.Contains(String.Join(".", addinVersion.Split('.').Take(3)));
            bool officeCompatible = appVersion != null
                && Config.OfficeAlowedVersions.Contains(appVersion.Split('.')[0]);

            if (!addinCompatible)
                LocalContent.GetLogger().LogIt("Add-in version not supported: " + addinVersion, LogLevel.Error);
            if (!officeCompatible)
                LocalContent.GetLogger().LogIt("Office version not supported: " + appVersion, LogLevel.Error);

            if (showMessage && !(addinCompatible && officeCompatible))
            {
                try
                {
                    showIncompatible(addinCompatible);
                }
                catch (Exception ex)
                {
                    // Where the message window can not be shown (no WPF) the log entry above
                    // remains.
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Warn);
                }
            }
            return addinCompatible && officeCompatible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void showIncompatible(bool addinCompatible)
        {
            var popups = new PopUpsBase(new LanguageHelper(lcid));
            if (!addinCompatible)
                popups.ShowMessageAddinIncompatible();
            else
                popups.ShowMessageOfficeIsNotCompatible();
        }
    }
}
