// Stand-in for Office's CommandBar (Microsoft.Office.Core), the menu that Outlook passes along
// with the attachment context-menu event. The add-in only receives it and reads nothing from it.
// Compiled into the Outlook add-ins only (OUTLOOK_STANDIN), together with 003's own Outlook
// declarations; the Office stand-in assembly in the folder above leaves it out.
#if OUTLOOK_STANDIN
namespace Microsoft.Office.Core
{
    public class CommandBar
    {
    }
}
#endif
