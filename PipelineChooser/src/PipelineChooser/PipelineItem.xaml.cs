/*
 * A selectable tile that shows a pipeline's picture, name, active label and trial ribbon, passing
 * most values on to the inner pItemControler element. The constructor puts a ScaleTransform first
 * in LayoutRoot's render transform group. It also decodes two PNG resources as the normal and
 * hover shape images, with the normal one opaque and the hover one transparent. When the pointer
 * enters the grid, its margin shrinks, the two shape images crossfade and LayoutRoot zooms to 1.2;
 * leaving reverses each step. A mouse up on the root or the grid sets the IsSelected dependency
 * property to true.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Drawing.Imaging;
using PipelineChooser.Properties;

namespace PipelineChooser
{
    public partial class PipelineItem
    {
        /// <summary>
        /// Backing field for IsTrial, so that its setter can also switch the ribbon visibility.
        /// </summary>
        private bool isTrial;

        /// <summary>
        /// Registered without metadata, so it defaults to false and has no change callback; the
        /// mouse-up handlers only ever set it to true.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProp =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(PipelineItem));

        public PipelineItem()
        {
            InitializeComponent();
            
            //variables needed for menu item scaling
            TransformGroup transformGroup = new TransformGroup();
            // This transform must stay at index 0 of the group: DoScaling animates
            // RenderTransform.Children[0].ScaleX and ScaleY, so adding a child in front of it
            // would redirect or break the zoom.
            ScaleTransform scaleTransform = new ScaleTransform(1,1);
            transformGroup.Children.Add(scaleTransform);
            LayoutRoot.RenderTransform = transformGroup;
            MemoryStream inputStream = new MemoryStream();
            // The resource bitmap is encoded as PNG into a memory stream and rewound so WPF can
            // decode it; OnLoad caching decodes the whole image when the frame is created.
            Properties.Resources.pipeline_choose.Save(inputStream, ImageFormat.Png);
            inputStream.Position = 0;
            pItemControler.ShapeImage = BitmapFrame.Create(inputStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);


            inputStream = new MemoryStream();
            Properties.Resources.pipeline_choose_hover.Save(inputStream, ImageFormat.Png);
            inputStream.Position = 0;
            pItemControler.ShapeImageHover = BitmapFrame.Create(inputStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);


            // Starting state for the crossfade: normal shape fully shown, hover shape hidden;
            // entering and leaving animate these two in opposite directions.
            pItemControler.ShapeImageOpacity = 1;
            pItemControler.ShapeImageHoverOpacity = 0;
        }

        public bool IsSelected { get { return (bool)GetValue(IsSelectedProp); } set { SetValue(IsSelectedProp, value); } }

        public string NoImageText
        {
            get { return pItemControler.NoImageText;}
            set { pItemControler.NoImageText = value;}
        }

        public string TrialText
        {
            get { return pItemControler.RibbonContent; }
            set { pItemControler.RibbonContent = value; }
        }

        /// <summary>
        /// Write-only. Null or empty input loads the bundled placeholder and shows the no-image
        /// overlay; any other array is decoded directly as the picture.
        /// </summary>
        public byte[] PipelineImage
        {
            set
            {
                // Reset first so that a real image hides an overlay that an earlier empty value
                // made visible.
                pItemControler.NoImageVisibility = Visibility.Hidden; 
                MemoryStream inputStream = new MemoryStream();
                if (value == null || value.Count() == 0)
                {
                    Properties.Resources.no_image_pipeline_mini.Save(inputStream, ImageFormat.Png);
                    inputStream.Position = 0;
                    pItemControler.NoImageVisibility = Visibility.Visible;
                }
                else
                {
                    // Replaces the empty stream created above with one that wraps the array,
                    // already at position zero.
                    inputStream = new MemoryStream(value);
                }
                pItemControler.PipelineImage = BitmapFrame.Create(inputStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// The getter returns the text as displayed, so a long name comes back shortened rather
        /// than as it was set; the value must not be null, because cutLongName counts its
        /// characters.
        /// </summary>
        public string PipelineName
        {
            get { return lblPipelineName.Content.ToString(); }
            set { lblPipelineName.Content = cutLongName(value); }
        }

        /// <summary>
        /// Read only when ActiveText is set, so set it first; a later change does not refresh the
        /// label.
        /// </summary>
        public bool IsActive { get; set; }


        /// <summary>
        /// An inactive item stores an empty string, so its getter then returns empty whatever text
        /// was passed in.
        /// </summary>
        public string ActiveText
        {
            set { lblActiveText.Content = IsActive ? value : string.Empty; }
            get { return (string)lblActiveText.Content; }
        }
        
        public bool IsTrial
        {
            get { return isTrial; }
            set
            {
                isTrial = value;
               // Hidden keeps the ribbon's layout space, unlike Collapsed.
               pItemControler.TrialVisibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string DbGuid { get; set; }

        /// <summary>
        /// Names of 28 or more characters keep their first 25 plus "...", so a 30-character name
        /// becomes 28 characters and a 27-character name is left as is.
        /// </summary>
        private string cutLongName(string inputString)
        {
            if (inputString.Count() >= 28)
            {
                inputString = inputString.Substring(0, 25) + "...";
            }

            return inputString;
        }
        
        private void LayoutRoot_MouseEnter_1(object sender, MouseEventArgs e)
        {
        }

        private void LayoutRoot_MouseLeave_1(object sender, MouseEventArgs e)
        {
        }

        private void LayoutRoot_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            IsSelected = true;
        }

        /// <summary>
        /// Each call builds a new storyboard that drives ScaleX and ScaleY together from zoomFrom
        /// to zoomTo, with a bounce or exponential ease-out.
        /// </summary>
        private void DoScaling(double zoomFrom, double zoomTo, int duration = 200, bool useBounce = false)
        {
            Storyboard storyboard = new Storyboard();
            // The storyboard finds its target by name in this control's name scope, so LayoutRoot
            // is registered under its own name.
            RegisterName(LayoutRoot.Name, LayoutRoot);

            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            scaleXAnimation.Duration = TimeSpan.FromMilliseconds(duration);
            scaleXAnimation.From = zoomFrom;
            scaleXAnimation.To = zoomTo;
                
            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            scaleYAnimation.Duration = TimeSpan.FromMilliseconds(duration);
            scaleYAnimation.From = zoomFrom;
            scaleYAnimation.To = zoomTo;

            if (useBounce)
            {
                BounceEase bounce = new BounceEase();
                bounce.EasingMode = EasingMode.EaseOut;

                scaleXAnimation.EasingFunction = bounce;
                scaleYAnimation.EasingFunction = bounce;
            }
            else
            {
                ExponentialEase expo = new ExponentialEase();
                expo.EasingMode = EasingMode.EaseOut;

                scaleXAnimation.EasingFunction = expo;
                scaleYAnimation.EasingFunction = expo;
            }

            storyboard.Children.Add(scaleXAnimation);
            storyboard.Children.Add(scaleYAnimation);

            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("RenderTransform.Children[0].ScaleX"));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("RenderTransform.Children[0].ScaleY"));
            Storyboard.SetTargetName(scaleXAnimation, LayoutRoot.Name);
            Storyboard.SetTargetName(scaleYAnimation, LayoutRoot.Name);

            storyboard.Completed += (s, e) =>
                                        {
                                         
                                        };

            // Begin(this) resolves target names against this control. Because From is set, an
            // interrupting animation jumps: leaving halfway through the zoom-in snaps the scale to
            // 1.2 and then shrinks it to 1.
            storyboard.Begin(this);
        }

        /// <summary>
        /// Animates one double property of pItemControler, named by dpp, with a 200 ms exponential
        /// ease-out by default; dpp must be a double property of that control.
        /// </summary>
        void OpacityAnim(double from, double to, DependencyProperty dpp, int duration = 200)
        {
            Storyboard storyboard = new Storyboard();
            RegisterName(pItemControler.Name, pItemControler);
            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            scaleXAnimation.Duration = TimeSpan.FromMilliseconds(duration);
            scaleXAnimation.From = from;
            scaleXAnimation.To = to;
            ExponentialEase expo = new ExponentialEase();
            expo.EasingMode = EasingMode.EaseOut;

            scaleXAnimation.EasingFunction = expo;

            storyboard.Children.Add(scaleXAnimation);

            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(dpp));
            Storyboard.SetTargetName(scaleXAnimation, pItemControler.Name);
       
            storyboard.Completed += (s, e) =>
            {

            };

            storyboard.Begin(this);
        }

        /// <summary>
        /// The handler must be attached to a Grid, otherwise grid is null and setting its Margin
        /// throws.
        /// </summary>
        private void enterGrid_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            LayoutRoot_MouseLeave_1(sender, e);
            // The zoom-out takes 400 ms, twice the zoom-in, while both fades take 200 ms.
            DoScaling(1.2, 1,400, false);
            OpacityAnim(1, 0,PipelineItemControler.ShapeImageHoverOpacityProperty,200);
            OpacityAnim(0, 1, PipelineItemControler.ShapeImageOpacityProperty,200);
            // Restores margins that are 10 larger on every side than the hover margin, for example
            // left 20 to 30 and top 4 to 14.
            grid.Margin = new Thickness(30, 14, 30, 25);
      
        }

        private void enterGrid_OnMouseEnter(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            // While hovered the margin shrinks by 10 on each side, so the grid grows along with
            // the 1.2 zoom.
            grid.Margin = new Thickness(20, 4, 20, 15);
            LayoutRoot_MouseEnter_1(sender, e);
            OpacityAnim(0, 1, PipelineItemControler.ShapeImageHoverOpacityProperty, 200);
            OpacityAnim(1, 0, PipelineItemControler.ShapeImageOpacityProperty, 200);

            DoScaling(1, 1.2, 200, false);
        }

        /// <summary>
        /// Selection happens on mouse up over the grid just as over the root; nothing here sets it
        /// back to false.
        /// </summary>
        private void EnterGrid_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsSelected = true;
        }
    }
}
