/*
 * Hosts a window that lets the user choose a pipeline database, checks access to it, and shows a
 * two-level tree of entity categories whose selection drives a PageManager. A constructor resolves
 * the document file and calls preinit, which builds the XAML and hooks Loaded and ContentRendered.
 * Loaded reads the last selected entity and localizes labels. ContentRendered starts a
 * BackgroundWorker that initializes the connection-controller manager, takes the active database
 * from the token and opens access; its completion fills the tree and creates the PageManager,
 * whose root page opens on the first expander expansion. Errors go through handlingWrapper, which
 * maps exception types to popups; ShowInSTAThread runs the window on its own STA thread and
 * returns SelectedPageItem.
 */
using DocumentManager.Page;
using NLog;
using AlvaFen;
using AlvaFen.Addins;
using static AlvaFen.Core.AccessManager;
using AlvaFen.Database.Torlevia;
using AlvaFen.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DocumentManager
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Bubbling routed event. AccessChecking raises it only when the access state changes to a
        /// non-null value, and reInit listens to it only while it checks access.
        /// </summary>
        public static readonly RoutedEvent AccessChangedEvent = EventManager.RegisterRoutedEvent("AccessChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MainWindow));

        public event RoutedEventHandler AccessChanged
        {
            add { AddHandler(AccessChangedEvent, value); }
            remove { RemoveHandler(AccessChangedEvent, value); }
        }
        /// <summary>
        /// Raises AccessChangedEvent with this window as the source, so handlers added through the
        /// AccessChanged accessor receive it.
        /// </summary>
        protected void RaiseAccessChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MainWindow.AccessChangedEvent, this);
            this.RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Set only in preinit. ShowInSTAThread treats null as a sign that the constructor failed
        /// before preinit ran. It restores the window layout (AutoSet) and saves it (SaveAll).
        /// </summary>
        public AlvaFen.Utils.DisplayHelper Displayhelper;
        /// <summary>
        /// Copied from DocManagerSettings by the settings constructor; it keeps its default of
        /// false in the parameterless one.
        /// </summary>
        private readonly bool useactivedb;

        /// <summary>
        /// Set by ShowPipelineChooser: true when the chooser closed without a pick, false when a
        /// database was taken. ShowInSTAThread reads it before showing the window.
        /// </summary>
        private bool closing;
        private bool disposed;
        /// <summary>
        /// Reset at the start of each handlingWrapper call. It is set to true only inside the
        /// dispatched error callbacks, so it turns true once the dispatcher has run them.
        /// ShowDialog skips showing while it is set.
        /// </summary>
        private bool errorocured;
        /// <summary>
        /// Exists only during ShowPipelineChooser; its finally block closes the chooser and sets
        /// this back to null.
        /// </summary>
        private PipelineChooser.MainWindow pchooser;
        /// <summary>
        /// Null until the first background initialization completes. It is replaced by
        /// initPageManager each time a new database is opened, which is why the tree handler checks
        /// it for null.
        /// </summary>
        private DocumentManager.Page.PageManager pm;
        private string selecteditem;
        /// <summary>
        /// ShowInSTAThread returns this value after the window's dispatcher loop has ended.
        /// </summary>
        public EntitySelection SelectedPageItem { get; set; }
        

        /// <summary>
        /// Defaults to Document in the parameterless constructor; the settings constructor takes
        /// FunctionTarget instead.
        /// </summary>
        public FunctionTargetType targetType;
        /// <summary>
        /// Tag of the tree item to preselect and of the root page to open. firstInit and reInit
        /// read it from the registry and fall back to "Addressbook".
        /// </summary>
        private string lastselectedEntity { get; set; }
        /// <summary>
        /// Filled by ShowPipelineChooser. Its teamPipelines list supplies the display name shown on
        /// the pipeline buttons.
        /// </summary>
        private AlvaFen.Utils.Token token;

        public enum FunctionTargetType
        {
            Document,
            Topic,
            ChooseEntity,
            All,
            Bookmark,
            Opportunity
        }
        /// <summary>
        /// Outcome of ShowPipelineChooser. ErrorOccured covers both a null token and any exception
        /// thrown inside the method.
        /// </summary>
        protected enum PipChooserResult
        {
            ClosedWithoutChanges,
            PipelineChoosed,
            ErrorOccured
        }

        /// <summary>
        /// One item per localized entity, rebuilt by fillTrewView. Only six of them are placed into
        /// treeView.
        /// </summary>
        private readonly List<TreeViewItem> treeviewitems = new List<TreeViewItem>();

        /// <summary>
        /// Starts true, so selection changes raised while the tree is built and the first page
        /// loads are ignored. pm_CollectionChangeCompleted clears it one second after the
        /// PageManager reports completion.
        /// </summary>
        public bool actionblocker = true;
        /// <summary>
        /// When it is not empty, firstInit starts on "Addressbook" whatever the registry holds.
        /// </summary>
        public string searchtext = string.Empty;
        /// <summary>
        /// Resolves the document path, then builds the window. Failures are logged as fatal and
        /// shown with window-less popups, and then Close is called.
        /// </summary>
        public MainWindow()
        {
            try
            {
                var test = LocalContent.GetFilePath();
                preinit();
                targetType = FunctionTargetType.Document;
            }

            catch (FileIsTooLarge ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                LocalContent.GetPopups().ShowMessageFileIsTooLarge();         
                Close();
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                LocalContent.GetPopups().ShowMessageFileNotFound();
                Close();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                Close();
            }
        }
        /// <summary>
        /// Takes the path from DocumentPack when one is given and registers its name first;
        /// otherwise it uses dmSettings.Path. The settings are copied only after preinit succeeds.
        /// The two file-error popups are queued on the dispatcher at DataBind priority and set
        /// error inside that callback. For those two cases error is therefore still false at the
        /// check below; only the general catch leads to Close here.
        /// </summary>
        public MainWindow(DocManagerSettings dmSettings)
        {
            var error = false;
            try
            {
                // If resolving the path throws, preinit never runs and Displayhelper stays null.
                if (dmSettings.DocumentPack != null)
                {
                    LocalContent.GetFileName(dmSettings.DocumentPack.Name);
                    var test = LocalContent.GetFilePath(dmSettings.DocumentPack.FullPath);
                }
                else
                {
                    var test = LocalContent.GetFilePath(dmSettings.Path);
                }
                preinit();
                targetType = dmSettings.FunctionTarget;
                LocalContent.GetLCID(dmSettings.LCID);
                searchtext = dmSettings.SearchText;
                useactivedb = dmSettings.UseActiveDB;
            }

            catch (FileIsTooLarge ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() =>
                {
                    LocalContent.GetPopups(this, true).ShowMessageFileIsTooLarge();
                    error = true;
                }), DispatcherPriority.DataBind);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() =>
                {
                    LocalContent.GetPopups(this, true).ShowMessageFileNotFound();
                    error = true;
                }), DispatcherPriority.DataBind);
            }           
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                error = true;
            }
            if (error)
                Close();
        }

        ~MainWindow()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes managed resources, suppresses finalization and then forces a garbage
        /// collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        /// <summary>
        /// The controllers are closed at most once, and only on the disposing path; a CloseAll
        /// failure is logged as a warning rather than thrown. RemoveDBAccess and setting disposed
        /// run on every call, outside the guard.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (LocalContent.GetCCManager() != null)
                            LocalContent.GetCCManager().CloseAll();

                    }
                    catch (Exception ex)
                    {
                        LocalContent.GetLogger().LogIt(ex, LogLevel.Warn);
                    }
                }
            }
            LocalContent.RemoveDBAccess();
            disposed = true;
        }

        /// <summary>
        /// Shows the window modally only when no handled error has been flagged; an exception
        /// during display is logged and not rethrown.
        /// </summary>
        public void ShowDialog()
        {
            try
            {
                if (!errorocured)
                    base.ShowDialog();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
            }
        }


        /// <summary>
        /// The AppStarting cursor stays until the block queued by RunWorkerCompleted clears it.
        /// InitializeComponent must run before anything that touches named controls, and the
        /// handlers must be attached before the window is shown so that Loaded and ContentRendered
        /// reach them.
        /// </summary>
        private void preinit()
        {
            Mouse.OverrideCursor = Cursors.AppStarting;

            InitializeComponent();
            Name = "DocumentManager";

            Displayhelper = new AlvaFen.Utils.DisplayHelper(this);
            LocalContent.GetPopups(this);
            
            ContentRendered += MainWindow_ContentRendered;
            Loaded += MainWindow_Loaded;
            loadWindowSettings();
        }

        /// <summary>
        /// BackgroundWorker runs DoWork on a pool thread, so fetching the token and opening
        /// database access happen after the first render instead of on the UI thread.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after DoWork, including when DoWork's error path has queued Close.
        /// The block returns early when no ActiveDBID exists. Inside the queued block,
        /// initPageManager must precede IsExpanded = true, because expander_Expanded is subscribed
        /// just before and calls pm.RootPage as soon as the expander expands.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                LocalContent.LoadCurrencySymbol();
                LocalContent.RemoveDBAccess(true);
                if (string.IsNullOrEmpty(LocalContent.ActiveDBID))          
                    return;

                DispatchIt(new Action(() =>
                {
                    fillTrewView();
                    btnChoosePipeline.Content = cutLongName((from x in token.teamPipelines
                                                                 where x.dbGuid.Equals(LocalContent.ActiveDBID)
                                                                 select x.displayName).FirstOrDefault());
                    btnChoosePipelineLock.Content = btnChoosePipeline.Content;
                    expander.Expanded += expander_Expanded;
                    initPageManager();
                    expander.IsExpanded = true;
   
                    Mouse.OverrideCursor = null;
                }), DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
            }          
        }

        /// <summary>
        /// ShowPipelineChooser(true) takes the last opened database from the token and returns
        /// before any chooser window is created, so no window is built on this worker thread. An
        /// ErrorOccured result becomes an InvalidOperationException, which ends in
        /// handlingWrapper's general catch. After access is granted, a null current user ID
        /// releases access and is reported as CorruptDatabase. The error callback queues Close on
        /// the UI thread.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            safetyWrapper(new Action(() =>
            {
                var chooserResult = ShowPipelineChooser(true);
                if (chooserResult == PipChooserResult.ErrorOccured)
                    throw new InvalidOperationException("Can't get the token!");
                if (chooserResult != PipChooserResult.PipelineChoosed)
                    return;
                if (!LocalContent.GetDBAccess(true))
                    throw new AccessDenied("Can't get access to torlevia!");
                if (LocalContent.GetCurrentUserID(true) == null)
                {
                    LocalContent.RemoveDBAccess(true);
                    throw new CorruptDatabase("Connection controler is null");
                }
            }), () =>
            {
                    DispatchIt(new Action(Close));   
            });   
        }

        /// <summary>
        /// Runs method synchronously on the caller's thread; cursor changes, popups, the
        /// errorocured flag and errormethod are all queued with BeginInvoke at DataBind priority.
        /// Operations of equal priority run in queue order, so the cursor reset queued in finally
        /// runs after any error callback. CorruptDatabase and AccessDenied also switch the window
        /// into the cannot-access state, and AccessDenied is logged at Error rather than Fatal.
        /// </summary>
        private void handlingWrapper(Action method, Action errormethod, bool hideAccessPopup = false)
        {
            errorocured = false;
            try
            {
                DispatchIt(new Action(() => { Mouse.OverrideCursor = Cursors.Wait; }), DispatcherPriority.DataBind);
                method.Invoke();
            }

            catch (FileIsTooLarge ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() => { LocalContent.GetPopups(this, true).ShowMessageFileIsTooLarge(); errorocured = true;  errormethod.Invoke(); }), DispatcherPriority.DataBind);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() => { LocalContent.GetPopups(this, true).ShowMessageFileNotFound(); errorocured = true;  errormethod.Invoke(); }), DispatcherPriority.DataBind);
            }
            catch (CorruptDatabase ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() =>
                {
                    LocalContent.GetPopups(this, true).ShowMessageDamagedPipeline();
                    errorocured = true;
                    CantAccessState(); errormethod.Invoke();
                }), DispatcherPriority.DataBind);
            }
            catch (AccessDenied ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                DispatchIt(new Action(() =>
                {
                    // hideAccessPopup suppresses only the busy message here; the lock state and
                    // errormethod still run.
                    if (!hideAccessPopup)
                        LocalContent.GetPopups(this, true).ShowMessageTorleviaIsBusy();
                    errorocured = true;
                    CantAccessState(); errormethod.Invoke();
                 }), DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
                DispatchIt(new Action(() => 
                {
                    
                    // The popup is chosen from the manager's stored RaisedException, not from ex.
                    // For example, the InvalidOperationException from DoWork shows the
                    // incompatible-token text only if the manager recorded a TokenIncompatible;
                    // otherwise it shows the generic message.
                    var excep = LocalContent.GetCCManager().RaisedException;
                    if (excep is TokenIncompatible)
                    {
                        LocalContent.GetPopups(this, true).ShowMessageTokenIncompatible();                        
                    }
                    else if (excep is JsonParseException)
                    {
                        LocalContent.GetPopups(this, true).ShowMessageAddinIncompatible();
                    }
                    else if (excep is EmptyToken || excep is TokenExpired)
                    {
                        LocalContent.GetPopups(this, true).ShowMessageTorleviaIsBusy();
                    }
                    else
                    {
                        LocalContent.GetPopups(this, true).ShowMessageCannotDoThisAction();
                    }
                    errorocured = true;
                    errormethod.Invoke();
                }), DispatcherPriority.DataBind);
            }  
            finally
            {
                DispatchIt(new Action(() => { Mouse.OverrideCursor = null; }), DispatcherPriority.DataBind);
            }
        }
        /// <summary>
        /// Wraps initmethod so that it runs only after the connection-controller manager
        /// initializes silently. The loop makes exactly one attempt (i runs from 1 to 1) and writes
        /// a trace line on failure. A failed init rethrows the manager's RaisedException when one
        /// exists, or else throws AccessDenied; handlingWrapper then maps either one to a popup.
        /// </summary>
        private void safetyWrapper(Action initmethod, Action errormethod, bool hideAccessPopup = false)
        {
            handlingWrapper(new Action(() => 
            {
                var initialized = false;
                for (var i = 1; i <= 1; i++)
                {              
                    if (LocalContent.GetCCManager().InitSilently() && LocalContent.GetCCManager() != null)
                    {
                        initialized = true;
                        break;
                    }
                    Trace.TraceInformation("controler not initialized, c:" + i);
                }
                if (initialized)
                    initmethod.Invoke();               
                else
                {
                    if (LocalContent.GetCCManager().RaisedException != null)
                        throw LocalContent.GetCCManager().RaisedException;
                    else
                    throw new AccessDenied("Connection controler manager initialization problem!");
                }

            }), errormethod, hideAccessPopup);
        }



        /// <summary>
        /// treeitems maps entity keys to localized display text. Each item is first tagged with its
        /// key and preselected when the key equals lastselectedEntity and the window is enabled.
        /// tvitem finds an item by comparing its Header with the localized text for a key, so it
        /// relies on the localized texts being distinct. The tree built is Addressbook with Account
        /// and Contact, then Pipeline with Opportunity and Lead; items for any other keys are
        /// created but never added.
        /// </summary>
        private void fillTrewView()
        {
            treeView.Items.Clear();
            treeviewitems.Clear();
            var treeitems = LocalContent.GetEntityLocalized(true);

            foreach (var item in treeitems.Keys)
            {
                // Preselecting through IsSelected raises SelectedItemChanged once the items enter
                // the tree; actionblocker is still true at that point, so the handler does not
                // navigate.
                treeviewitems.Add(new TreeViewItem { Tag = item, Header = treeitems[item], IsEnabled = true, ItemContainerStyle = (Style)FindResource("TreeViewItemStyle1"), IsSelected = this.IsEnabled && item == lastselectedEntity });
            }

            Func <string, TreeViewItem> tvitem = (key) => 
            {
                    return treeviewitems.FirstOrDefault(x => x.Header.ToString() == ((from y in treeitems where y.Key == key select y.Value).FirstOrDefault()));
            };

            var itAccount = tvitem("Addressbook");
            // Tags are reassigned to the fixed keys. Top-level nodes use normalBrushSideMenu and
            // child nodes use normalSubBrushSideMenu.
            itAccount.Tag = "Addressbook";
            itAccount.Background = (DrawingBrush)this.FindResource("normalBrushSideMenu");

                var itAddressbook = tvitem("Account");
                itAddressbook.Tag = "Account";
                itAddressbook.Background = (DrawingBrush)this.FindResource("normalSubBrushSideMenu");

                    var itSubAccount = tvitem("Contact");
                    itSubAccount.Tag = "Contact";
                    itSubAccount.Background = (DrawingBrush)this.FindResource("normalSubBrushSideMenu");

                    itAccount.Items.Add(itAddressbook);
                    itAccount.Items.Add(itSubAccount);
                    itAccount.IsExpanded = true;

            var itPipeline = tvitem("Pipeline");
            itPipeline.Tag = "Pipeline";
            itPipeline.Background = (DrawingBrush)this.FindResource("normalBrushSideMenu");

                var itOpportunity = tvitem("Opportunity");
                itOpportunity.Tag = "Opportunity";
                itOpportunity.Background = (DrawingBrush)this.FindResource("normalSubBrushSideMenu");

                    var itLead = tvitem("Lead");
                    itLead.Tag = "Lead";
                    itLead.Background = (DrawingBrush)this.FindResource("normalSubBrushSideMenu");

                itPipeline.Items.Add(itOpportunity);
                itPipeline.Items.Add(itLead);
                itPipeline.IsExpanded = true;

            treeView.Items.Add(itAccount);
            treeView.Items.Add(itPipeline);
        }
        /// <summary>
        /// Suppresses the manager's own popups before requesting the token. With useActiveDB set,
        /// it takes lastOpenedDbGuid without any UI. Otherwise it offers only pipelines whose
        /// database file exists and that have not expired, preselects the last opened one, and owns
        /// the dialog only when this window has a position (Top is not NaN). The finally block
        /// always closes the chooser. If the user cancels while no database is active, it also
        /// closes this window; when an old ActiveDBID is still set, the window stays open.
        /// </summary>
        protected PipChooserResult ShowPipelineChooser (bool useActiveDB)
        {
            var result = PipChooserResult.ClosedWithoutChanges;
            try
            {
                LocalContent.GetCCManager().NoPopUps = true;
                token = LocalContent.GetCCManager().GetToken();
                if (token == null)
                    return PipChooserResult.ErrorOccured;
                if (useActiveDB)
                {                  
                    LocalContent.ActiveDBID = token.lastOpenedDbGuid;
                    closing = false;
                    return PipChooserResult.PipelineChoosed;
                }
                var teamPipelines = token.teamPipelines.Where(x => x.dbFileExists == true && x.expired == false).ToList();

                pchooser = new PipelineChooser.MainWindow();
                pchooser.Closed += (s, e) => { result = PipChooserResult.ClosedWithoutChanges; };
                if (!double.IsNaN(Top))
                {
                    pchooser.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    pchooser.Owner = this;
                    pchooser.WindowStyle = WindowStyle.ToolWindow;
                }
                pchooser.Title = LocalContent.GetLanguageHelper().GetText("MessageTitleDocumentManager");
                pchooser.progressText = LocalContent.GetLanguageHelper().GetControlText("progressText");
                pchooser.isActiveLocalizedText = LocalContent.GetLanguageHelper().GetText("isActiveLocalizedText");
                pchooser.isTrialLocalizedText = LocalContent.GetLanguageHelper().GetText("isTrialLocalizedText");
                pchooser.noImageText = LocalContent.GetLanguageHelper().GetText("noImageText");
                pchooser.BindData<TeamPipeline>(teamPipelines, token.lastOpenedDbGuid);
                pchooser.ShowDialog();
                if (!string.IsNullOrEmpty(pchooser.DbGuid))
                {
                    closing = false;
                    LocalContent.ActiveDBID = pchooser.DbGuid;
                    return PipChooserResult.PipelineChoosed;
                }
                else
                {
                    closing = true; return PipChooserResult.ClosedWithoutChanges;
                }
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return PipChooserResult.ErrorOccured;
            }
            finally             
            {               
                if (pchooser != null)
                {
                    pchooser.Close();
                    pchooser = null;
                }
                if (closing && string.IsNullOrEmpty(LocalContent.ActiveDBID))
                    Close();
            }
          
        }
        /// <summary>
        /// Replaces any earlier PageManager with one bound to the trans element and this window.
        /// The completion handler is what later releases actionblocker.
        /// </summary>
        private void initPageManager()
        {
            pm = null;
            pm = new PageManager(trans, this);
            pm.CollectionChangeCompleted += pm_CollectionChangeCompleted;
            pm.CollectionChanging += pm_CollectionChanging;
        }

        /// <summary>
        /// Called on window closing and on every size change.
        /// </summary>
        private void saveWindowSettings()
        {        
            Displayhelper.SaveAll();
        }

        private void loadWindowSettings() 
        {
            Displayhelper.AutoSet();
        }

        

        private void Window_KeyDown_1(object sender, KeyEventArgs e)
        {
        }

        private void btnPipOpen_Click(object sender, RoutedEventArgs e)
        {
            ProcessHooks.ShowTorlevia(IntPtr.Zero);
        }

        /// <summary>
        /// Runs an access check inside safetyWrapper with access popups hidden and an empty error
        /// callback. The active page is refreshed only when access comes back true. A pool task
        /// re-enables the button one second later through the dispatcher, whatever the outcome.
        /// </summary>
        private void btnRefreshAccess_Click_1(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            btn.IsEnabled = false;
            safetyWrapper(new Action(() =>
                 {    var accessgranted = AccessChecking(null, true);
                      if (accessgranted == true) pm.RefreshDataOnActivePage();
                 } ), () => { }, true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.DispatchIt(() =>
                {
                    btn.IsEnabled = true;
                });
            });
        }

        /// <summary>
        /// WPF windows need an STA thread, so the window gets a dedicated thread with its own
        /// dispatcher loop. The settings use the current LCID, an optional package built from the
        /// document's name and temporary file, and UseActiveDB set to true. The caller blocks on
        /// Join until that loop ends, then receives SelectedPageItem or null. An exception on the
        /// thread is logged there and shown as a cannot-do popup on the calling thread.
        /// </summary>
        public static EntitySelection ShowInSTAThread(OfficeDocument doc = null, TorleviaAccess torleviaAccess = null, List<TorleviaConnectionControler> pControlers = null, FunctionTargetType functionTarget = FunctionTargetType.Document)
        {
            EntitySelection result = null;
            bool raisedError = false;
            Thread newWindowThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Installing a DispatcherSynchronizationContext lets the BackgroundWorker
                    // started in ContentRendered post RunWorkerCompleted back to this thread's
                    // dispatcher.
                    SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

                    var dmSettings = new DocManagerSettings 
                    { 
                        LCID = LocalContent.GetLCID(), 
                        DocumentPack = doc != null ? new DocumentPackage(doc.Name, doc.TempFile) : null, 
                        UseActiveDB = true, 
                        FunctionTarget = functionTarget };
                    var dm = new MainWindow(dmSettings);
                    // Without preinit only the queued file-error popup runs, then the loop ends.
                    if (dm.Displayhelper == null)
                    {
                        // Background priority is lower than DataBind, so the popup queued by the
                        // constructor runs before the shutdown stops Dispatcher.Run.
                        Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                        Dispatcher.Run();
                        dm.Dispose();
                        dm = null;
                        return;
                    }
                    dm.Displayhelper.IgnoreSetting = true;
                    dm.Displayhelper.AutoSet();
                    // Closing the window shuts down this thread's dispatcher; Dispatcher.Run then
                    // returns and the selection is read.
                    dm.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
                    if (!dm.closing)
                    {
                        dm.Show();
                        Dispatcher.Run();
                        // Read after the loop has ended; Dispose then closes the controllers and
                        // releases database access on this same thread.
                        result = dm.SelectedPageItem;
                        dm.Dispose();
                        dm = null;
                    }
                    else
                    {
                        dm.Dispose();
                        dm = null;
                    }
                }
                catch (Exception ex)
                {
                    raisedError = true;
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                }
            }));
            newWindowThread.SetApartmentState(ApartmentState.STA);
            newWindowThread.Start();
            newWindowThread.Join();
            newWindowThread = null;
            if (raisedError)
                LocalContent.GetPopups().ShowMessageCannotDoThisAction();
            return result;

            
        }

        /// <summary>
        /// Fires once. It opens the root page for lastselectedEntity and hides the wait overlay,
        /// then unsubscribes, so later expansions by AccessChecking do not reload the root page.
        /// </summary>
        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            pm.RootPage(lastselectedEntity);
            WaitgGrid.Visibility = Visibility.Hidden;
            expander.Expanded -= expander_Expanded;
        }

        private void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            
        }

        private void sb_Completed(object sender, EventArgs e)
        {
            
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {

            firstInit();
        }
        
        /// <summary>
        /// Loaded runs before ContentRendered, so lastselectedEntity is set before fillTrewView and
        /// expander_Expanded use it. For example, a registry value of "Pipeline" with searchtext
        /// "abc" still starts on "Addressbook". It also sets the wait cursor and the localized
        /// captions.
        /// </summary>
        private void firstInit()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            lastselectedEntity = LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.LastSelectedItem);
            if (string.IsNullOrEmpty(lastselectedEntity) || !string.IsNullOrEmpty(searchtext))
            {
                lastselectedEntity = "Addressbook";
            }       

                lblPlsWait.Content = LocalContent.GetLanguageHelper().GetControlText("lblPlsWait");
                Title = LocalContent.GetLanguageHelper().GetText("MessageTitleDocumentManager");
                btnPipOpen.Content = LocalContent.GetLanguageHelper().GetControlText("btnTorleviaOpen");
                btnRefreshAccess.Content = LocalContent.GetLanguageHelper().GetControlText("btnRefreshAccess");            
        }

        /// <summary>
        /// pre reads the current state without reloading; the second call applies value and reload.
        /// The result is three-valued: true unlocks the page, false shows no-access and null shows
        /// cannot-access. The event fires only when the state changes to a non-null value: null to
        /// true raises it, while true to null does not.
        /// </summary>
        public bool? AccessChecking(bool? value, bool reload)
        {
            var pre = LocalContent.AccessGranted(null, false, false);

            var accessGranted = LocalContent.AccessGranted(value, reload, true);
            if (accessGranted == true)
            {
                expander.IsExpanded = true;
                lockGrid.Visibility = Visibility.Hidden;
            }
            else if (accessGranted == false)  
                NoAccessState();              
            else if (accessGranted == null)
                CantAccessState();

            if (pre != accessGranted && accessGranted != null)
                RaiseAccessChangedEvent();

            return accessGranted;        
        }

        /// <summary>
        /// Queued on the dispatcher, so any thread may call it. It collapses the expander, shows
        /// the lock overlay with the no-access text and hides the wait grid.
        /// </summary>
        public void NoAccessState()
        {
            DispatchIt(new Action(() => 
            {
                expander.IsExpanded = false;
                lockGrid.Visibility = Visibility.Visible;
                lbllocked.Content = LocalContent.GetLanguageHelper().GetControlText("lblNoAccess");
                WaitgGrid.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Same as NoAccessState except for the label text key.
        /// </summary>
        public void CantAccessState()
        {
            DispatchIt(new Action(() =>
            {
                expander.IsExpanded = false;
                lockGrid.Visibility = Visibility.Visible;
                lbllocked.Content = LocalContent.GetLanguageHelper().GetControlText("lblCantAccess");
                WaitgGrid.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Runs inside safetyWrapper from the pipeline button with the chooser dialog shown. Any
        /// result other than ClosedWithoutChanges, ErrorOccured included, enters the block.
        /// Removing the handler before adding it keeps a single subscription even if an earlier
        /// call threw before its final removal. Only when the database changed does it repeat
        /// DoWork's access and user checks, reload the last selected entity, relabel the buttons
        /// and build a new PageManager.
        /// </summary>
        private void reInit(string oldDBID)
        {
            if (ShowPipelineChooser(false) != PipChooserResult.ClosedWithoutChanges)
            {
                AccessChanged -= MainWindow_AccessChanged;
                AccessChanged += MainWindow_AccessChanged;
                AccessChecking(null, true);
                if (oldDBID != LocalContent.ActiveDBID)
                {
                    if (!LocalContent.GetDBAccess(true))
                        throw new AccessDenied("Can't get access to torlevia!");

                    if (LocalContent.GetCurrentUserID(true) == null)
                    {
                        LocalContent.RemoveDBAccess(true);
                        throw new CorruptDatabase("Connection controler is null");
                    }

                    LocalContent.RemoveDBAccess(true);
                    lastselectedEntity = LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.LastSelectedItem);
                    if (string.IsNullOrEmpty(lastselectedEntity))
                        lastselectedEntity = "Addressbook";
                
                    btnChoosePipeline.Content = cutLongName((from x in token.teamPipelines
                                                             where x.dbGuid.Equals(LocalContent.ActiveDBID)
                                                             select x.displayName).FirstOrDefault());
                    btnChoosePipelineLock.Content = btnChoosePipeline.Content;

                    initPageManager();
                    pm.RootPage(lastselectedEntity);
                }
                AccessChanged -= MainWindow_AccessChanged;
            }        
        }

        private void MainWindow_AccessChanged(object sender, RoutedEventArgs e)
        {
            pm.RefreshDataOnActivePage();
        }

        private void expMenu_Collapsed(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Ignored while actionblocker is set. The tag is written to the registry, so firstInit and
        /// reInit start on it next time, and the root page is opened when a PageManager exists.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (actionblocker)
                return;
            var ti = e.NewValue as TreeViewItem;
            if (ti == null)
                return;
            selecteditem = ti.Tag.ToString();
            LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.LastSelectedItem, selecteditem);
            if (pm != null)
                pm.RootPage(selecteditem);
        }

        private void pm_CollectionChanging(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// A pool task waits one second and then clears actionblocker on the UI thread; until then
        /// tree selections do not navigate.
        /// </summary>
        private void pm_CollectionChangeCompleted(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.Dispatcher.BeginInvoke(new Action(() => { this.actionblocker = false; }));
            });
            
        }

        /// <summary>
        /// ActiveDBID lives on LocalContent rather than on this window, so it is cleared here and a
        /// later window starts with no active database.
        /// </summary>
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            LocalContent.RemoveDBAccess();
            saveWindowSettings();
            LocalContent.ActiveDBID = null;
        }

        /// <summary>
        /// The old ID is captured before reInit runs. The error callback restores it, so a failed
        /// switch leaves the previous database active. Access popups are hidden, and the button is
        /// re-enabled after 500 ms.
        /// </summary>
        private void btnChoosePipeline_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            btn.IsEnabled = false;
            var oldDBID = LocalContent.ActiveDBID;
            safetyWrapper(new Action(() =>{reInit(oldDBID);}), () => {LocalContent.ActiveDBID = oldDBID;}, true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                this.DispatchIt(() =>
                {
                    btn.IsEnabled = true;
                });
            });
        }
        /// <summary>
        /// Always asynchronous, even when called on the UI thread. Callers that need a fixed order
        /// rely on equal-priority operations running in the order they were queued.
        /// </summary>
        public void DispatchIt(Action act, DispatcherPriority dispatcherpriority = DispatcherPriority.DataBind )
        {
            Dispatcher.BeginInvoke(act, dispatcherpriority);
        }

        /// <summary>
        /// Saves the layout on every resize event, not only on close.
        /// </summary>
        private void Window_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {
            saveWindowSettings();
        }

        /// <summary>
        /// Count() on a string counts its characters. Names of 28 or more characters keep their
        /// first 25 and gain "...", so a 30-character name becomes 28 characters; a 27-character
        /// name is returned unchanged.
        /// </summary>
        private string cutLongName(string inputString)
        {
            if (inputString.Count() >= 28)
               inputString = inputString.Substring(0, 25) + "...";
            return inputString;
        }




    }
}
