using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using AlvaFen.Utils;

namespace OutlookPlugin.Outlook2010
{
    /// <summary>
    /// The add-in's parts of Outlook's window: the task pane that holds the desktop application's
    /// pane movie (docked left or right, shown or hidden as last chosen), the switches that enable
    /// the ribbon's controls, and the tray icon that reports synchronization.
    /// </summary>
    public class OutlookGUICustomizations
    {
        private readonly CustomTaskPane pane;
        private MsoCTPDockPosition storedPosition;

        /// <summary>
        /// Without a pane container (no pane movie) no task pane is created.
        /// </summary>
        public OutlookGUICustomizations(ref CustomTaskPaneCollection customTaskPanes, dynamic flashContainer, Microsoft.Office.Interop.Outlook.Application application)
        {
            RegistryHelper registry = AlvaFen.LocalContent.GetRegistryHelper();

            ManualSync = new AlvaFen.SyncPanel.SyncPanel();

            int position;
            storedPosition = int.TryParse(registry.ReadValue(RegistryHelper.RegistryKeyType.PanePosition), out position)
                ? (MsoCTPDockPosition)position
                : MsoCTPDockPosition.msoCTPDockPositionRight;
            bool visible;
            if (!bool.TryParse(registry.ReadValue(RegistryHelper.RegistryKeyType.PaneVisibility), out visible))
                visible = true;

            if (flashContainer != null && customTaskPanes != null)
            {
                UserControl container = flashContainer;
                pane = customTaskPanes.Add(container, AlvaFen.LocalContent.GetLanguageHelper().GetControlText("tpnTorlevia"));
                SetPanePosition(storedPosition);
                pane.Visible = visible;
                // Closing the pane with its own close button is remembered like the ribbon's
                // hide button, and the ribbon's pane buttons follow.
                pane.VisibleChanged += (sender, e) =>
                {
                    registry.WriteKeyValue(RegistryHelper.RegistryKeyType.PaneVisibility, pane.Visible.ToString());
                    invalidateRibbon();
                };
            }
        }

        public bool EnabledDefaultRibbonControls { get; private set; }

        public bool EnabledActionRibbonControls { get; private set; } = true;

        /// <summary>
        /// The tray icon of the synchronization (an AlvaFen.SyncPanel.SyncPanel).
        /// </summary>
        public Component ManualSync { get; private set; }

        public bool IsPaneVisible
        {
            get { return isPaneVisible(); }
        }

        /// <summary>
        /// Where the pane is docked; without a pane, the position last chosen.
        /// </summary>
        public MsoCTPDockPosition PanePosition
        {
            get { return pane != null ? (MsoCTPDockPosition)Convert.ToInt32(((dynamic)pane).DockPosition) : storedPosition; }
        }

        public bool isPaneVisible()
        {
            return pane != null && pane.Visible;
        }

        /// <summary>
        /// The controls that need the pipeline databases.
        /// </summary>
        public void EnableDefaultRibbonControls(bool enable)
        {
            EnabledDefaultRibbonControls = enable;
            invalidateRibbon();
        }

        /// <summary>
        /// The controls that act on items; they are switched off while a synchronization runs.
        /// </summary>
        public void EnableRibbonActionControls(bool enable)
        {
            EnabledActionRibbonControls = enable;
            invalidateRibbon();
        }

        public void SetPanePosition(MsoCTPDockPosition position)
        {
            storedPosition = position;
            if (pane != null)
            {
                dynamic taskPane = pane;
                taskPane.DockPosition = sameEnum(taskPane.DockPosition, (int)position);
            }
        }

        public void SetPaneVisibility(bool visible)
        {
            if (pane != null)
                pane.Visible = visible;
        }

        /// <summary>
        /// The pane's dock position is of the task-pane library's own Office core enumeration,
        /// not of the add-in's MsoCTPDockPosition; both have the same numbers, so the value is
        /// passed over by number into the pane's own type.
        /// </summary>
        private static T sameEnum<T>(T current, int value)
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        private static void invalidateRibbon()
        {
            if (RibbonBase._ribbonBase != null)
                RibbonBase._ribbonBase._invalidate();
        }
    }
}
