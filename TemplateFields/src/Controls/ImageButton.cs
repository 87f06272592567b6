using System.Windows.Controls;

namespace TemplateFields.Controls
{
    /// <summary>
    /// Button of the field panel (pipeline change, reconnect); its content is set from code.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
