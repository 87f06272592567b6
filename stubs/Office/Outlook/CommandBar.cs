// Stand-in for Office's CommandBar (Microsoft.Office.Core), the menu that Outlook passes along
// with the attachment context-menu event. The add-in only receives it and reads nothing from it.
// Compiled into the Outlook add-ins only (their project files include it), together with OutlookPlugin's
// own Outlook declarations; the Office stand-in assembly in the folder above leaves it out.
namespace Microsoft.Office.Core
{
    public class CommandBar
    {
    }
}
