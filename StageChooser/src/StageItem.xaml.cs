using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace StageChooser
{
    /// <summary>
    /// One sales stage in the chooser's list. The stages are stacked, so the first one is rounded
    /// at the top, the last one at the bottom, and the ones after the first join the one above.
    /// A click selects the stage while mouse events are enabled.
    /// </summary>
    public partial class StageItem
    {
        /// <summary>
        /// Registered as "IsSelected" with no metadata, so it starts false. Clicks only ever set it
        /// to true.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProp =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(StageItem));

        private static readonly Brush normalBrush = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0));
        private static readonly Brush hoverBrush = new SolidColorBrush(Color.FromRgb(0xD6, 0xE8, 0xF8));

        private bool mouseEventsEnabled = true;
        private int count;
        private string percantage;
        private bool isFirst;
        private bool isLast;
        private bool isMiddle;

        public StageItem()
        {
            InitializeComponent();
        }

        public bool IsSelected { get { return (bool)GetValue(IsSelectedProp); } set { SetValue(IsSelectedProp, value); } }

        /// <summary>
        /// Position in the list, shown in front of the name.
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                count = value;
                lblCount.Text = value.ToString();
            }
        }

        public string StageName
        {
            get { return lblStageName.Text; }
            set { lblStageName.Text = value; }
        }

        public string StageID { get; set; }

        /// <summary>
        /// The stage's probability as text; shown with a percent sign when there is one.
        /// </summary>
        public string Percantage
        {
            get { return percantage; }
            set
            {
                percantage = value;
                lblPercentage.Text = string.IsNullOrEmpty(value) ? string.Empty : value + " %";
            }
        }

        public int Order { get; set; }

        public bool IsFirst
        {
            get { return isFirst; }
            set { isFirst = value; setShape(); }
        }

        public bool IsLast
        {
            get { return isLast; }
            set { isLast = value; setShape(); }
        }

        public bool IsMiddle
        {
            get { return isMiddle; }
            set { isMiddle = value; setShape(); }
        }

        /// <summary>
        /// Off, the stage neither highlights nor can be selected, as when it only shows the chosen
        /// stage.
        /// </summary>
        public void EnableMouseEvents(bool enable)
        {
            mouseEventsEnabled = enable;
            Cursor = enable ? Cursors.Hand : null;
            shape.Background = normalBrush;
        }

        private void setShape()
        {
            shape.CornerRadius = new CornerRadius(isFirst ? 6 : 0, isFirst ? 6 : 0, isLast ? 6 : 0, isLast ? 6 : 0);
            shape.BorderThickness = new Thickness(1, isMiddle || isLast ? 0 : 1, 1, 1);
        }

        private void LayoutRoot_MouseEnter(object sender, MouseEventArgs e)
        {
            if (mouseEventsEnabled)
                shape.Background = hoverBrush;
        }

        private void LayoutRoot_MouseLeave(object sender, MouseEventArgs e)
        {
            shape.Background = normalBrush;
        }

        private void LayoutRoot_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mouseEventsEnabled)
                IsSelected = true;
        }
    }
}
