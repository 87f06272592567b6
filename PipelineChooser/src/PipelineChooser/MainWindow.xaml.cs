/*
 * Shows a list of pipelines in a WPF window and returns the one the user clicks. BindData builds a
 * PipelineItem control for each object in a caller-supplied list, reading its fields by
 * reflection, and adds it to a stack panel. After a short pause it swaps the loading grid for the
 * list and clears the wait cursor. Clicking a selected item stores its DbGuid and closes the
 * window, while Escape closes it and leaves DbGuid unchanged. The first size change after binding
 * recenters the window and locks its size as the minimum, and closing saves display settings
 * unless SavingDisplaySettings is false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using AlvaFen.Utils;

namespace PipelineChooser {
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : Window {

      /// <summary>
      /// Set once BindData has added every item, so onDataBind takes the minimum size from the
      /// filled list rather than the loading view.
      /// </summary>
      private bool done = false;
      /// <summary>
      /// Makes the recenter and minimum-size lock in onDataBind happen only once.
      /// </summary>
      private bool firstTimeFlag = false;
      private DisplayHelperWHandle _displayHelper;
      /// <summary>
      /// enables disabling save of the display settings when the window closes
      /// </summary>
      public bool SavingDisplaySettings = true;


      /// <summary>
      /// Set to the clicked item's dbGuid just before the window closes, so callers can read it
      /// afterwards.
      /// </summary>
      public string DbGuid;

      private bool m_firstTime;
      public MainWindow() {
         init();
      }

      public string progressText {
         get {
            return lblProgress.Content.ToString();
         }
         set {
            lblProgress.Content = value;
         }
      }

      //IsTrial localization
      public string isTrialLocalizedText { get; set; }
      public string isActiveLocalizedText { get; set; }
      public string noImageText { get; set; }
      /// <summary>
      /// The wait cursor set here stays until the BindData continuation clears it, and the pipeline
      /// grid stays collapsed until then.
      /// </summary>
      private void init() {
         Mouse.OverrideCursor = Cursors.AppStarting;
         InitializeComponent();
         this.Name = "TorleviaChooser";
         Mouse.OverrideCursor = Cursors.Wait;
         this.Loaded += MainWindow_Loaded;
         this.GridPipelines.Visibility = Visibility.Collapsed;
      }

      private void MainWindow_Loaded(object sender, RoutedEventArgs e) {
         // The helper is created once the window has loaded, and the Closing handler uses it to
         // save settings.
         _displayHelper = new DisplayHelperWHandle(this);
         CenterWindow();
      }


      /// <summary>
      /// pipelineList must be a List&lt;T&gt;, and each non-null item needs public properties named
      /// displayName, isTrial (bool), imageData (byte[]) and dbGuid, or the casts and lookups
      /// throw. The item whose dbGuid equals lastOpenedDbGuid is marked active.
      /// </summary>
      public void BindData<T>(object pipelineList, string lastOpenedDbGuid) {


         //use task to get current thread free to show data
         Task.Factory.StartNew(() => {

            //use dispatcher object to get access to user interface dispatcher
            this.Dispatcher.Invoke(

            //delegate for current method
               new Action(delegate () {

                  this.pipelineStack.Children.Clear();
                  mainGrid.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() => { }));

                  foreach (T item in (List<T>)pipelineList) {
                     if (item != null) {
                        PipelineItem pipeLineItem = new PipelineItem();
                        pipeLineItem.PipelineName = item.GetType().GetProperty("displayName").GetValue(item, null).ToString();

                        pipeLineItem.IsTrial = (bool)item.GetType().GetProperty("isTrial").GetValue(item, null);
                        pipeLineItem.PipelineImage = (byte[])item.GetType().GetProperty("imageData").GetValue(item, null);
                        pipeLineItem.DbGuid = item.GetType().GetProperty("dbGuid").GetValue(item, null).ToString();
                        pipeLineItem.IsActive = (lastOpenedDbGuid == item.GetType().GetProperty("dbGuid").GetValue(item, null).ToString());
                        pipeLineItem.ActiveText = this.isActiveLocalizedText;
                        pipeLineItem.TrialText = this.isTrialLocalizedText;
                        pipeLineItem.NoImageText = this.noImageText;
                        AddItemToStack(pipeLineItem);

                     }
                  }

                  Trace.TraceInformation("bind done!");
                  done = true;
               }));

         })
            .ContinueWith((t) => {
               // This runs after the binding task finishes, and the 650 ms pause keeps the loading
               // grid on screen a little longer before the list appears.
               System.Threading.Thread.Sleep(650);
               this.Dispatcher.Invoke(
               //delegate for current method
                 new Action(delegate () {
                    this.LoadingGrid.Visibility = Visibility.Hidden;
                    this.GridPipelines.Visibility = Visibility.Visible;

                    Mouse.OverrideCursor = null;
                 }));

            });
      }

      private void AddItemToStack(dynamic item) {
         this.pipelineStack.Children.Add(item);
      }

      private void Window_Loaded(object sender, RoutedEventArgs e) {
      }

      private void pipelineStack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
         // Takes the first child whose IsSelected is true. A click that leaves no item selected
         // does nothing, and every child must be a PipelineItem for the cast to succeed.
         PipelineItem theItem = ((StackPanel)sender).Children.Cast<PipelineItem>().Where(x => x.IsSelected).FirstOrDefault();
         if (theItem == null) {
            return;
         }
         this.DbGuid = theItem.DbGuid;
         Close();
      }


       

      private void onDataBind() {

         // Waits until binding is done, so the size captured is the size with the items in place.
         if(done && !firstTimeFlag) {
            CenterWindow();
            firstTimeFlag = true;
            this.MinWidth = this.ActualWidth;
            this.MinHeight = this.ActualHeight;
         }
      }



      private void Window_SizeChanged(object sender, SizeChangedEventArgs e) {
         onDataBind();
      }

      /// <summary>
      /// Centers the window over its owner, or over the work area when there is no owner. For
      /// example, with a 1920-wide work area at Left 0 and an 800-wide window, Left becomes (1920 -
      /// 800) / 2 = 560.
      /// </summary>
      public void CenterWindow() {
         double num = this.ActualWidth;
         double num2 = this.ActualHeight;
         if (this.m_firstTime) {
            if (!double.IsNaN(this.Width)) {
               num = this.Width;
            }
            if (!double.IsNaN(this.Height)) {
               num2 = this.Height;
            }
            this.m_firstTime = false;
         }
         if (base.Owner != null) {
            // A maximized owner reports stale Left and Top values, so its origin is treated as 0.
            double num3 = (base.Owner.WindowState == WindowState.Maximized) ? 0.0 : base.Owner.Left;
            double num4 = (base.Owner.WindowState == WindowState.Maximized) ? 0.0 : base.Owner.Top;
            base.Left = num3 + (base.Owner.ActualWidth - num) / 2.0;
            base.Top = num4 + (base.Owner.ActualHeight - num2) / 2.0;
            return;
         }
         base.Left = (SystemParameters.WorkArea.Width - num) / 2.0 + SystemParameters.WorkArea.Left;
         base.Top = (SystemParameters.WorkArea.Height - num2) / 2.0 + SystemParameters.WorkArea.Top;
      }

      private void pchWindowTitle_KeyDown(object sender, KeyEventArgs e) {
         if (e.Key == Key.Escape) {
            this.Close();
         }
      }

      private void pchWindowTitle_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
         if (this.SavingDisplaySettings) {
            // Skipped when a caller has turned off SavingDisplaySettings before closing.
            this._displayHelper.SaveAll();
         }
      }
   }
}
