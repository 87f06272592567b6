/*
 * Code-behind for a XAML control whose constructor only loads its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LoadingControl.Control
{
    public partial class Loader
    {
        public Loader()
        {
            InitializeComponent();
        }
    }
}
