/*
 * Connects the add-in to Word's events and keeps one field task pane per document window. The
 * constructor stores the add-in object and subscribes to window activation and quit; each
 * activation finds or creates the window's pane, gives a new panel its WordFieldTemplate, and
 * points Globals and the ribbon at that pane. Document close and content-control deletion refresh
 * the ribbon, and quitting with one document or fewer removes and disposes every pane. Shutdown
 * releases database access and the COM objects held in Globals.
 */
using Microsoft.Office.Interop.Word;
using AlvaFen;
using System;
using System.Windows.Forms;
using TemplateFields;
using TemplateFields.Controls;

namespace WordPlugin
{
    partial class PluginInit
    {
        public Microsoft.Office.Tools.CustomTaskPane customtaskpane;
        public PluginInit(dynamic ThisAddIn)

        {
            // Must come first, since Globals.application reads the application through ThisAddIn.
            Globals.ThisAddIn = ThisAddIn;
            // The host's language fixes the one the texts are shown in.
            AlvaFen.LocalContent.GetLCID((int)ThisAddIn.lcid);
            Globals.CustomTaskPanes = ThisAddIn.CustomTaskPanes;
            Globals.application.WindowActivate += application_WindowActivate;
            ((ApplicationEvents4_Event)Globals.application).Quit += PluginInit_Quit;
        }
        private void PluginInit_Quit()
        {
            // Panes are torn down only when one document or none is left open.
            if (Globals.application.Documents.Count <= 1)
            {
                // The index is reset to 0 on every pass, so each pass takes the first remaining
                // pane; with three panes the loop runs three times and stops when Count reaches
                // zero.
                for (int ctpIndex = 0; ctpIndex < Globals.CustomTaskPanes.Count; ctpIndex = 0)
                {
                    try
                    {
                        Microsoft.Office.Tools.CustomTaskPane ctp = Globals.CustomTaskPanes[ctpIndex];
                        Globals.CustomTaskPanes.Remove(ctp);
                        Globals.FieldPanelControl.FreeIt();
                        DisposePane(ctp);
                    }
                    catch (Exception ex)
                    {
                        LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Errors are logged here rather than thrown back into Word's event call.
        /// </summary>
        private void application_WindowActivate(Microsoft.Office.Interop.Word.Document Doc, Microsoft.Office.Interop.Word.Window Wn)
        {
            try
            {
                activateTemplatePane(Wn);

            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }
        }
        /// <summary>
        /// Finds the window's pane or creates one, then points the current document, Globals and
        /// the ribbon at it. A panel gets its field template and its data bind only the first time.
        /// </summary>
        private void activateTemplatePane(Window Wn)
        {
            customtaskpane = GetActiveCustomTaskPane(Wn);
            if (customtaskpane == null)
            {
                // A new pane gets the localized title, the default width and a VisibleChanged
                // handler; subscribing only on creation keeps each pane at one handler.
                customtaskpane = Globals.CustomTaskPanes.Add(new FieldPanelContainer(), AlvaFen.LocalContent.GetLanguageHelper().GetControlText("tpnTemplateFields"));
                customtaskpane.Width = LocalContent.DeafultOfficePaneWidth;
                customtaskpane.VisibleChanged += customtaskpane_VisibleChanged;
            }
            Globals.FieldPane = customtaskpane;
            Globals.FieldContainer = (FieldPanelContainer)customtaskpane.Control;
            Globals.FieldPanelControl = Globals.FieldContainer.FieldPanel;
            if (Globals.FieldPanelControl.FieldtemplateStore == null)
            {
                WordFieldTemplate wordFieldTemplate = new WordFieldTemplate(Globals.application);
                // Each field added through this template refreshes the ribbon.
                wordFieldTemplate.AfterFieldAdded += wordFieldTemplate_AfterFieldAdded;
                Globals.FieldPanelControl.FieldtemplateStore = wordFieldTemplate;
                Globals.FieldPanelControl.BindData();
            }

            // Removed before added, so a document activated again gets each event once.
            Globals.currentDocument = Globals.application.ActiveDocument;
            ((DocumentEvents2_Event)Globals.currentDocument).Close -= currentDocument_CloseEvent;
            ((DocumentEvents2_Event)Globals.currentDocument).Close += currentDocument_CloseEvent;
            Globals.currentDocument.ContentControlBeforeDelete -= currentDocument_ContentControlBeforeDelete;
            Globals.currentDocument.ContentControlBeforeDelete += currentDocument_ContentControlBeforeDelete;

            // The ribbon is pointed at the active window's template and pane, so its commands act
            // on that window.
            Globals.Ribbon.FieldTemplate = Globals.FieldPanelControl.FieldtemplateStore;
            Globals.Ribbon.FieldPane = customtaskpane;
        }
        private void customtaskpane_VisibleChanged(object sender, EventArgs e)
        {
            LocalContent.FieldPaneVisibility = (sender as Microsoft.Office.Tools.CustomTaskPane).Visible;
        }
        /// <summary>
        /// Gets the active CustomTaskPane on the Window
        /// </summary>
        private static Microsoft.Office.Tools.CustomTaskPane GetActiveCustomTaskPane(Window Wn)
        {
            // Matches panes by window; a pane whose Window throws a COM error is skipped and the
            // search moves on, with one error code left unlogged.
            foreach (Microsoft.Office.Tools.CustomTaskPane ctp in Globals.CustomTaskPanes)
            {
                try
                {
                    if (ctp.Window == Wn)
                    {
                        return ctp;
                    }
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    if (ex.ErrorCode != -2146827864)
                    {
                        LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                    }
                }
            }
            return null;
        }
        private void wordFieldTemplate_AfterFieldAdded(object sender, EventArgs e)
        {
            Globals.Ribbon.InvalidateRibbon();
        }
        private void currentDocument_CloseEvent()
        {
            // Closing a document refreshes the ribbon and drops database access through
            // LocalContent.
            Globals.Ribbon.InvalidateRibbon();
            LocalContent.RemoveDBAccess(true);
        }
        private void currentDocument_ContentControlBeforeDelete(ContentControl OldContentControl, bool InUndoRedo)
        {
            try
            {
                // Refreshed before the control goes so the ribbon re-reads its state; a failure is
                // only logged.
                Globals.Ribbon.InvalidateRibbon();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }
        }
        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            // Database access is released and the lock undone before the COM objects go.
            LocalContent.RemoveDBAccess(true);
            LocalContent.ForceUnlockTorlevia();
            DisposeCom();
        }

        public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject(int version)
        {
            // Office calls this to get the ribbon; Globals keeps it so panes, templates and
            // document events can invalidate it.
            Globals.Ribbon = new Word.Ribbon(version);
            return Globals.Ribbon;
        }
        public void DisposeCom()
        {
            try
            {
                try
                {
                    // Disposal errors are ignored; the finally block nulls the collection whether
                    // or not Dispose succeeded.
                    Globals.CustomTaskPanes.Dispose();
                }
                catch
                {
                }
            }
            finally
            {
                Globals.CustomTaskPanes = null;
            }
            Microsoft.Office.Interop.Word.Application tApp = Globals.application;
            try
            {
                // The current document and the application wrappers are released separately, each
                // ignoring its own failure.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(Globals.currentDocument);
            }
            catch
            {
            }
            try
            {
                
                System.Runtime.InteropServices.Marshal.ReleaseComObject(tApp);
            }
            catch
            {
            }
            tApp = null;
            // Collecting and then waiting for finalizers lets the released wrappers be finalized
            // before shutdown ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        public void DisposePane(Microsoft.Office.Tools.CustomTaskPane pane)
        {
            try
            {
                // Hiding and disposing are in separate try blocks, so a failure to hide still lets
                // the control and pane be disposed.
                pane.Visible = false;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }
            try
            {
                UserControl uc = (UserControl)pane.Control;
                uc.Dispose();
                uc = null;
                pane.Dispose();
                pane = null;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            // The second collection reclaims objects that the finalizers just run have freed.
            System.GC.Collect();
        }
    }
}
