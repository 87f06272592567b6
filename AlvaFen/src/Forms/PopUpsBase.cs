/*
 * Shows the application's fixed set of user-facing message boxes, each built from localized text.
 * Every method fetches its body by key from the LanguageHelper given to the constructor, takes its
 * title from _MessageTitle, and passes ownerWindow to MessageBoxEx, which falls back to an
 * ownerless box when that window is null. Methods that receive an exception also write a log entry
 * through the shared logger from LocalContent. Because the box is modal, that entry is written
 * only after the user closes it. Two methods ask Yes/No questions and turn the answer into a bool;
 * the rest return nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using NLog;
using AlvaFen.Languages;
using AlvaFen.Utils;

namespace AlvaFen.Forms
{
    public class PopUpsBase
    {
        /// <summary>
        /// Cache behind _MessageTitle; it holds the localized title after the first non-empty
        /// lookup.
        /// </summary>
        protected string _messagetitle { get; set; }
        /// <summary>
        /// May be null, in which case every box shown by this instance has no owner.
        /// </summary>
        protected Window ownerWindow { get; set; }

        [ExcludeFromCodeCoverage]
        protected string _MessageTitle
        {
            get
            {
                // The title is looked up lazily under the "MessageTitle" key and cached. Because
                // the test is IsNullOrEmpty, an empty translation is never cached and is fetched
                // again on every access.
                if (string.IsNullOrEmpty(_messagetitle))
                {
                    _messagetitle = languageHelper.GetText("MessageTitle");
                }
                return _messagetitle;
            }
            private set { }
        }

        /// <summary>
        /// Supplies every message body and the title. The constructors do not check it, and every
        /// Show method and _MessageTitle dereference it, so it must be non-null before any of them
        /// runs.
        /// </summary>
        protected LanguageHelper languageHelper;

        /// <summary>
        /// A call that passes only a helper binds here rather than to the optional-parameter
        /// constructor, leaving ownerWindow null.
        /// </summary>
        public PopUpsBase(LanguageHelper languageHelper)
        {
            this.languageHelper = languageHelper;
        }

        /// <summary>
        /// Chains to the single-argument constructor to store the helper, then stores the owner;
        /// passing null explicitly gives the same state as the other constructor.
        /// </summary>
        public PopUpsBase(LanguageHelper languageHelper, Window ownerWindow = null) : this(languageHelper)
        {
            this.ownerWindow = ownerWindow;
        }

        /// <summary>
        /// The whole exception object is logged at Fatal level, but only once the error box has
        /// been dismissed, because Show blocks until then.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageTorleviaDBNotFound(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTorleviaDBNotFound"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageTorleviaIsBusy()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTorleviaIsBusy"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// The log line joins the localized text, the exception message and its stack trace with
        /// spaces, at Fatal level. The text key is looked up twice, once for the box and once for
        /// the log. A null ex throws when ex.Message is read, after the box has already been shown.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageDBError(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageDBError"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageDBError") + " " + ex.Message + " " + ex.StackTrace, LogLevel.Fatal);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateLeadOK()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateLeadOK"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// The exception message is appended to the body with no separator, so a translation ending
        /// in "Error: " followed by the message "Timeout" shows "Error: Timeout". The log line puts
        /// a space between the two and records them at Error level.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateLeadError(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateLeadError") + ex.Message,
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageCreateLeadError") + " " + ex.Message, LogLevel.Error);
        }

        /// <summary>
        /// Shows the Error icon even though its text key ends in Warn; nothing is logged.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateLeadWarn()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateLeadWarn"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        /// <summary>
        /// The box shows a Warning icon, but the log entry is written at Error level; changing one
        /// does not change the other.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateAttachError(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateAttachError") + ex.Message,
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageCreateAttachError") + " " + ex.Message, LogLevel.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateLeadNoPosible()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateLeadNoPosible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// The user sees only the localized text. The log line adds the operating system version,
        /// the 64-bit flag, and the exception message and stack trace on separate lines, all at
        /// Fatal level.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageCantConnectToTorlevia(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCantConnectToTorlevia"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageCantConnectToTorlevia") + " " + System.Environment.OSVersion + " is64:" + System.Environment.Is64BitOperatingSystem + "\n" + ex.Message + "\n" + ex.StackTrace, LogLevel.Fatal);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateAttachment()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateAttachment"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Unlike ShowMessageCreateAttachError, the body here leaves out ex.Message; the message
        /// goes only to the log, at Error level.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageCreateAttachmentError(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCreateAttachmentError"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageCreateAttachmentError") + " " + ex.Message, LogLevel.Error);
        }

        /// <summary>
        /// The resource key is ShowMessageOutlookIsNotCompatible rather than the method's own name,
        /// so renaming the method needs no change to the translations. The log line appends the OS
        /// version and the 64-bit flag, rendered as True or False.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageOfficeIsNotCompatible()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageOutlookIsNotCompatible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageOutlookIsNotCompatible") + " " + System.Environment.OSVersion + " " + System.Environment.Is64BitOperatingSystem, LogLevel.Error);
        }

        /// <summary>
        /// Also uses an Outlook text key; only that text is logged, with no environment details.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageOfficeAddInIsNotCompatible()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageOutlookAddInIsNotCompatible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageOutlookAddInIsNotCompatible"), LogLevel.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageNotEnoughPermissions()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageNotEnoughPermissions"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Catch-all failure box; it logs the text, message and stack trace at Fatal level, in the
        /// same shape as ShowMessageDBError.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageGeneralFailure(Exception ex)
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageGeneralFailure"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageGeneralFailure") + " " + ex.Message + " " + ex.StackTrace, LogLevel.Fatal);
        }

        /// <summary>
        /// Logs at Fatal level with the OS version and an is64 flag, like the connection failure
        /// message, but with no exception details because none is passed in.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageTorleviaIsNotCompatible()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTorleviaIsNotCompatible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageTorleviaIsNotCompatible") + " " + System.Environment.OSVersion + " is64:" + System.Environment.Is64BitOperatingSystem + " ", LogLevel.Fatal);
        }

        /// <summary>
        /// Although the box uses the Asterisk icon, this method still writes an Info-level log
        /// entry with the same OS details as the compatibility message.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageTorleviaNoLicense()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTorleviaNoLicense"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
            LocalContent.GetLogger().LogIt(languageHelper.GetText("ShowMessageTorleviaNoLicense") + " " + System.Environment.OSVersion + " is64:" + System.Environment.Is64BitOperatingSystem + " ", LogLevel.Info);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageReadOnlyItemNotChanged()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageReadOnlyItemNotChanged"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// From here through ShowMessageFieldNotFromPipeline, every method shows an OK box, logs
        /// nothing and returns nothing; they differ only in text key and icon.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageLoginTokenExpired()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageLoginTokenExpired"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageNoPipelinesDetected()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageNoPipelinesDetected"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }
        [ExcludeFromCodeCoverage]
        public void ShowMessageNoActivePipelineDetected()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageNoActivePipelineDetected"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageTokenError()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTokenError"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageMustSynchronize()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageMustSynchronize"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageCannotDoThisAction()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCannotDoThisAction"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageMustSaveFile()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageMustSaveFile"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageDamagedPipeline()
        {
            MessageBoxEx.Show(ownerWindow,
                        languageHelper.GetText("ShowMessageDamagedPipeline"),
                        _MessageTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
        }

        /// <summary>
        /// Takes no exception and logs nothing, so any record of the failure has to be written by
        /// the caller.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageUnhandledFailure()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageUnhandledFailure"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageSaveInProtectedView()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageSaveInProtectedView"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageTokenIncompatible()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageTokenIncompatible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageAddinIncompatible()
        {
            MessageBoxEx.Show(ownerWindow,
                languageHelper.GetText("ShowMessageAddinIncompatible"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageFieldNotFromPipeline()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageFieldNotFromPipeline"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// Yes/No question with a Warning icon. Only MessageBoxResult.Yes yields true; every other
        /// result yields false.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool ShowMessageFieldNotFromPipelineAsk()
        {
            var result = MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageFieldNotFromPipelineAsk"),
                _MessageTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning);
            return result == MessageBoxResult.Yes;
        }

        [ExcludeFromCodeCoverage]
        public void ShowMessageCellAlreadyContainsTemplateField()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageCellAlreadyContainsTemplateField"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        /// <summary>
        /// Uses the same Yes-to-true mapping as ShowMessageFieldNotFromPipelineAsk, but with the
        /// Question icon instead of Warning.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool ShowMessageFillRelatedEntities()
        {
            var result = MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageFillRelatedEntities"),
                _MessageTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Error icon, OK button only and no log entry, like
        /// ShowMessageCellAlreadyContainsTemplateField above.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ShowMessageUnsupportedFileTypeForTemplate()
        {
            MessageBoxEx.Show(
                ownerWindow,
                languageHelper.GetText("ShowMessageUnsupportedFileTypeForTemplate"),
                _MessageTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }
}
