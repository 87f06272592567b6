using System.Windows.Controls;

namespace DocumentManager.Forms
{
    /// <summary>
    /// The button type the document manager's windows place in their XAML; callers set its
    /// Content, IsEnabled and Visibility as on any button.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
