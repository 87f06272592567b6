/*
 * A WPF user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TemplateFields.Controls
{
    public partial class Loader : UserControl
    {
        public Loader()
        {
            // This builds the XAML-defined visual tree; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
