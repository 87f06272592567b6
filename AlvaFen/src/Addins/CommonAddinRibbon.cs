/*
 * Base Office ribbon add-in. It returns the ribbon XML for the Office version, answers the label,
 * enabled and image callbacks by control id, and runs the save command. SaveToTorlevia gets a
 * document from an overridable hook and sends it to the document manager or the stage chooser.
 * Each failure becomes a log entry plus a popup, and the document's temp file is deleted whenever
 * a document was obtained. Ribbon_Load must run before InvalidateRibbon, because InvalidateRibbon
 * uses the ribbon that Ribbon_Load stores.
 */
using System;
using System.IO;

using System.Windows.Forms;
using Microsoft.Office.Core;

using AlvaFen;
using AlvaFen.Utils;

namespace AlvaFen.Addins
{
	/// <summary>
	/// COM-visible so Office can call the ribbon callbacks by name.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CommonAddinRibbon : IRibbonExtensibility
	{
		/// <summary>
		/// Target of a save: Entity opens the document manager and Stage opens the stage chooser;
		/// Entity also sets IgnoreTemplateCheck.
		/// </summary>
		public enum SaveTo
		{
			Stage
			, Entity
		}

		protected IRibbonUI ribbon;

		/// <summary>
		/// Set by SaveToTorlevia before GetOfficeDocument is called: true for Entity saves and
		/// false for Stage saves.
		/// </summary>
		protected bool IgnoreTemplateCheck { get; set; }

		/// <summary>
		/// Office major version. The constructor that takes a version is the only accessible one,
		/// so this 14 is always replaced by the caller's value.
		/// </summary>
		protected readonly int outlookVersion = 14;

		private CommonAddinRibbon() { }

		public CommonAddinRibbon(int version) 
		{
			this.outlookVersion = version;
		}

        /// <summary>
        /// Versions above 14 get Ribbon2013.xml: 15 picks the 2013 layout and 14 the older one.
        /// Returns null if the named resource is not embedded.
        /// </summary>
        public virtual string GetCustomUI(string ribbonID)
		{
			if (outlookVersion > 14)
				return GetResourceText("AlvaFen.Addins.Ribbon2013.xml");
			return GetResourceText("AlvaFen.Addins.Ribbon.xml");
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

		/// <summary>
		/// Ribbon callbacks receive only the control, so this one fixes the target to Entity.
		/// </summary>
		public void SaveToTorleviaRib(IRibbonControl sender)
		{
			SaveToTorlevia(sender, SaveTo.Entity);
		}

		 public virtual void SaveToTorlevia(IRibbonControl sender, SaveTo saveTo)
        {
            OfficeDocument doc = null;
            try
            {
                // Set before GetOfficeDocument runs, so an override of it sees the flag for this
                // save.
                IgnoreTemplateCheck = saveTo == SaveTo.Entity;
                doc = GetOfficeDocument();
                if (doc == null)
                    throw new NoActiveDocumentException();

                // A document without a temp file is treated like no document; both
                // NoActiveDocumentException cases land in the general catch and show the
                // cannot-do-this-action message.
                if (!String.IsNullOrEmpty(doc.TempFile))
                {
					switch (saveTo)								
					{
						case SaveTo.Entity:
							ShowDocManager(doc);
							break;
						case SaveTo.Stage:
							ShowStageChooser(doc);
							break;
					}					
				}
                else
                    throw new NoActiveDocumentException();
            }
            catch (UnsupportedFileTypeExeption ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Warn);
                LocalContent.GetPopups().ShowMessageUnsupportedFileTypeForTemplate();
            }
            catch (ProtectedViewException ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Warn);
                LocalContent.GetPopups().ShowMessageSaveInProtectedView();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                LocalContent.GetPopups().ShowMessageCannotDoThisAction();
            }
            finally
            {
                // Runs on success and after every caught failure, so the temp file is removed even
                // if the chooser throws.
                if (doc != null)
                    doc.DeleteTempFile();
            }
        }


		/// <summary>
		/// Derived add-ins override these three hooks; the base versions throw, and SaveToTorlevia
		/// reports that through its general catch.
		/// </summary>
		public virtual OfficeDocument GetOfficeDocument()
        {
            throw new NotImplementedException();
        }

		public virtual void ShowStageChooser(OfficeDocument doc)
		{
			throw new NotImplementedException();
		}

		public virtual void ShowDocManager(OfficeDocument doc)
        {
			throw new NotImplementedException();
        }

        public string GetLabel(IRibbonControl control)
        {
            return LocalContent.GetLanguageHelper().GetControlText(control.Id);
        }

		/// <summary>
		/// Only btnSaveToTorlevia can be enabled, and only when IsDocumentOpened agrees; every
		/// other id is disabled.
		/// </summary>
		public virtual bool GetEnabled(IRibbonControl control)
        {
            switch (control.Id)
            {
				case "btnSaveToTorlevia":
                    return IsDocumentOpened();
                default:
                    return false;
            }
        }
		
		/// <summary>
		/// The base version returns true, which leaves the save button enabled.
		/// </summary>
		protected virtual bool IsDocumentOpened()
		{
			return true;
		}

        public virtual System.Drawing.Bitmap GetImage(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "btnSaveToTorlevia":
                    return OfficeDocument.GetSaveButtonIcon();
                default:
                    // For every id other than the save button, each call creates a new bitmap from
                    // the RunTorlevia resource.
                    return new System.Drawing.Bitmap(Properties.Resources.RunTorlevia);
            }
        }

        /// <summary>
        /// Needs Ribbon_Load to have stored the ribbon. COM errors are logged and not rethrown.
        /// </summary>
        public void InvalidateRibbon()
        {
            try
            {
                ribbon.Invalidate();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }

        }

        /// <summary>
        /// Compares names case-insensitively and reads the first match as text. Returns null when
        /// no embedded resource matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }


	}
}
