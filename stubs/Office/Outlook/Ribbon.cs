// Stand-in for the ribbon objects Outlook hands to the add-in's ribbon callbacks: the control a
// callback receives and the ribbon given to the onLoad callback. They implement the add-in's own
// declarations of IRibbonControl and IRibbonUI (OutlookPlugin/src/Microsoft/Office/Core/Office.cs), which
// are embedded interop types that a host cannot compile against: a host creates these by name.
// Compiled into the Outlook add-ins only (their project files include it), together with OutlookPlugin's
// own Outlook declarations; the Office stand-in assembly in the folder above leaves it out.
using Microsoft.Office.Core;

namespace Microsoft.Office.StandIn
{
    public class OutlookRibbonControl : IRibbonControl
    {
        public OutlookRibbonControl(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// Counts the add-in's requests to query its callbacks again.
    /// </summary>
    public class OutlookRibbonUI : IRibbonUI
    {
        public int InvalidateCount { get; private set; }

        public void Invalidate()
        {
            InvalidateCount++;
        }
    }
}
