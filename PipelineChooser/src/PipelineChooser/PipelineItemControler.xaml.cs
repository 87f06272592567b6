/*
 * A control with no logic of its own that holds the values its look displays: the pipeline
 * picture, two shape images with separate opacities for a hover crossfade, shape size, background
 * sources, no-image text and visibility, and trial ribbon text and visibility. Every property is
 * registered without metadata. Unset values therefore read as the type default: null for images,
 * brushes and strings, 0.0 for doubles, Visible for Visibility. No change callbacks run.
 * PipelineItem fills these through its pItemControler element and animates both opacity properties
 * directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace PipelineChooser
{


    /// <summary>
    /// Templated control holding dependency properties for the pipeline item images, no-image text and trial ribbon
    /// </summary>
    public class PipelineItemControler : Control
    {
        /// <summary>
        /// No default image is supplied, so an unset source reads as null.
        /// </summary>
        public static readonly DependencyProperty ImageBGSourceProperty =
            DependencyProperty.Register("ImageBGSource", typeof(System.Windows.Media.ImageSource), typeof(PipelineItemControler));

        public static readonly DependencyProperty ImageBRSourceProperty =
            DependencyProperty.Register("ImageBRSource", typeof(System.Windows.Media.ImageSource), typeof(PipelineItemControler));

        public static readonly DependencyProperty BaseBackgroundProperty =
            DependencyProperty.Register("BaseBackground", typeof(System.Windows.Media.Brush), typeof(PipelineItemControler));

        public static readonly DependencyProperty PipelineImageProperty =
            DependencyProperty.Register("PipelineImage", typeof(System.Windows.Media.ImageSource), typeof(PipelineItemControler));

        public static readonly DependencyProperty TrialVisibilityProperty =
            DependencyProperty.Register("TrialVisibility", typeof(System.Windows.Visibility), typeof(PipelineItemControler));

        public static readonly DependencyProperty RibbonContentProperty =
            DependencyProperty.Register("RibbonContent", typeof(string), typeof(PipelineItemControler));

        public static readonly DependencyProperty NoImageTextProperty =
            DependencyProperty.Register("NoImageText", typeof(string), typeof(PipelineItemControler));



        public static readonly DependencyProperty ShapeImageProperty =
            DependencyProperty.Register("ShapeImage", typeof(System.Windows.Media.ImageSource), typeof(PipelineItemControler));


        public static readonly DependencyProperty ShapeImageHoverProperty =
            DependencyProperty.Register("ShapeImageHover", typeof(System.Windows.Media.ImageSource), typeof(PipelineItemControler));

        /// <summary>
        /// Width and height read as 0.0 until something sets them; PipelineItem does not.
        /// </summary>
        public static readonly DependencyProperty ShapeImageWidthProperty =
            DependencyProperty.Register("ShapeImageWidth", typeof(double), typeof(PipelineItemControler));
            
        public static readonly DependencyProperty ShapeImageHeightProperty =
            DependencyProperty.Register("ShapeImageHeight", typeof(double), typeof(PipelineItemControler));



        /// <summary>
        /// Driven by PipelineItem's opacity storyboards; a finished animation keeps holding its end
        /// value, so a later local set does not show while that animation is applied.
        /// </summary>
        public double ShapeImageHoverOpacity
        {
            get { return (double)GetValue(ShapeImageHoverOpacityProperty); }
            set { SetValue(ShapeImageHoverOpacityProperty, value); }
        }
        /// <summary>
        /// Starts at 0.0 by default; PipelineItem's constructor sets it to 1 so the normal shape is
        /// visible before any hover.
        /// </summary>
        public double ShapeImageOpacity
        {
            get { return (double)GetValue(ShapeImageOpacityProperty); }
            set { SetValue(ShapeImageOpacityProperty, value); }
        }

        /// <summary>
        /// Declared after the wrappers that use it; static initializers still run before any
        /// instance exists, so the wrappers always see the field.
        /// </summary>
        public static readonly DependencyProperty ShapeImageOpacityProperty =
        DependencyProperty.Register("ShapeImageOpacity", typeof(double), typeof(PipelineItemControler));

        public static readonly DependencyProperty ShapeImageHoverOpacityProperty =
        DependencyProperty.Register("ShapeImageHoverOpacity", typeof(double), typeof(PipelineItemControler));

        public double ShapeImageWidth
        {
            get { return (double)GetValue(ShapeImageWidthProperty); }
            set { SetValue(ShapeImageWidthProperty, value); }
        }

        public double ShapeImageHeight
        {
            get { return (double)GetValue(ShapeImageHeightProperty); }
            set { SetValue(ShapeImageHeightProperty, value); }
        }

        public System.Windows.Media.ImageSource ShapeImage
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ShapeImageProperty); }
            set { SetValue(ShapeImageProperty, value); }
        }

        public System.Windows.Media.ImageSource ShapeImageHover
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ShapeImageHoverProperty); }
            set { SetValue(ShapeImageHoverProperty, value); }
        }
        
        public System.Windows.Media.ImageSource ImageBGSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageBGSourceProperty); }
            set { SetValue(ImageBGSourceProperty, value); }
        }

        public System.Windows.Media.ImageSource ImageBRSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageBRSourceProperty); }
            set { SetValue(ImageBRSourceProperty, value); }
        }

        public System.Windows.Media.Brush BaseBackground
        {
            get { return (System.Windows.Media.Brush)GetValue(BaseBackgroundProperty); }
            set { SetValue(BaseBackgroundProperty, value); }
        }

        /// <summary>
        /// Receives either the decoded pipeline bytes or the placeholder frame from
        /// PipelineItem.PipelineImage.
        /// </summary>
        public System.Windows.Media.ImageSource PipelineImage
        {
            get { return (System.Windows.Media.ImageSource)GetValue(PipelineImageProperty); }
            set { SetValue(PipelineImageProperty, value); }
        }

        /// <summary>
        /// PipelineItem.NoImageText reads and writes this value unchanged.
        /// </summary>
        public string NoImageText
        {
            get { return (string)GetValue(NoImageTextProperty); }
            set { SetValue(NoImageTextProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible, the enum's zero value, so the ribbon shows until
        /// PipelineItem.IsTrial is explicitly set to false.
        /// </summary>
        public Visibility TrialVisibility
        {
            get { return (Visibility)GetValue(TrialVisibilityProperty); }
            set { SetValue(TrialVisibilityProperty, value); }
        }

        /// <summary>
        /// Also defaults to Visible; PipelineItem's PipelineImage setter hides it when real image
        /// bytes arrive.
        /// </summary>
        public static readonly DependencyProperty NoImageVisibilityProperty =
            DependencyProperty.Register("NoImageVisibility", typeof(Visibility), typeof(PipelineItemControler));

        public Visibility NoImageVisibility
        {
            get { return (Visibility)GetValue(NoImageVisibilityProperty); }
            set { SetValue(NoImageVisibilityProperty, value); }
        }

        /// <summary>
        /// PipelineItem exposes this as TrialText.
        /// </summary>
        public string RibbonContent
        {
            get { return (string)GetValue(RibbonContentProperty); }
            set { SetValue(RibbonContentProperty, value); }
        } 
    }
}
