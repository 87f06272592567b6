using System.Windows.Controls;

namespace StageChooser.Controls
{
    /// <summary>
    /// The button type the stage chooser's XAML places; the window sets its Content and
    /// Visibility as on any button.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
