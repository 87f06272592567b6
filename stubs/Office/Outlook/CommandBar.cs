// Stand-in for Office's CommandBar (Microsoft.Office.Core), the menu that Outlook passes along
// with the attachment context-menu event. The add-in only receives it and reads nothing from it.
namespace Microsoft.Office.Core
{
    public class CommandBar
    {
    }
}
