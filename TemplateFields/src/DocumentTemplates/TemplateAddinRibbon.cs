/*
 * Word ribbon for the template add-in, built on the shared add-in ribbon. Its custom UI is the
 * base markup with this assembly's embedded ribbon definition put in front of the root's children,
 * and its callbacks supply icons, enabled and pressed states and button actions. Fill and clear
 * work through the FieldTemplate assigned by the host. The field task pane's visibility is read
 * from and saved to the registry. Changes to the pane or the fields invalidate the ribbon, so
 * Office asks for the states again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

using NLog;
using AlvaFen;
using AlvaFen.Addins;
using System.Windows.Forms;
using System.Xml;
using AlvaFen.Utils;
using System.Drawing;
using System.Reflection;
using TemplateFields.DocumentTemplates;

namespace TemplateFields.DocumentTemplates
{
    /// <summary>
    /// Office reaches the ribbon callbacks through COM, which needs the class exposed.
    /// </summary>
    [ComVisible(true)]
    public class TemplateAddinRibbon : CommonAddinRibbon
    {
        public TemplateAddinRibbon(int version) : base(version) { }

        /// <summary>
        /// Set by the host; while null, fill and clear stay disabled.
        /// </summary>
        public FieldTemplate FieldTemplate { get; set; }

        /// <summary>
        /// The prefix o is bound in the resource's name table but queried on both documents, so
        /// both must use the same customUI namespace; the imported ribbon node is deep-copied and
        /// prepended so it comes before the base's own children.
        /// </summary>
        public override string GetCustomUI(string ribbonID)
        {
            var baseXmlSource = base.GetCustomUI(ribbonID);
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.LoadXml(baseXmlSource);

            XmlDocument oXmlDoc2 = new XmlDocument();
            oXmlDoc2.LoadXml(GetResourceText("TemplateFields.DocumentTemplates.TemplateRibbon.xml"));

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(oXmlDoc2.NameTable);
            nsmgr.AddNamespace("o", @"http://schemas.microsoft.com/office/2009/07/customui");

            var importedNode = oXmlDoc.ImportNode(oXmlDoc2.SelectSingleNode(@"/o:customUI/o:ribbon", nsmgr), true);
            oXmlDoc.SelectSingleNode(@"/o:customUI", nsmgr).PrependChild(importedNode);

            return oXmlDoc.InnerXml;
        }

        private Microsoft.Office.Tools.CustomTaskPane _fieldPane;
        /// <summary>
        /// Setting moves the VisibleChanged subscription from the old pane to the new one, then
        /// applies the saved visibility, where only the exact registry text True shows the pane;
        /// the value must not be null, since the setter writes to it.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane FieldPane
        {
            get { return _fieldPane; }
            set
            {
                if (_fieldPane != null)
                    _fieldPane.VisibleChanged -= _fieldPane_VisibleChanged;
                _fieldPane = value;
                _fieldPane.Visible = AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.FieldPaneVisibility) == "True";
                _fieldPane.VisibleChanged += _fieldPane_VisibleChanged;
                InvalidateRibbon();
            }
        }

        private void _fieldPane_VisibleChanged(object sender, EventArgs e)
        {
            InvalidateRibbon();
        }

        /// <summary>
        /// Each call returns a new Bitmap; ids not listed get the run icon.
        /// </summary>
        public override Bitmap GetImage(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "btnStartTorlevia":
                    return new Bitmap(AlvaFen.Properties.Resources.RunTorlevia);
                case "btnSaveToTorlevia":
                    return OfficeDocument.GetSaveButtonIcon();
                case "btnErrorReport":
                    return new Bitmap(AlvaFen.Properties.Resources.send_error_16x16);
                case "btnAboutPlugin":
                    return new Bitmap(AlvaFen.Properties.Resources.About);
                case "btnGetHelp":
                    return new Bitmap(AlvaFen.Properties.Resources.Help);
                case "toggleBtnFieldPane":
                    return new Bitmap(TemplateFields.Properties.Resources.fields);
                case "btnFillTemplate":
                    return new Bitmap(TemplateFields.Properties.Resources.fill);
                case "btnSaveToTorleviaRib":
                    return new Bitmap(TemplateFields.Properties.Resources.save);
                case "btnAttachToSaleStep":
                    return new Bitmap(TemplateFields.Properties.Resources.icoOfficeAttach);
                case "btnCleanFieldTeamplates":
                    return new Bitmap(TemplateFields.Properties.Resources.ico_clear_template);
                default:
                    return new Bitmap(AlvaFen.Properties.Resources.RunTorlevia);
            };
        }


        /// <summary>
        /// Fill and clear need template fields in the active document; the document buttons need
        /// an open document. Any failure while checking leaves the control disabled.
        /// </summary>
        public override bool GetEnabled(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case "btnFillTemplate":
                    case "btnCleanFieldTeamplates":
                        return IsDocumentOpened() && FieldTemplate != null && FieldTemplate.IsFillEnabled();
                    case "btnSaveToTorleviaRib":
                    case "btnAttachToSaleStep":
                        return IsDocumentOpened();
                    default:
                        return base.GetEnabled(control);
                }
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(e, LogLevel.Warn);
            }
            return false;
        }

        /// <summary>
        /// Callback for plain buttons; every press is logged with its control id, and ids without a
        /// case do nothing.
        /// </summary>
        public void OnAction(IRibbonControl control)
        {
            LocalContent.GetLogger().LogIt(MethodBase.GetCurrentMethod().Name + " > " + "[ACTION: " + control.Id + "]", LogLevel.Info);
            switch (control.Id)
            {
                case "btnFillTemplate":
                    FillTemplateFromEntity();
                    break;

                // Attaching uses the shared save path with the sale stage as target.
                case "btnAttachToSaleStep":
                    SaveToTorlevia(control, SaveTo.Stage);
                    break;

                case "btnCleanFieldTeamplates":
                    ClearTemplateFields();
                    break;

                case "btnStartTorlevia":
                    AlvaFen.Utils.ProcessHooks.ShowTorlevia(IntPtr.Zero);
                    break;

                case "btnErrorReport":
                    ShowErrorReport();
                    break;

                case "btnAboutPlugin":
                    ShowAbout();
                    break;

                case "btnGetHelp":
                    // Help opens the localized text stored under urlHelp through the Windows Forms
                    // help call.
                    System.Windows.Forms.Help.ShowHelp(null, AlvaFen.LocalContent.GetLanguageHelper().GetText("urlHelp"));
                    break;
            }
        }

        /// <summary>
        /// The record is picked in the document manager's chooser; closing it without a choice
        /// leaves the template as it is.
        /// </summary>
        private void FillTemplateFromEntity()
        {
            DocumentManager.Page.EntitySelection selection = DocumentManager.MainWindow.ShowInSTAThread(null, null, null, DocumentManager.MainWindow.FunctionTargetType.ChooseEntity);
            if (selection == null || selection.SelectedItem == null)
                return;
            // A record picked on a root page is filled as its own kind.
            string entityName = selection.EntityName;
            if (entityName == "Addressbook")
                entityName = ((AlvaFen.Entities.VirtualEntities.AddressBook)selection.SelectedItem).IsAccount() ? "Account" : "Contact";
            else if (entityName == "Pipeline")
                entityName = ((AlvaFen.Entities.VirtualEntities.Opportunity)selection.SelectedItem).IsLeads() ? "Lead" : "Opportunity";
            FieldTemplate.FillTemplate(entityName, selection.SelectedItem.ID);
        }

        /// <summary>
        /// The fields are removed only after the user confirms.
        /// </summary>
        private void ClearTemplateFields()
        {
            // Invalidating afterwards makes Office re-query GetEnabled, so fill and clear turn off
            // once no fields remain.
            if (LocalContent.GetPopups().ShowMessageClearTemplates())
            {
                FieldTemplate.RemoveTemplateFields();
                InvalidateRibbon();
            }
        }

        private void ShowErrorReport()
        {
            // Shown modally; the call returns when the form closes.
            AlvaFen.Forms.ErrorReport errorReport = new AlvaFen.Forms.ErrorReport();
            errorReport.ShowDialog();
        }

        /// <summary>
        /// Shows the host's version and the version of the add-in assembly that derives from this
        /// ribbon.
        /// </summary>
        private void ShowAbout()
        {
            AlvaFen.Forms.formAbout formAbout = new AlvaFen.Forms.formAbout(outlookVersion.ToString(), GetType().Assembly.GetName().Version.ToString());
            formAbout.ShowDialog();
        }

        #region ToggleButton implementation
        /// <summary>
        /// Pressed only for the pane toggle while a pane is set and visible; errors and other ids
        /// read as not pressed.
        /// </summary>
        public bool GetPressed(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case "toggleBtnFieldPane":
                        return (FieldPane != null && FieldPane.Visible);
                }
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(e, LogLevel.Warn);
            }
            return false;
        }

        /// <summary>
        /// Flips the pane's current visibility rather than using pressed, then saves the new state
        /// to the registry value that the FieldPane setter reads back.
        /// </summary>
        public void OnActionToggle(IRibbonControl control, Boolean pressed)
        {
            switch (control.Id)
            {
                case "toggleBtnFieldPane":
                    if (FieldPane != null)
                    {
                        FieldPane.Visible = !FieldPane.Visible;
                        LocalContent.FieldPaneVisibility = _fieldPane.Visible;
                    }
                    break;
            };
            // Invalidates the whole ribbon so the toggle and the buttons are redrawn.
            this.ribbon.Invalidate();
        }
        #endregion

        /// <summary>
        /// Returns the whole text of the first manifest resource whose name equals resourceName
        /// ignoring case, or null when none matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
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
