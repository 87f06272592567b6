/*
 * Keeps a field task pane for Excel workbooks, pairing each pane with its workbook in a list, and
 * ties Excel's workbook events to that pane and to the ribbon. When a workbook is activated, its
 * pane is found or created and its field panel is wired into Globals and the ribbon. A close is
 * detected as a before-close flag followed by a deactivate, which removes and disposes the pane.
 * Excel version 14 and older uses one shared pane, created only when the first workbook opens. The
 * event handlers call Globals.Ribbon, so the ribbon object must exist before workbook events
 * arrive.
 */
using System.Collections.Generic;
using System.Linq;
using Office = Microsoft.Office.Core;
using System;

namespace ExcelPlugin
{
    internal partial class PluginInit
    {
        /// <summary>
        /// Set when the ribbon object is created; 14 or lower, including the default 0, selects the
        /// single shared pane path.
        /// </summary>
        private int AppVersion;

        /// <summary>
        /// Set by the before-close handler and read by the next deactivate, so a workbook is
        /// handled as closed only once Excel deactivates it after the close request.
        /// </summary>
        private bool isClosing = false;

        /// <summary>
        /// Lookups in this list match by workbook Name.
        /// </summary>
        private List<WorkbookToPane> pairedpanes = new List<WorkbookToPane>();

        public PluginInit(object ThisAddIn)
        {
            Globals.ThisAddIn = ThisAddIn;
            dynamic addIn = ThisAddIn;
            // The host's language fixes the one the texts are shown in.
            AlvaFen.LocalContent.GetLCID((int)addIn.lcid);
            Globals.CustomTaskPanes = addIn.CustomTaskPanes;
            // Globals.application reads the application from Globals.ThisAddIn, so these
            // subscriptions must follow the assignment above.
            Globals.application.WorkbookActivate += application_WorkbookActivate;
            Globals.application.WorkbookDeactivate += application_WorkbookDeactivate;
            Globals.application.WorkbookBeforeClose += application_WorkbookBeforeClose;
            Globals.application.WorkbookBeforeSave += application_WorkbookBeforeSave;
        }

        private void application_WorkbookDeactivate(Microsoft.Office.Interop.Excel.Workbook Wb)
        {
            // A deactivate without a preceding close request is just a switch to another workbook
            // and leaves the pane alone.
            if (isClosing)
            {
                onClose(Wb);
            }
            isClosing = false;
        }

        private void onClose(Microsoft.Office.Interop.Excel.Workbook Wb)
        {
            try
            {
                RemovePane(Wb);
                Globals.Ribbon.InvalidateRibbon();
                LocalContent.RemoveDBAccess(true);
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }
        }

        private void application_WorkbookBeforeSave(Microsoft.Office.Interop.Excel.Workbook Wb, bool SaveAsUI, ref bool Cancel)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        public void ActivatePane(Microsoft.Office.Interop.Excel.Workbook Wb)
        {
            isClosing = false;
            Microsoft.Office.Tools.CustomTaskPane _pane = null;
            // New panes take the last visibility the user chose, and any later change is stored
            // back so the next pane opens the same way.
            Action iniPane = () =>
            {
                _pane = AddPane();
                _pane.Width = LocalContent.DeafultOfficePaneWidth;
                _pane.Visible = LocalContent.FieldPaneVisibility;
                _pane.VisibleChanged += (s, e) =>
                {
                    LocalContent.FieldPaneVisibility = (s as Microsoft.Office.Tools.CustomTaskPane).Visible;
                };
                pairedpanes.Add(new WorkbookToPane() { Wb = Wb, Pane = _pane });
            };
            // With one workbook open and no pane yet, the shared pane is built; later activations
            // return below without calling initializeFieldPanel again, so the shared pane keeps
            // its panel.
            if (AppVersion <= 14 && Globals.application.Workbooks.Count == 1 && pairedpanes.Count == 0)
            {
                iniPane();
                initializeFieldPanel(_pane);
            }

            if (AppVersion <= 14) return;

            // Each entry without a workbook is given the incoming one; if there are several, the
            // pane of the last such entry is the one used.
            if (pairedpanes.Any(x => x.Wb == null) && Wb != null)
            {
                for (int i = 0; i < pairedpanes.Count; i++)
                {
                    if (pairedpanes[i].Wb == null)
                    {
                        pairedpanes[i].Wb = Wb;
                        _pane = pairedpanes[i].Pane;
                    }
                }
            }
            else if (!pairedpanes.Any(x => x.Wb.Name == Wb.Name)) iniPane();
            else
            {
                // The workbook already has a pane, so it is reused and its panel keeps its fields.
                _pane = pairedpanes.Where(x => x.Wb.Name == Wb.Name).Select(x => x.Pane).FirstOrDefault();
            }
            initializeFieldPanel(_pane);
        }

