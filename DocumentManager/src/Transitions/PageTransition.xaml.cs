/*
 * Hosts one page at a time in contentPresenter and swaps pages with 250 ms margin slide
 * animations. The navigation history is a static stack shared by every PageTransition instance.
 * NextPage and PrevPage change the stack under a lock, then start a task that runs the swap on the
 * dispatcher. There, the shown page slides out, its Completed handler clears the presenter and
 * inserts the new top of the stack, and that page's Loaded handler slides it in and records it as
 * CurrentPage. NewRootPage empties the history first and slides vertically; TransitionComplete is
 * raised only after a forward or root slide-out finishes, never after back navigation or when the
 * presenter started empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using System.Windows.Threading;
using DocumentManager.Page;

namespace DocumentManager.Transitions
{
    /// <summary>
    /// Interaction logic for PageTransition.xaml
    /// </summary>
    public partial class PageTransition : UserControl
    {
        /// <summary>
        /// Static, so every PageTransition instance reads and changes the same history; the top is
        /// the page that is shown or about to be shown.
        /// </summary>
        public static Stack<NaviPage> pages = new Stack<NaviPage>();
        /// <summary>
        /// Guards pages; Monitor locks are reentrant, which lets PrevPage call thSafePop while
        /// already holding this lock.
        /// </summary>
        private static readonly object locker = new object();
        public enum SlideDirection
        {
            FromRightToCenter,
            FromCenterToRight,
            FromLeftToCenter,
            FromCenterToLeft,
            FromTopToCenter,
            FromCenterToBottom
        }

        public PageTransition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set from the Loaded handlers, so it changes only once the incoming page has been loaded,
        /// not when the stack changes.
        /// </summary>
        public UserControl CurrentPage { get; set; }

        /// <summary>
        /// Bubbles, so ancestors of this control can handle it as well.
        /// </summary>
        public static readonly RoutedEvent TransitionCompleteEvent = EventManager.RegisterRoutedEvent("TransitionComplete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PageTransition));

        public event RoutedEventHandler TransitionComplete
        {
            add { AddHandler(TransitionCompleteEvent, value); }
            remove { RemoveHandler(TransitionCompleteEvent, value); }
        }

        void RaiseTransitionCompleteEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(PageTransition.TransitionCompleteEvent, this);
            RaiseEvent(newEventArgs);
        }
        public void NextPage(NaviPage newPage)
        {
            Trace.TraceInformation("pushing new page");
            // The push happens on the caller's thread before the task starts, so the stack already
            // holds the new page when the dispatcher work runs.
            thSafePush(newPage);

            // The task only forwards to the dispatcher; all presenter and animation work runs on
            // the UI thread.
            Task.Factory.StartNew(() => { ShowNewPage(); });
           
        }

        /// <summary>
        /// Stack.Pop throws InvalidOperationException on an empty stack; PrevPage checks the count
        /// before calling this.
        /// </summary>
        private UserControl thSafePop()
        {
            lock (locker)
            {
               return pages.Pop();
            }
        }

        private void thSafePush(NaviPage control)
        {
            lock (locker)
            {
                pages.Push(control);
            }
        }

        /// <summary>
        /// Peek also throws on an empty stack, so every show path needs at least one page pushed
        /// first.
        /// </summary>
        private UserControl thSafePeek()
        {
            lock (locker)
            {
                return pages.Peek();
            }
        }
        private void thSafeClear()
        {
            lock (locker)
            {
                pages.Clear();
            }
        }


        private void ShowNewPage()
        {
            // Invoke blocks the task thread until the chosen branch returns, which is before the
            // animation ends.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // With a page showing, it slides out first and hidePage_Completed shows the top
                // page; with an empty presenter the top page goes in at once and no
                // TransitionComplete is raised.
                if (contentPresenter.Content != null)
                {
                    var control = (contentPresenter.Content as UserControl);
                    if (control != null)
                    {
                        // Detaches the slide-in handler from the outgoing page so it won't start a
                        // slide-in if that control is loaded again later.
                        control.Loaded-=newPage_Loaded;
                        UnloadPage(control);
                    }
                }
                else
                {
                    ShowNextPage();
                }

            }));
        }

        public void NewRootPage(NaviPage newPage)
        {
            thSafeClear();
            thSafePush(newPage);
            Task.Factory.StartNew(() =>
            {
                // Unlike NextPage this uses BeginInvoke at Background priority, so the task does
                // not wait and the swap runs after higher-priority dispatcher work.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (contentPresenter.Content != null)
                    {
                        var control = (contentPresenter.Content as UserControl);
                        if (control != null)
                        {
                            control.Loaded -= rootPage_Loaded;
                            this.rootPage_Unload(control);
                        }
                    }
                    else
                    {
                        this.RootPage();
                    }

                }), System.Windows.Threading.DispatcherPriority.Background, null);


            });


        }
        public void RootPage()
        {
            // Peeks rather than pops, so the root stays in the stack as its only entry.
            UserControl newPage = thSafePeek();
            newPage.Loaded += rootPage_Loaded;

            contentPresenter.Content = newPage;

        }

        void rootPage_Loaded(object sender, RoutedEventArgs e)
        {
            Trace.TraceInformation("root page loaded");
            SlidePage(SlideDirection.FromTopToCenter, contentPresenter, null);
            CurrentPage = (sender as UserControl);

        }
        void rootPage_Unload(UserControl page)
        {
            Trace.TraceInformation("unloading root page");
            SlidePage(SlideDirection.FromCenterToBottom, contentPresenter, rootPage_Completed);
        }
        /// <summary>
        /// Runs when the slide-down storyboard finishes; the event is raised right after the new
        /// root is assigned, before that page has loaded and slid in.
        /// </summary>
        void rootPage_Completed(object sender, EventArgs e)
        {
            Trace.TraceInformation("clearing container");
            contentPresenter.Content = null;
            RootPage();
            RaiseTransitionCompleteEvent();
        }

        /// <summary>
        /// Discards the current page, so the page below it becomes the top. With one page left, the
        /// call does nothing.
        /// </summary>
        public void PrevPage()
        {
            // Count check and pop share one lock, so two concurrent calls can't both pass the test
            // and pop the last page.
            lock (locker)
            {
                // Example: with [A, B] and B on top, B is popped and A is shown; with only [A]
                // nothing changes and no animation runs.
                if (pages.Count <= 1)
                    return;
                thSafePop();
            }
            Task.Factory.StartNew(() => { SlidePrevPage(); });
            
        }

        private void SlidePrevPage()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (contentPresenter.Content != null)
                {
                    var control = (contentPresenter.Content as UserControl);
                    if (control != null)
                    {
                        control.Loaded-=oldPage_Loaded;
                        Oldpage_Unload(control);
                    }
                }
                else
                {
                    showprevpage();
                }

            }));

            
        }

        private void showprevpage()
        {
            // pages.Count is read here without the lock, only for tracing.
            Trace.TraceInformation("prevpage ,pagescount " + pages.Count);

            Trace.TraceInformation("poping prev page from list");
            Trace.TraceInformation("pagescount " + pages.Count);
            UserControl newPage = null;
            

            newPage = thSafePeek();


            // Removing before adding keeps exactly one oldPage_Loaded subscription on a page that
            // has been shown before.
            newPage.Loaded -= oldPage_Loaded;
            newPage.Loaded += oldPage_Loaded;
            contentPresenter.Content = newPage;
        }

        private void ShowNextPage()
        {
            Trace.TraceInformation("prevpage ,pagescount " + pages.Count);
            Trace.TraceInformation("peak next page from list");
            // Shows the top page without removing it, so PrevPage can later pop it to return to
            // the page below.
            UserControl newPage = thSafePeek();
           
            {
                newPage.Loaded -= newPage_Loaded;
                newPage.Loaded += newPage_Loaded;
                contentPresenter.Content = newPage;
            }
        }
        void UnloadPage(UserControl page)
        {
            Trace.TraceInformation("unloading new page");
            SlidePage(SlideDirection.FromCenterToLeft, contentPresenter, hidePage_Completed);
        }


        void newPage_Loaded(object sender, RoutedEventArgs e)
        {
            Trace.TraceInformation("loading new page");
            // FromLeftToCenter starts with the presenter shifted one width to the right (positive
            // left margin) and brings it to zero, so forward pages enter from the right edge.
            SlidePage(SlideDirection.FromLeftToCenter, contentPresenter, null);
            CurrentPage = (sender as UserControl);
        }

        void oldPage_Loaded(object sender, RoutedEventArgs e)
        {
            Trace.TraceInformation("loaded prev page");
            // FromRightToCenter starts with a negative left margin, so a previous page enters from
            // the left, mirroring the forward slide.
            SlidePage(SlideDirection.FromRightToCenter, contentPresenter, null);
            CurrentPage = (sender as UserControl);
        }

        void Oldpage_Unload(UserControl page)
        {
            Trace.TraceInformation("unloading prev page");
            SlidePage(SlideDirection.FromCenterToRight, contentPresenter, oldhidePage_Completed);

        }
        void hidePage_Completed(object sender, EventArgs e)
        {
            Trace.TraceInformation("clearing container");
            contentPresenter.Content = null;
            ShowNextPage();
            RaiseTransitionCompleteEvent();
        }
        /// <summary>
        /// Back navigation ends here without raising TransitionComplete.
        /// </summary>
        void oldhidePage_Completed(object sender, EventArgs e)
        {
            Trace.TraceInformation("clearing container");
            contentPresenter.Content = null;
            showprevpage();
        }


        /// <summary>
        /// Animates the presenter's own Margin, so whatever page it holds moves with it. Each
        /// direction offsets by one full ActualWidth or ActualHeight with opposite signs on the two
        /// sides, which keeps the size: for an 800-pixel-wide presenter FromCenterToLeft goes from
        /// margin 0 to (-800, 0, 800, 0), fully off the left edge.
        /// </summary>
        public void SlidePage(SlideDirection direction, ContentControl content, EventHandler onComplete)
        {
            Thickness startMargin = new Thickness();
            Thickness endMargin = new Thickness();
            // Each pair of ratios sums to 1.0, the most WPF allows for the two together; slide-ins
            // decelerate over 90% of the duration and slide-outs accelerate over 90%.
            double accelerationRatio = 0;
            double decelerationRatio = 0;

            if (direction == SlideDirection.FromLeftToCenter)
            {
                startMargin = new Thickness(1 * content.ActualWidth, 0, -1 * content.ActualWidth, 0);
                endMargin = new Thickness(0);
                accelerationRatio = 0.1;
                decelerationRatio = 0.9;
            }
            else if (direction == SlideDirection.FromCenterToLeft)
            {
                startMargin = new Thickness(0);
                endMargin = new Thickness(-1 * content.ActualWidth, 0, content.ActualWidth, 0);
                accelerationRatio = 0.9;
                decelerationRatio = 0.1;
            }
            else if (direction == SlideDirection.FromRightToCenter)
            {
                startMargin = new Thickness(-1 * content.ActualWidth, 0, 1 * content.ActualWidth, 0);
                endMargin = new Thickness(0);
                accelerationRatio = 0.1;
                decelerationRatio = 0.9;
            }
            else if (direction == SlideDirection.FromCenterToRight)
            {
                startMargin = new Thickness(0);
                endMargin = new Thickness(1 * content.ActualWidth, 0, -1 * content.ActualWidth, 0);
                accelerationRatio = 0.9;
                decelerationRatio = 0.1;
            }
            else if (direction == SlideDirection.FromTopToCenter)
            {
                startMargin = new Thickness(0, -1 * content.ActualHeight, 0, 1 * content.ActualHeight);
                endMargin = new Thickness(0);
                accelerationRatio = 0.1;
                decelerationRatio = 0.9;
            }
            else if (direction == SlideDirection.FromCenterToBottom)
            {
                startMargin = new Thickness(0);
                endMargin = new Thickness(0, 1 * content.ActualHeight, 0, -1 * content.ActualHeight);
                accelerationRatio = 0.9;
                decelerationRatio = 0.1;
            }
            // The animation holds its end value after finishing, so a slid-out presenter stays off
            // screen until the next SlidePage starts a new animation from its own From value.
            Storyboard story = new Storyboard();
            ThicknessAnimation animation = new ThicknessAnimation()
            {
                From = startMargin,
                To = endMargin,
                AccelerationRatio = accelerationRatio,
                DecelerationRatio = decelerationRatio,
                Duration = new Duration(new TimeSpan(0, 0, 0, 0, 250))
            };
            animation.EasingFunction = new ExponentialEase() { EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut };
            Storyboard.SetTargetProperty(animation, new PropertyPath(ContentControl.MarginProperty));
            story.Children.Add(animation);
            // Only the slide-outs pass a handler; slide-ins finish without a callback.
            if (onComplete != null)
                story.Completed += onComplete;
            // No explicit target is set, so the presenter passed to Begin becomes the animated
            // object.
            story.Begin(content);
        }

        /// <summary>
        /// This handler and the two below have no body, so these presenter events cause no action
        /// in this class.
        /// </summary>
        private void contentPresenter_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void contentPresenter_LayoutUpdated_1(object sender, EventArgs e)
        {

        }

        private void contentPresenter_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
