/*
 * Lists the pipeline stages of the active database as selectable items and stores the current
 * office document as a new file record under the chosen stage. After the window first renders, a
 * background task waits briefly, initializes the connection manager through safetyWrapper, checks
 * the owner's document rights and rebuilds the stage list on the UI thread. Clicking a stage moves
 * it into the save panel, where the file name is edited; Save then runs SaveFile on another
 * background task, which writes a document and file pair and closes the window. safetyWrapper maps
 * exceptions to a localized message with a Close or Retry button, and the shared errorocured flag
 * tells each continuation whether to hide the wait grid or leave the message up.
 */
using AlvaFen;
using AlvaFen.Addins;
using AlvaFen.Database.EntityModel;
using AlvaFen.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using StageChooser.Controls;
using System.Threading.Tasks;
using System.ComponentModel;
using LoadingControl.Control;
using System.Data;

namespace StageChooser
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Variables       
        private bool firstTimeFlag = true;
        public bool SavingDisplaySettings = true;
        private List<StageItem> items = new List<StageItem>();
        public string DbGuid;
        public string StageID;
        public AlvaFen.Addins.OfficeDocument SaveDocument{ get; set; }
        private AlvaFen.Utils.DisplayHelperWHandle _displayHelper;
        /// <summary>
        /// Set on the UI thread once _BindData has filled the stage list; until then size changes
        /// do not recenter the window.
        /// </summary>
        private bool bindDone = false;
        /// <summary>
        /// Database identifier given to the constructor; _BindData throws AccessDenied when it is
        /// null and copies it into LocalContent.ActiveDBID on every bind.
        /// </summary>
        private string _dbGuid { get; set; }
        private bool m_firstTime = false;
        /// <summary>
        /// Action behind the reconnect button, installed by SetGuiForClose or SetGuiForRetry;
        /// within this class those are the only paths that make the button visible, so it is set
        /// whenever the button can be clicked.
        /// </summary>
        private Action ButtonAction = null;
        private bool disposed = false;
        /// <summary>
        /// Reset at the start of each safetyWrapper run and set inside the dispatched error
        /// handlers; the continuations in BindData and Save read it on the UI thread to choose
        /// between fading out the wait grid and showing the error view.
        /// </summary>
        private bool errorocured = false;
        /// <summary>
        /// Stage picked in the pipeline list, kept here so btnSave_Click can pass it to Save after
        /// the list has been cleared.
        /// </summary>
        private StageItem seltectedItem = null;
        #endregion

        #region MyExceptions
        /// <summary>
        /// Raised by _BindData when the current owner's document rights are too low; safetyWrapper
        /// logs it as a warning and shows a message with a Close button.
        /// </summary>
        private class DocumentPermission : System.Exception
        {
            public DocumentPermission() : base(){}
        }
        #endregion

        /// <summary>
        /// Stores the document and database id before init runs, because init publishes the id to
        /// LocalContent.ActiveDBID.
        /// </summary>
        public MainWindow(AlvaFen.Addins.OfficeDocument doc, string dbGuid)
        {
            this.SaveDocument = doc;
            _dbGuid = dbGuid;
            init();
        }

        public string progressText
        {
            get
            {
                return lblPlsWait.Content.ToString();
            }
            set
            {
                lblPlsWait.Content = value;
            }
        }

        public string isTrialLocalizedText { get; set; }
        public string isActiveLocalizedText { get; set; }
        public string noImageText { get; set; }

        private void init()
        {
            Mouse.OverrideCursor = Cursors.AppStarting;
            InitializeComponent();
            this.Name = "StageChooser";
            Mouse.OverrideCursor = Cursors.Wait;
            this.Title = LocalContent.GetLanguageHelper().GetControlText("titleChooseStage");

            progressText = LocalContent.GetLanguageHelper().GetControlText("progressText");

            lblPlsWait.Content = LocalContent.GetLanguageHelper().GetControlText("progressText");
            btnReconnect.Content = LocalContent.GetLanguageHelper().GetControlText("btnRefreshAccess");
            txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageTorleviaIsBusyRefresh");
            btnSave.Content = LocalContent.GetLanguageHelper().GetControlText("btnSave");
            btnCancel.Content = LocalContent.GetLanguageHelper().GetControlText("btnCancel");
            lblSaveAs.Content = LocalContent.GetLanguageHelper().GetControlText("lblSaveAs");

            // Hides every child already in the stage panel until _BindData clears and refills it.
            foreach (var item in pipelineStack.Children.Cast<Control>())
            {
                item.Visibility = System.Windows.Visibility.Hidden;                
            }
            saveGrid.Visibility = System.Windows.Visibility.Hidden;
            // Starts in the waiting state: loader, progress label and ribbon visible, reconnect
            // button and message hidden.
            waitgridToAction(false);
            LocalContent.ActiveDBID = _dbGuid;
            LocalContent.GetPopups(this, false);
            this.Loaded += MainWindow_Loaded;
            // The first bind is deferred to ContentRendered, so the window is already drawn when
            // DisplayHelperWHandle is created and the background bind starts.
            this.ContentRendered += MainWindow_ContentRendered;
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            _displayHelper = new DisplayHelperWHandle(this);
            // Bind data and start animation
            BindData(200);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Binding data. Switching between two grids...
        /// </summary> 
        public void _BindData()
        {
            LocalContent.GetCCManager().NoPopUps = true;
            // Runs on a background thread inside safetyWrapper, and each throw below is mapped
            // there: AccessDenied gives a Retry button, while CorruptDatabase and
            // DocumentPermission give a Close button.
            if (_dbGuid == null)
            {
                throw new AccessDenied("DB Guid is empty!");
            }
            LocalContent.ActiveDBID = _dbGuid;
            if (!LocalContent.GetDBAccess())
            {
                throw new AccessDenied("Can't get access to torlevia!");
            }
            StageChooser.Core.ConnectionControler controler = LocalContent.GetActiveCControler(true);
            var userId = controler.DataSources.PStorage.GetCurrentOwnerID();

            if(string.IsNullOrEmpty(userId))
            {
                throw new CorruptDatabase("Connection controler is null");
            }
            MasterRights cright = controler.DataSources.PStorage.GetMasterRightByUserID(userId);
            // Owners whose AccessDocumentsExT is below 2 get DocumentPermission, so the stage list
            // is never built for them.
            if(cright.AccessDocumentsExT < 2)
            {
                throw new DocumentPermission();
            }

            var stages = LocalContent.GetActiveCControler(false).DataSources.PStorage.GetStages().ToList();
            // The stage with the highest StageOrder marks the last item. It is found before the
            // synthetic Leads stage is added, so Leads cannot be last; with no database stages
            // maxstageid is null and Leads is marked only as first.
            var maxstageid = stages.OrderByDescending(x => x.StageOrder).Select(x => x.ID).FirstOrDefault();

            // Invoke blocks the background thread until the UI rebuild finishes, so bindDone is
            // already set when safetyWrapper returns and the BindData continuation runs.
            this.Dispatcher.Invoke(new Action(() => {
                pipelineStack.Children.Clear();
                // Adds a synthetic stage with ID "0" and order -1, which sorts ahead of any stage
                // with a higher order and is the one flagged IsFirst.
                stages.Add(new UpTimeStage() {
                    ID = "0",
                    StageOrder = -1,
                    StagePerCent = 0, 
                    StageName = "Leads" }
                );
                int cnt = 0;
                // Example: database stages with orders 1, 2 and 3 plus Leads give Count 0 to 3;
                // Leads is IsFirst, the order-3 stage is IsLast and the other two are IsMiddle.
                foreach (var item in stages.OrderBy(x => x.StageOrder))
                {
                    if (item == null) continue;
                    StageItem stageItem = new StageItem();
                    stageItem.Count = cnt;
                    stageItem.StageName = item.StageName;
                    stageItem.StageID = item.ID;
                    stageItem.Percantage = item.StagePerCent.ToString();
                    stageItem.Order = item.StageOrder.Value;
                    stageItem.IsFirst = item.ID == "0";
                    stageItem.IsLast = item.ID == maxstageid;
                    stageItem.IsMiddle = (!stageItem.IsFirst && !stageItem.IsLast);
                    pipelineStack.Children.Add(stageItem);
                    cnt++;
                }

                Trace.TraceInformation("bind done!");
                bindDone = true;
            }));
        }
        /// <summary>
        /// Runs initmethod after up to three attempts to initialize the connection manager, then
        /// turns any exception into a localized message on the UI thread. It is called from
        /// background tasks, so every UI change goes through DispatchIt, and errormethod runs only
        /// after the GUI has switched to the Close or Retry state.
        /// </summary>
        private void safetyWrapper(Action initmethod, Action errormethod, bool hideAccessPopup = false)
        {
            errorocured = false;
            try
            {
                DispatchIt(() => {
                    Mouse.OverrideCursor = Cursors.Wait;
                }, DispatcherPriority.DataBind);
                bool ccsuccess = false;

                // Up to three attempts with a 500 ms pause after each failure, about 1.5 s in
                // total before giving up.
                for (int i = 1; i <= 3; i++)
                {
                    if (LocalContent.GetCCManager().InitSilently())
                    {
                        if (LocalContent.GetCCManager() != null)
                        {
                            ccsuccess = true;
                            break;
                        }
                    }
                    Trace.TraceInformation("controler not initialized, c:" + i.ToString()  );
                    System.Threading.Thread.Sleep(500);
                }

                if (ccsuccess)
                {
                    initmethod();
                }
                else
                {
                    // Rethrows the exception the manager recorded, when there is one, so the
                    // matching catch below picks the message.
                    if (LocalContent.GetCCManager().RaisedException != null)
                    {
                        throw LocalContent.GetCCManager().RaisedException;
                    }else
                    {
                        throw new AccessDenied("Connection controler manager initialization problem!");
                    }
                }

            }
            catch (FileIsTooLarge fitl)
            {
                // Each typed handler logs at its own level and posts the message text, the GUI
                // state and errorocured in one dispatched action, so the continuation sees them
                // together.
                LocalContent.GetLogger().LogIt(fitl, NLog.LogLevel.Fatal);
                DispatchIt(() =>
                {
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageFileIsTooLarge");
                    SetGuiForClose();
                    errorocured = true;
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch (System.IO.FileNotFoundException fifc)
            {
                LocalContent.GetLogger().LogIt(fifc, NLog.LogLevel.Fatal);
                DispatchIt(() =>
                {
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageFileNotFound");
                    SetGuiForClose();
                    errorocured = true;
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch (CorruptDatabase cdb)
            {
                LocalContent.GetLogger().LogIt(cdb, NLog.LogLevel.Fatal);
                DispatchIt(() =>
                {
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageDamagedPipeline");
                    SetGuiForClose();
                    errorocured = true;
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch (AccessDenied ad)
            {
                // Access problems are logged at Error level and offer Retry, unlike the file,
                // database and permission errors above and below, which offer Close.
                LocalContent.GetLogger().LogIt(ad, NLog.LogLevel.Error);
                DispatchIt(() =>
                {
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageTorleviaIsBusy");
                    SetGuiForRetry();
                    errorocured = true;
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch (InvalidFileName iv)
            {
                LocalContent.GetLogger().LogIt(iv, NLog.LogLevel.Warn);
                DispatchIt(() =>
                {
                    errorocured = true;
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageInvalidFileName");
                    SetGuiForClose();
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch(DocumentPermission dp)
            {
                LocalContent.GetLogger().LogIt(dp, NLog.LogLevel.Warn);
                DispatchIt(() =>
                {
                    errorocured = true;
                    txtMessage.Text = LocalContent.GetLanguageHelper().GetText("NoPermsToSaveDocument");
                    SetGuiForClose();
                    errormethod();
                }, DispatcherPriority.DataBind);
            }
            catch (Exception e)
            {
                // For any other exception, the message is chosen from the manager's
                // RaisedException rather than from the caught exception, and the user gets Retry.
                LocalContent.GetLogger().LogIt(e, NLog.LogLevel.Fatal);
                {
                    DispatchIt(() =>
                    {
                        Exception ex = LocalContent.GetCCManager().RaisedException;
                        
                        if(ex is TokenIncompatible)
                        {
                            txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageTokenIncompatible");
                        }
                        else if(ex is JsonParseException)
                        {
                            txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageAddinIncompatible");
                        }
                        else if(ex is EmptyToken || ex is TokenExpired)
                        {
                            txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageTorleviaIsBusy");
                        }else
                        {
                            txtMessage.Text = LocalContent.GetLanguageHelper().GetText("ShowMessageCannotDoThisAction");
                        }

                        SetGuiForRetry();
                        errorocured = true;
                        errormethod();
                    }, DispatcherPriority.DataBind);
                }
            }
            finally
            {
                // Runs after success and failure alike, releasing the database access taken by
                // _BindData or SaveFile.
                LocalContent.RemoveDBAccess();
            }
          
        }

        /// <summary>
        /// Shows the wait view and binds on a background task after timeToWait milliseconds. The
        /// continuation's DispatchIt is queued after any DispatchIt from safetyWrapper's catch
        /// blocks at the same DataBind priority, so errorocured already holds the outcome when it
        /// is read.
        /// </summary>
        public void BindData(int timeToWait)
        {
            lblPlsWait.Content = LocalContent.GetLanguageHelper().GetControlText("progressText");

            // Fades the wait grid in only when the window is partly transparent; its Visibility
            // becomes Visible when the fade completes.
            if (this.Opacity < 1)
            {
                OpacityAnim(0, 1, UIElement.OpacityProperty, WaitgGrid.Name, () => {
                    WaitgGrid.Visibility = Visibility.Visible;
                }, 200);
            }

            waitgridToAction(false);

            Task.Factory.StartNew(() => {
                System.Threading.Thread.Sleep(timeToWait);
                safetyWrapper(() => {
                    _BindData();
                }, () => { }, false);

            }).ContinueWith(t => {
                DispatchIt(() =>
                {
                    Mouse.OverrideCursor = null;

                    if (!errorocured)
                    {
                        OpacityAnim(1, 0, UIElement.OpacityProperty, WaitgGrid.Name, () => {
                            WaitgGrid.Visibility = Visibility.Hidden;
                        }, 200);
                    }else
                    {
                        waitgridToAction(true);
                    }
                    // Resizes the window to whatever is now shown, the stage list or the error
                    // message.
                    AnimateWindowHeight(this);
                    firstTimeFlag = false;
                }, DispatcherPriority.DataBind);
            });

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void pipelineStack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Takes the first StageItem reporting IsSelected; a click that selects nothing leaves
            // the view unchanged.
            seltectedItem = ((StackPanel)sender).Children.Cast<StageItem>().Where(x => x.IsSelected == true).FirstOrDefault();
            if (seltectedItem == null) return;

            ((StackPanel)sender).Children.Clear();
            // The panel is cleared first because the item must leave it before it can be added to
            // stageContainer; a WPF element can have only one parent.
            seltectedItem.EnableMouseEvents(false);
            tbxFileName.Text = SaveDocument.Name;
            stageContainer.Children.Clear();
            stageContainer.Children.Add(seltectedItem);
            // Opacity starts at 0, so the save panel becomes visible without a flash and fades in
            // while the stage list fades out and collapses.
            saveGrid.Opacity = 0;
            saveGrid.Visibility = System.Windows.Visibility.Visible;
            OpacityAnim(0, 1, UIElement.OpacityProperty, saveGrid.Name, () =>
            {
            }, 200);
            OpacityAnim(1, 0, UIElement.OpacityProperty, ScrollViewer1.Name, () =>
            {
                ScrollViewer1.Visibility = System.Windows.Visibility.Collapsed;
            }, 200);
        }

        /// <summary>
        /// Records StageID, swaps the save panel for the wait grid and writes the file on a
        /// background task after 700 ms. Errors leave the wait grid in its message state, as in
        /// BindData.
        /// </summary>
        private void Save(StageItem seltectedItem)
        {
            if (seltectedItem == null) return;
            // SaveFile reads this field on the background task, so it must be set before the task
            // starts.
            StageID = seltectedItem.StageID;

            lblPlsWait.Content = LocalContent.GetLanguageHelper().GetText("SavingFile") + "...";
            OpacityAnim(1, 0, UIElement.OpacityProperty, saveGrid.Name, () =>
            {
                saveGrid.Visibility = System.Windows.Visibility.Collapsed;
            }, 200);
            WaitgGrid.Opacity = 0;
            WaitgGrid.Visibility = System.Windows.Visibility.Visible;
            OpacityAnim(0, 1, UIElement.OpacityProperty, WaitgGrid.Name, () =>
            {

            }, 200);

            string fileName = tbxFileName.Text + Path.GetExtension(tbxFileName.Text) == SaveDocument.DefaultFileExtension ? string.Empty : Path.ChangeExtension(tbxFileName.Text, SaveDocument.DefaultFileExtension);
            
            Task.Factory.StartNew(() => {
                              System.Threading.Thread.Sleep(700);
                safetyWrapper(() =>
                {
                    SaveFile(fileName);
                }, () => { }, false);
            }).ContinueWith(t => {
                DispatchIt(() =>
                {
                    Mouse.OverrideCursor = null;

                    if (!errorocured)
                    {
                        OpacityAnim(1, 0, UIElement.OpacityProperty, saveGrid.Name, () =>
                        {
                            saveGrid.Visibility = System.Windows.Visibility.Collapsed;
                        }, 200);
                    }
                    else
                    {
                        waitgridToAction(true);
                    }
                    AnimateWindowHeight(this);
                }, DispatcherPriority.DataBind);
            });
        }

        /// <summary>
        /// Queues act on the window's dispatcher without waiting, which lets background tasks touch
        /// controls; actions at the same priority run in the order queued.
        /// </summary>
        protected void DispatchIt(Action act, DispatcherPriority dispatcherpriority = DispatcherPriority.DataBind)
        {
            this.Dispatcher.BeginInvoke(act, dispatcherpriority);
        }

        /// <summary>
        /// Builds a file record holding the document's bytes and a document record linked to it
        /// through FileID, stores both in one call and then closes the window.
        /// </summary>
        private void SaveFile(string filename)
        {
            if(!LocalContent.GetDBAccess())
            {
                throw new AccessDenied();
            }
            // One UTC timestamp is shared by Created and Modified on both records.
            var nodatedate = DateTime.UtcNow;

            var tempfile = new AlvaFen.Database.EntityModel.UpTimeFiles();
            tempfile.ID = AlvaFen.LocalContent.GetpGuid().NewGuid();
            tempfile.Created = nodatedate;
            tempfile.Modified = nodatedate;

            var document = new AlvaFen.Database.EntityModel.UpTimeDocuments();
            document.ID = AlvaFen.LocalContent.GetpGuid().NewGuid();
            document.FileID = tempfile.ID;
            document.Modified = nodatedate;
            document.Created = nodatedate;
            document.Position = 0;
            document.StageID = StageID;
            //add AMF3 prefix!!
            tempfile.Content = AlvaFen.LocalContent.GetAMF3ByteConvertor().AddAMF3ByteArrayPrefixBytes(AlvaFen.LocalContent.GetFileHelper().ReadFileToBytes(SaveDocument.TempFile));
            document.Filename = filename;
            // FileSize counts the stored bytes, prefix included.
            document.FileSize = tempfile.Content.Count();
            document.IsDeleted = 0;
            document.IsTemplate = SaveDocument.IsTemplateFile ? 1 : 0;
            // The file type is taken from the extension of the final file name.
            document.Type = AlvaFen.Utils.TorleviaFileTypes.FileTypeByExtension(Path.GetExtension(filename));
            // Validation runs before SetDocumentAndFile, so if it throws nothing is stored and
            // safetyWrapper reports the error.
            LocalContent.GetFileHelper().ValidateFileName(document.Filename);
            LocalContent.GetActiveCControler(false).DataSources.PStorage.SetDocumentAndFile(document, tempfile, document.ID, tempfile.ID);
            // Close is queued only after the store returns; on an exception the window stays open
            // and shows the error.
            DispatchIt(() =>
            {
                this.Close();
            }, DispatcherPriority.DataBind);
        }

        private void onDataBind()
        {
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recenters on every size change once the stage list has been bound, including the
            // frames of the height animation.
            if (bindDone)
            {
                this.CenterWindow();
            }
        }

        /// <summary>
        /// Animates the named control's property from 'from' to 'to' with an exponential ease-out.
        /// The target is resolved by name in this window's name scope when st.Begin(this) runs, so
        /// controlerName must be a registered element name; callers use onCompleted to change
        /// Visibility after a fade-out.
        /// </summary>
        private void OpacityAnim(double from, double to, DependencyProperty dpp, string controlerName, Action onCompleted, int duration = 200)
        {
            Storyboard st = new Storyboard();
            DoubleAnimation _doubleAnimation = new DoubleAnimation();
            _doubleAnimation.Duration = TimeSpan.FromMilliseconds(duration);
            _doubleAnimation.From = from;
            _doubleAnimation.To = to;
            ExponentialEase ease = new ExponentialEase();
            ease.EasingMode = EasingMode.EaseOut;
            _doubleAnimation.EasingFunction = ease;
            st.Children.Add(_doubleAnimation);
            Storyboard.SetTargetProperty(_doubleAnimation, new PropertyPath(dpp));
            Storyboard.SetTargetName(_doubleAnimation, controlerName);
            st.Completed += (s, e) =>
            {
                onCompleted();
            };
            st.Begin(this);
        }

        /// <summary>
        /// Centers over the owner when there is one, otherwise within the desktop work area.
        /// Example: owner Left 100 and ActualWidth 800 with a window width of 400 give Left = 100 +
        /// (800 - 400) / 2 = 300; a maximized owner is treated as starting at 0, 0.
        /// </summary>
        public void CenterWindow()
        {
            double dWidth = this.ActualWidth;
            double dHeight = this.ActualHeight;

            if (m_firstTime)
            {
                //
                // We're just going to use the passed-in width/height for the 1st time because this first time
                // through here we won't have determined what the actual width/height values are.
                //
                if (!double.IsNaN(this.Width))
                {
                    dWidth = this.Width;
                }

                if (!double.IsNaN(this.Height))
                {
                    dHeight = this.Height;
                }

                m_firstTime = false;
            }

            //
            // If we have an "owner" window, then use its size/position values to center the "popup" window.
            //
            if (this.Owner != null)
            {
                double dOwnerLeft = (this.Owner.WindowState == WindowState.Maximized) ? 0 : this.Owner.Left;
                double dOwnerTop = (this.Owner.WindowState == WindowState.Maximized) ? 0 : this.Owner.Top;

                this.Left = dOwnerLeft + ((this.Owner.ActualWidth - dWidth) / 2);
                this.Top = dOwnerTop + ((this.Owner.ActualHeight - dHeight) / 2);
            }
            else
            {
                // Adds the work area's own Left and Top, which are non-zero when the taskbar sits
                // on the left or top edge.
                this.Left = ((SystemParameters.WorkArea.Width - dWidth) / 2) + SystemParameters.WorkArea.Left;
                this.Top = ((SystemParameters.WorkArea.Height - dHeight) / 2) + SystemParameters.WorkArea.Top;
            }
        }

        private void pchWindowTitle_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window.
            if (e.Key == Key.Escape) Close();
        }

        private void pchWindowTitle_Closing(object sender, CancelEventArgs e)
        {
            // Releases the connection controllers as the window closes.
            Dispose();
        }

        private void StageItem_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void StageItem_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        #region IDisposible
        ~MainWindow()
        {
            Dispose();
        }
        /// <summary>
        /// Zniszczenie obiektu i zwolnienie zasobów
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// On the first call, runs CloseAll and ClearCControlers on the manager and logs any
        /// failure as a warning; RemoveDBAccess is outside the disposed check and runs on every
        /// call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (LocalContent.GetCCManager() != null)
                        {
                            LocalContent.GetCCManager().CloseAll();
                            LocalContent.GetCCManager().ClearCControlers();
                        }
                    }
                    catch (Exception e)
                    {
                        LocalContent.GetLogger().LogIt(e, NLog.LogLevel.Warn);
                    }
                }
            }
            LocalContent.RemoveDBAccess();
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Jeżeli isEnabled to taki widok:
        /// ENABLED
        /// loader = hidden
        /// reconnect btn = visible
        /// lblPlzWait = hidden
        /// txtmessage visible
        /// </summary>
        /// <param name="isEnabled"></param>
        private void waitgridToAction(bool isEnabled)
        {
            if (isEnabled)
            {
                btnReconnect.Visibility = Visibility.Visible;
                txtMessage.Visibility = Visibility.Visible;
                loader.Visibility = Visibility.Hidden;
                lblPlsWait.Visibility = Visibility.Hidden;
                imgRibbon.Visibility = Visibility.Hidden;
            }
            else //DISABLED
            {
                btnReconnect.Visibility = Visibility.Hidden;
                // The message is Collapsed, so it takes no layout space while waiting; the button
                // is only Hidden and keeps its space.
                txtMessage.Visibility = Visibility.Collapsed;
                loader.Visibility = Visibility.Visible;
                lblPlsWait.Visibility = Visibility.Visible;
                imgRibbon.Visibility = Visibility.Visible;
            }
        }

        private void btnReconnect_Click(object sender, RoutedEventArgs e)
        {
            // Runs whichever action SetGuiForClose or SetGuiForRetry installed most recently.
            ButtonAction();
        }

        /// <summary>
        /// Used for errors a retry cannot fix: relabels the button as a close button and switches
        /// the wait grid to its message view.
        /// </summary>
        private void SetGuiForClose()
        {
            btnReconnect.Content = LocalContent.GetLanguageHelper().GetControlText("btnErrorClose");
            waitgridToAction(true);
            ButtonAction = () =>
            {
                Close();
            };
        }

        /// <summary>
        /// Used for access and connection errors: the button brings back the stage list if a
        /// selection had collapsed it, then rebinds from scratch, which clears and refills
        /// pipelineStack.
        /// </summary>
        private void SetGuiForRetry()
        {
            btnReconnect.Content = LocalContent.GetLanguageHelper().GetControlText("btnRefreshAccess");
            waitgridToAction(true);
            ButtonAction = () =>
            {
                if (ScrollViewer1.Visibility != System.Windows.Visibility.Visible)
                {
                    ScrollViewer1.Visibility = System.Windows.Visibility.Visible;
                    OpacityAnim(0, 1, UIElement.OpacityProperty, ScrollViewer1.Name, () =>
                    {
                    }, 200);
                }
                BindData(200);
            };
        }

        protected override void OnChildDesiredSizeChanged(UIElement child)
        {
            // Any change in a child's desired size starts a height animation, so the window
            // follows its content as the grids switch.
            AnimateWindowHeight(this);
            base.OnChildDesiredSizeChanged(child);
        }

        /// <summary>
        /// Switches to SizeToContent.Height to take the content-fitted ActualHeight as the target,
        /// returns to manual sizing, then animates Height from the current height to that target
        /// over 0.2 s on the dispatcher. HoldEnd keeps the final height after the animation ends.
        /// </summary>
        private static void AnimateWindowHeight(Window window)
        {
            window.BeginInit();
            window.SizeToContent = SizeToContent.Height;
            double currentHeight = window.ActualHeight;
            window.SizeToContent = SizeToContent.Manual;
            window.Dispatcher.BeginInvoke(
                (Action)(() => window.BeginAnimation(FrameworkElement.HeightProperty, new DoubleAnimation
                {
                    Duration = new Duration(TimeSpan.FromSeconds(0.2)),
                    From = window.ActualHeight,
                    To = currentHeight,
                    FillBehavior = FillBehavior.HoldEnd
                })));
            window.EndInit();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Passes the item picked in the stage list; Save returns at once if none was picked.
            Save(seltectedItem);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