        /// <summary>
        /// Points Globals and the ribbon at the pane's field panel. A panel gets its field template
        /// and its data bind only the first time, so a pane shown again keeps its fields.
        /// </summary>
        private void initializeFieldPanel(Microsoft.Office.Tools.CustomTaskPane pane)
        {
            Globals.FieldPane = pane;
            // The cast holds for panes made by AddPane, whose control is a FieldPanelContainer.
            Globals.FieldContainer = (TemplateFields.Controls.FieldPanelContainer)pane.Control;
            Globals.FieldPanelControl = Globals.FieldContainer.FieldPanel;
            if (Globals.FieldPanelControl.FieldtemplateStore == null)
            {
                ExcelFieldTemplate excelFieldTemplate = new ExcelFieldTemplate(Globals.application);
                excelFieldTemplate.AfterFieldAdded += excelFieldTemplate_AfterFieldAdded;
                Globals.FieldPanelControl.FieldtemplateStore = excelFieldTemplate;
                Globals.FieldPanelControl.BindData();
            }
            Globals.Ribbon.FieldPane = pane;
            Globals.Ribbon.FieldTemplate = Globals.FieldPanelControl.FieldtemplateStore;
        }

        public Microsoft.Office.Tools.CustomTaskPane AddPane()
        {
            // The pane title comes from the language helper text "tpnTemplateFields", in the
            // language chosen at construction.
            return Globals.CustomTaskPanes.Add(new TemplateFields.Controls.FieldPanelContainer(), AlvaFen.LocalContent.GetLanguageHelper().GetControlText("tpnTemplateFields"));
        }

        public void RemovePane(Microsoft.Office.Interop.Excel.Workbook Wb)
        {
            if (AppVersion <= 14)
            {
                // The shared pane stays while other workbooks are open; it is removed only with
                // the last one, and it is taken from index 0 of both lists as the only pane.
                if (Globals.application.Workbooks.Count > 1) return;
                var tempPanel = pairedpanes[0].Pane;
                pairedpanes.RemoveAt(0);
                Globals.CustomTaskPanes.RemoveAt(0);

                //remove panelcontrol from the memory
                var fieldPanelContainerItem = (TemplateFields.Controls.FieldPanelContainer)tempPanel.Control;
                // The panel is freed before its control and pane are disposed.
                fieldPanelContainerItem.FieldPanel.FreeIt();
                DisposePane(tempPanel);
            }
            else
            {
                // A workbook without a paired pane is ignored.
                if (pairedpanes.Any(x => x.Wb.Name == Wb.Name))
                {
                    var tempPanel = pairedpanes.Where(x => x.Wb.Name == Wb.Name).FirstOrDefault();
                    pairedpanes.Remove(tempPanel);
                    Globals.CustomTaskPanes.Remove(tempPanel.Pane);

                    //remove panelcontrol from the memory
                    var fieldPanelContainerItem = (TemplateFields.Controls.FieldPanelContainer)tempPanel.Pane.Control;
                    fieldPanelContainerItem.FieldPanel.FreeIt();
                    DisposePane(tempPanel.Pane);
                }
            }
        }

        private void application_WorkbookBeforeClose(Microsoft.Office.Interop.Excel.Workbook Wb, ref bool Cancel)
        {
            isClosing = true;
        }

        
        private void application_WorkbookActivate(Microsoft.Office.Interop.Excel.Workbook Wb)
        {            
            ActivatePane(Wb);
            Globals.Ribbon.InvalidateRibbon();
        }

        private void excelFieldTemplate_AfterFieldAdded(object sender, EventArgs e)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            // Database access is removed and the lock released before the COM application
            // reference is let go.
            LocalContent.RemoveDBAccess(true);
            AlvaFen.LocalContent.ForceUnlockTorlevia();
            this.DisposeCom();
        }

        public  Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject(int version)
        {
            AppVersion = version;
            Globals.Ribbon = new Excel.Ribbon(version);
            return Globals.Ribbon;
        }

        public void DisposeCom()
        {
            Microsoft.Office.Interop.Excel.Application oldApp = Globals.application;
            // Releases the reference just read from Globals.application; the field keeps no copy
            // to clear.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(oldApp);
            oldApp = null;
            GC.Collect();
        }

        public void DisposePane(Microsoft.Office.Tools.CustomTaskPane pane)
        {
            try
            {
                // Hiding is tried on its own, so a failure here still lets the control and pane be
                // disposed below.
                pane.Visible = false;
            }
            catch (System.Exception x)
            {
                AlvaFen.LocalContent.GetLogger().LogIt(x, NLog.LogLevel.Error);
            }

            try
            {
                var tempControl = pane.Control;
                tempControl.Dispose();
                tempControl = null;

                pane.Dispose();
                pane = null;
            }
            catch (System.Exception x)
            {
                AlvaFen.LocalContent.GetLogger().LogIt(x, NLog.LogLevel.Error);
            }

            // Collecting, waiting for finalizers, then collecting again also reclaims objects that
            // become unreachable only after their finalizers run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private class WorkbookToPane
        {
            /// <summary>
            /// May be null; ActivatePane gives such an entry the next activated workbook.
            /// </summary>
            public Microsoft.Office.Interop.Excel.Workbook Wb { get; set; }
            public Microsoft.Office.Tools.CustomTaskPane Pane { get; set; }
        }
    }
}
