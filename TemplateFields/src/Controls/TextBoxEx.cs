using System.Windows.Controls;

namespace TemplateFields.Controls
{
    /// <summary>
    /// Search box of the field panel; the panel filters its fields on TextChanged.
    /// </summary>
    public class TextBoxEx : TextBox
    {
    }
}
