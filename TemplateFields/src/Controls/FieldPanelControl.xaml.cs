/***************************************************************************************
File: FieldPanelControl.xaml.cs
***************************************************************************************/

using AlvaFen.Database.Torlevia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DataFields = System.Collections.Generic.List<AlvaFen.Database.Torlevia.DroppableField>;

namespace TemplateFields.Controls
{
    /// <summary>
    /// Interaction logic for FieldPanelControl.xaml
    /// </summary>
    public partial class FieldPanelControl: UserControl, iFieldPanel
    {
        /// <summary>
        /// Setting the template moves the BeforeDrop, AfterDrop and BindCompleted subscriptions
        /// from the previous template to the new one and hands it this panel's instanceId. A
        /// non-null value is expected, because instanceId is written on it right after the
        /// assignment.
        /// </summary>
        public TemplateFields.DocumentTemplates.FieldTemplate FieldtemplateStore
        {
           get{
                return _fieldtemplateStore;            
           } 
           set{
                // On the first assignment there is no previous template, so nothing is detached.
                if(_fieldtemplateStore != null)
                {
                    BeforeDrop-=_fieldtemplateStore.BeforeFieldDrop;
                    AfterDrop-=_fieldtemplateStore.AfterFieldDrop;
                    BindCompleted-=_fieldtemplateStore.BindCompleted;
                }
                _fieldtemplateStore = value;
                // Passing the per-panel id lets the template reach the same active database entry
                // in LocalContent that this panel uses.
                _fieldtemplateStore.instanceId = this.instanceId;  

                // Removing before adding keeps exactly one subscription per event when the same
                // template is assigned twice.
                BeforeDrop-=_fieldtemplateStore.BeforeFieldDrop;
                AfterDrop-=_fieldtemplateStore.AfterFieldDrop;
                BindCompleted-=_fieldtemplateStore.BindCompleted;

                BeforeDrop+=_fieldtemplateStore.BeforeFieldDrop;
                AfterDrop+=_fieldtemplateStore.AfterFieldDrop;
                BindCompleted+=_fieldtemplateStore.BindCompleted;
           } 
        }
        TemplateFields.DocumentTemplates.FieldTemplate _fieldtemplateStore;

        /// <summary>
        /// BeforeDrop is raised just before DoDragDrop starts, and AfterDrop is raised after
        /// DoDragDrop returns and DroppedField has been resolved.
        /// </summary>
        public event DropEventHandler BeforeDrop;
        public event DropEventHandler AfterDrop;
        /// <summary>
        /// Raised from the background task at the end of every BindData run, whether it succeeded
        /// or failed, so handlers run off the UI thread.
        /// </summary>
        public event EventHandler BindCompleted;
        /// <summary>
        /// Reads the active database id stored for this panel's instanceId; the setter discards any
        /// value it is given.
        /// </summary>
        public string DbId { get {return LocalContent.GetActiveDbId(instanceId);} set{} }
        /// <summary>
        /// Set only after a drag finishes, so BeforeDrop handlers still see the previous drag's
        /// field, or null on the first drag.
        /// </summary>
        public DroppableField DroppedField { get; set; }

        /// <summary>
        /// Set to true in the finally block of every BindData run, including failed ones.
        /// </summary>
        public bool FirstBind;

        /// <summary>
        /// Replaced on the background task by BindData, then read by fillTrewView and
        /// getDroppedField.
        /// </summary>
        private DataFields fieldList {get;set;}
        /// <summary>
        /// A random name from Path.GetRandomFileName that keys this panel's active database in
        /// LocalContent, so several panels can each point at a different database.
        /// </summary>
        private string instanceId {get;set;}

        /// <summary>
        /// Cache of the four root items built by fillTrewView; getTVItem finds them by tag.
        /// </summary>
        private List<TreeViewItem> treeviewitems = new List<TreeViewItem>();
        /// <summary>
        /// Maps entity names to localized headers; fillTrewView indexes it with "Account",
        /// "Contact", "Lead" and "Opportunity", so a missing key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string,string> treeitems = new Dictionary<string, string>();

        /// <summary>
        /// Remembers the expanded state of each root item by tag, so the state can be restored when
        /// the search text is cleared.
        /// </summary>
        private List<TVItem> _tempRootItems = new List<TVItem>();

        private class TVItem
        {
            public string Tag { get; set; }
            public bool IsExpanded { get; set; }
        }
            
        public FieldPanelControl()
        {
            InitializeComponent();
            // Generated once per control instance, before Init runs.
            instanceId = Path.GetRandomFileName();

            Init();
        }
        private void Init()
        {

            // Dispose runs when this thread's dispatcher shuts down while the panel is loaded.
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            // Removing before adding keeps a single ShutdownStarted subscription even when the
            // panel is loaded several times.
            this.Loaded += (s, e) =>
            {
                this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
                this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            };
            // Once unloaded, the panel is no longer disposed at dispatcher shutdown.
            this.Unloaded += (s, e) => { this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted; };

            // Fills the localized captions for the pipeline button, the wait label, the reconnect
            // button and the busy message.
            btnChangePipeline.Content = AlvaFen.LocalContent.GetLanguageHelper().GetControlText("pchWindowTitle");
            lblPlsWait.Content = AlvaFen.LocalContent.GetLanguageHelper().GetControlText("progressText");
            btnReconnect.Content = AlvaFen.LocalContent.GetLanguageHelper().GetControlText("btnRefreshAccess");
            txtMessage.Text =
                AlvaFen.LocalContent.GetLanguageHelper().GetText(
                    "ShowMessageTorleviaIsBusyRefresh");
            
            // Starts in the loading state: loader visible, reconnect button and message hidden.
            waitgridToReconnect(false);

            startPoint = new Point();

            fieldList = new DataFields();
            treeView.Items.Clear();
            treeviewitems.Clear();

            // Loaded once here; later binds reuse the same headers.
            treeitems = AlvaFen.LocalContent.GetEntityLocalized(true);
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Dispose();
        }
        
        public void RaiseBindCompleted()
        {
            BindCompleted?.Invoke(this, new EventArgs());
        }
        public void RaiseBeforeDrop()
        {
            // DbId is read at raise time, so handlers receive the database active at that moment.
            BeforeDrop?.Invoke(this,new DropEventArgs(DroppedField,DbId));
        }
        public void RaiseAfterDrop()
        {
            AfterDrop?.Invoke(this,new DropEventArgs(DroppedField,DbId));
        }

        /// <summary>
        /// Recorded on left-button press relative to the root element and compared on mouse move to
        /// detect a drag.
        /// </summary>
        private Point startPoint;
       
        private void treeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
        }

                
        /// <summary>
        /// A drag starts only while the left button is held and the pointer has moved past the
        /// system minimum in either axis. Example: a press at (100,100) and a move to (100,107)
        /// gives diff.Y of -7; if 7 exceeds MinimumVerticalDragDistance, the drag begins.
        /// </summary>
        private void treeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point mousePos = e.GetPosition(null);
                Vector diff = startPoint - mousePos;

                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance  ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // Uses the selected item rather than the item under the cursor, so the field
                    // dragged is whichever one is selected.
                    TreeViewItem treeViewItem = treeView.SelectedItem as TreeViewItem;
                    if (treeViewItem != null)
                    {
                        // The four entity root items are headers, not fields, so they start no
                        // drag.
                        if(treeViewItem.Tag=="Account" || treeViewItem.Tag=="Contact" || treeViewItem.Tag=="Lead" || treeViewItem.Tag=="Opportunity")
                            return;

                        RaiseBeforeDrop();
                        // The payload is an empty string and DoDragDrop blocks until the drop
                        // ends; the receiver learns which field was dropped through the AfterDrop
                        // event, not through the data object.
                        DragDrop.DoDragDrop(treeView, string.Empty, DragDropEffects.Copy);
                        
                        DroppedField = getDroppedField(treeViewItem.Tag);

                        RaiseAfterDrop();
                    }
                }
            }
        }



        /// <summary>
        /// Matches the item's tag, which holds the field ID, against fieldList and returns the
        /// first hit, or null when the tag is null or matches nothing.
        /// </summary>
        private DroppableField getDroppedField(object itemID)
        {
            if(itemID!=null)
            {
                return fieldList.Where(x=>x.ID == itemID.ToString()).FirstOrDefault();
            }
                
            return null;
        }

        /// <summary>
        /// Shows the wait grid, then connects and loads the fields on a background task, pushing
        /// every UI change back through DispatchIt.
        /// </summary>
        public void BindData(string dbGuid = null, int timeToWait = 0 )
        {
            
            // Root items are hidden while loading and shown again only when loading succeeds.
            visibleChangeTreeViewItems(Visibility.Hidden);
            WaitgGrid.Visibility = Visibility.Visible;
            waitgridToReconnect(false);
            
            Task.Factory.StartNew(() =>
            {
  
                // The delay lets a caller postpone the attempt; btnReconnect_Click passes 500 ms,
                // and a timeToWait of 0 continues at once.
                Thread.Sleep(timeToWait);

                try
                {
                    // A given dbGuid becomes this panel's active database before the connection is
                    // made; a null keeps whatever is already set.
                    if(dbGuid != null)
                    {
                        LocalContent.SetActiveDbId(instanceId, dbGuid);
                    }

                    bool init = false;
                    // Up to three initialization attempts with a 500 ms pause after each failure,
                    // including the last, so three failures spend about 1.5 s sleeping.
                    for (int c = 1; c <= 3; c++)
                    {
                        if (LocalContent.GetCCManager().InitSilently())
                        {
                            if (LocalContent.GetCCManager() !=null)
                            {
                                init = true;
                                break;
                            }
                        }
                        System.Diagnostics.Trace.TraceInformation("controler not initialized, c:"+c);
                        Thread.Sleep(500);
                    }

                    // After three failures, the manager's stored exception is rethrown if there is
                    // one, otherwise AccessDenied; the catch below turns either into the reconnect
                    // view.
                    if (!init)
                    {
                        //maybe previous run fault
                        if (LocalContent.GetCCManager().RaisedException != null)
                            throw LocalContent.GetCCManager().RaisedException;
                        else
                            throw new AlvaFen.Utils.AccessDenied("Connection controler manager initialization problem!");
                    }

                    // Keeps an already chosen database; only when none is set does it fall back to
                    // the token's last opened database.
                    LocalContent.SetActiveDbId(instanceId, LocalContent.GetActiveDbId(instanceId) ?? LocalContent.GetCCManager().token.lastOpenedDbGuid);

                    // Looks up the display name of the pipeline whose dbGuid equals the active id;
                    // it is null when none matches, which leaves the button caption empty.
                    string _pipelineName = LocalContent.GetCCManager().token.teamPipelines
                        .Where(x => x.dbGuid == LocalContent.GetActiveDbId(instanceId))
                            .Select(x => x.displayName).FirstOrDefault();
                    
                    DispatchIt(() =>
                    {
                        btnChangePipeline.Content =  _pipelineName;
                    }, DispatcherPriority.DataBind);

                    // Fields are read only when database access is granted; otherwise an exception
                    // routes the flow to the reconnect view.
                    if (LocalContent.GetDBAccess(instanceId))
                    {
                        fieldList = LocalContent
                                        .GetActiveCControler(instanceId, false)
                                            .DataSources.PStorage
                                                .GetDroppableFields().ToList();

                        // Tree building creates WPF elements and must run on the UI thread, so it
                        // is queued to the dispatcher instead of running on the task.
                        DispatchIt(() =>
                                    {
                                        fillTrewView(null);
                                        WaitgGrid.Visibility = Visibility.Hidden;
                                        visibleChangeTreeViewItems(Visibility.Visible);
                                    }, DispatcherPriority.DataBind);
                    }
                    else
                        throw new Exception("Can't get access to torlevia!");
                }
                catch (Exception ex)
                {
                    // The error is logged before the message is chosen from the manager's
                    // RaisedException, not from the caught exception.
                    AlvaFen.LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);

                    // For an incompatible token, the reconnect view is shown and its button is
                    // hidden again, because retrying cannot help; the two calls must stay in that
                    // order.
                    if (LocalContent.GetCCManager().RaisedException is AlvaFen.Utils.TokenIncompatible)
                    {
                        DispatchIt(() =>
                        {
                            txtMessage.Text =
                                AlvaFen.LocalContent.GetLanguageHelper().GetText(
                                    "ShowMessageTorleviaIsNotCompatible");
                            waitgridToReconnect(true);
                            btnReconnect.Visibility = Visibility.Hidden;
                        }, DispatcherPriority.DataBind);
                    }
                    else
                    {
                        // Any other failure shows the busy message with the reconnect button
                        // available.
                        DispatchIt(() =>
                        {
                            txtMessage.Text =
                                AlvaFen.LocalContent.GetLanguageHelper().GetText(
                                    "ShowMessageTorleviaIsBusyRefresh");
                            waitgridToReconnect(true);
                            
                        }, DispatcherPriority.DataBind);
                    }
                }
                finally
                {
                    // Runs on success and failure alike: it releases database access, marks the
                    // bind as done and notifies BindCompleted subscribers.
                    LocalContent.RemoveDBAccess(true);
                    FirstBind = true;
                    RaiseBindCompleted();
                }

            });
        }

        /// <summary>
        /// Creates the four hidden root items, adds them to the tree on first use, and refills each
        /// with that entity's fields filtered by filterString.
        /// </summary>
        private void fillTrewView(string filterString)
        {
                  
            // Each call appends new root items to treeviewitems, and getTVItem returns the first
            // match by tag.
            treeviewitems.Add(new TreeViewItem()
            {
                Tag = "Account",
                Header = treeitems["Account"],
                IsEnabled = true,
                ItemContainerStyle = (Style)this.FindResource("TreeViewItemStyle1"),
                Background = (DrawingBrush)this.FindResource("normalBrushSideMenu"),
                Visibility = Visibility.Hidden
            });

            treeviewitems.Add(new TreeViewItem()
            {
                Tag = "Contact",
                Header = treeitems["Contact"],
                IsEnabled = true,
                ItemContainerStyle = (Style)this.FindResource("TreeViewItemStyle1"),
                Background = (DrawingBrush)this.FindResource("normalBrushSideMenu"),
                Visibility = Visibility.Hidden
            });

            treeviewitems.Add(new TreeViewItem()
            {
                Tag = "Lead",
                Header = treeitems["Lead"],
                IsEnabled = true,
                ItemContainerStyle = (Style)this.FindResource("TreeViewItemStyle1"),
                Background= (DrawingBrush)this.FindResource("normalBrushSideMenu"),
                Visibility = Visibility.Hidden
            });

            treeviewitems.Add(new TreeViewItem()
            {
                Tag = "Opportunity",
                Header = treeitems["Opportunity"],
                IsEnabled = true,
                ItemContainerStyle = (Style)this.FindResource("TreeViewItemStyle1"),
                Background = (DrawingBrush)this.FindResource("normalBrushSideMenu"),
                Visibility = Visibility.Hidden
            });

            // Fills one root item with matching fields, sorted by header, and wires the
            // click-to-toggle handler once.
            Func<string, TreeViewItem, TreeViewItem> setData = (entityName, parent) =>
            {

                // Removing before adding keeps a single toggle handler across refills.
                parent.MouseLeftButtonUp -= parent_MouseLeftButtonUp;
                parent.MouseLeftButtonUp += parent_MouseLeftButtonUp;

                IEnumerable<DroppableField> db = null;
                
                // The filter is a case-insensitive substring match on LocalizedName. Example:
                // filter "mail" matches "E-Mail" because "e-mail" contains "mail".
                if(!String.IsNullOrEmpty(filterString))
                {
                    db = (fieldList.Where(x => x.EntityName.ToLower() == entityName.ToLower()
                                            && x.LocalizedName.ToLower().Contains(filterString.ToLower())));

                }
                else
                {
                    db = fieldList.Where(x => x.EntityName.ToLower() == entityName.ToString().ToLower());
                }

                // All is used only to iterate; the lambda always returns true, so every matching
                // field is visited.
                db.All(x =>
                {

                    // The field ID goes into Tag, which is what getDroppedField later matches
                    // after a drag.
                    TreeViewItem titem = new TreeViewItem()
                    {
                        Header = x.LocalizedName,
                        Tag = x.ID,
                        Background = (DrawingBrush)this.FindResource("normalSubBrushSideMenu")

                    };

                    // Marking the preview event handled keeps the bubbling mouse-up, including the
                    // parent's toggle, from running when a field is clicked.
                    titem.PreviewMouseUp += (s, e) => { e.Handled = true; };

                    titem.MouseEnter += (s, e) => { titem.Cursor = Cursors.Hand; };
                    titem.MouseLeave += (s, e) => { titem.Cursor = Cursors.None; };


                    parent.Items.Add(titem);
                    return true;
                });

                // Sorting through the item collection view orders children by header without
                // rebuilding them.
                parent.Items.SortDescriptions.Clear();
                parent.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));

                return parent;

            };

            // Returns the root already in the tree, or adds the cached one, so roots are added to
            // treeView only once.
            TreeViewItem parent1 = getParrentTreeViewITem("Account");
            TreeViewItem parent2 = getParrentTreeViewITem("Contact");
            TreeViewItem parent3 = getParrentTreeViewITem("Lead");
            TreeViewItem parent4 = getParrentTreeViewITem("Opportunity");

            // setEvents runs before any children are added and needs the item's template, which it
            // applies itself.
            setEvents(parent1);
            setEvents(parent2);
            setEvents(parent4);
            setEvents(parent3);

            // Clearing before refilling stops a rebind from duplicating fields.
            parent1.Items.Clear();
            setData("Account", parent1);

            parent2.Items.Clear();
            setData("Contact", parent2);

            parent4.Items.Clear();
            setData("Opportunity", parent4);

            parent3.Items.Clear();
            setData("Lead", parent3);

            
        }

        /// <summary>
        /// ApplyTemplate makes the template parts available. "Expander" and "mainGrid" must exist
        /// in the item's template, or FindName returns null and the cast or the += throws.
        /// </summary>
        private void setEvents(TreeViewItem tvi)
        {
            tvi.ApplyTemplate();
            ToggleButton _tb = (ToggleButton)tvi.Template.FindName("Expander", tvi);
            _tb.Click += _tb_Click;

            Grid _grid = (Grid)tvi.Template.FindName("mainGrid", tvi);
            _grid.MouseUp += _grid_MouseUp;

        }

        /// <summary>
        /// Stores the opposite of the current state, which is the state the item takes once this
        /// click's toggle applies.
        /// </summary>
        private void _grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvir = ((sender as Grid).TemplatedParent) as TreeViewItem;
            storeExpanded(tvir, !tvir.IsExpanded);
        }

        /// <summary>
        /// Stores IsExpanded as it reads when the expander button's Click fires.
        /// </summary>
        private void _tb_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvir = ((sender as ToggleButton).TemplatedParent) as TreeViewItem;
            storeExpanded(tvir, tvir.IsExpanded);
        }

        /// <summary>
        /// Updates or inserts the remembered state keyed by the item's tag string; there is at most
        /// one entry per tag.
        /// </summary>
        private void storeExpanded(object sender, bool isExpanded)
        {
            TreeViewItem item = sender as TreeViewItem;

            TVItem stored = _tempRootItems.Where(x=>x.Tag==item.Tag.ToString()).FirstOrDefault();

            if(stored == null)
            {
                _tempRootItems.Add(new TVItem() { Tag = item.Tag.ToString(), IsExpanded = isExpanded });
            }
            else
            {
                stored.IsExpanded = isExpanded;
            }
        }

        /// <summary>
        /// Only root items are changed; their children follow their parent's visibility.
        /// </summary>
        private void visibleChangeTreeViewItems(Visibility visibility)
        {
            foreach (TreeViewItem tvi in treeView.Items)
            {
                tvi.Visibility = visibility;
            }
        }

        /// <summary>
        /// Searches the tree's root items for a tag equal to tagValue and returns null when none
        /// matches.
        /// </summary>
        private TreeViewItem findParrentTVItem(string tagValue)
        {
            TreeViewItem found = null;
            foreach (TreeViewItem tvi in treeView.Items)
            {
                if (tvi.Tag == tagValue)
                {
                    found = tvi;
                    break;
                }
            }
            return found;
        }

        private TreeViewItem getTVItem(string name)
        {
            return treeviewitems.Where(x => x.Tag.ToString() == name).FirstOrDefault();
        }

        /// <summary>
        /// Either finds the root already in the tree or adds it there before returning it.
        /// </summary>
        private TreeViewItem getParrentTreeViewITem(string name)
        {
            TreeViewItem found = findParrentTVItem(name);
            if (found == null)
            {
                found = getTVItem(name);
                treeView.Items.Add(found);
            }
            return found;
        }

        /// <summary>
        /// Clicking a root item flips its expansion.
        /// </summary>
        private void parent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            item.IsExpanded = !item.IsExpanded;
        }

        private void treeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued at DataBind priority, so the wait grid hides after pending binding work.
            DispatchIt(()=>
            {
                WaitgGrid.Visibility = Visibility.Hidden;
            },DispatcherPriority.DataBind);
        }

        /// <summary>
        /// While text is present every root expands so matches show; when the box is emptied, each
        /// root returns to its remembered state, collapsed if none was stored.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string filtertext = (sender as TextBoxEx).Text;
            
            DispatchIt(() =>
            {
               foreach(TreeViewItem item in treeView.Items)
               {
                    
                    TVItem tempe = _tempRootItems
                        .Where(x => x.Tag == item.Tag.ToString()).FirstOrDefault();

                    if(String.IsNullOrEmpty(filtertext))
                        item.IsExpanded = (tempe!=null && tempe.IsExpanded);
                    else
                        item.IsExpanded = true;
               }
                
               // Runs in the same queued action, after the expansion changes.
               applyFilter(filtertext);
                
            }, DispatcherPriority.DataBind);

        }

        /// <summary>
        /// Matching fields are made transparent and faded in, immediately if visible or on their
        /// next visibility change; others fade out over 0.25 s and then collapse. An empty filter
        /// matches every field, because any string contains "".
        /// </summary>
        private void applyFilter(string filtertext)
        {
            foreach (TreeViewItem pitem in treeView.Items)
            {
                foreach(TreeViewItem item in pitem.Items)
                {
                    
                
                    if(item.Header.ToString().ToLower().Contains(filtertext.ToLower()))
                    {
                        item.Opacity = 0;
                        // Removing first prevents a second subscription when the filter changes
                        // repeatedly.
                        item.IsVisibleChanged -= item_IsVisibleChanged;
                        if (item.IsVisible)
                            item_IsVisibleChanged(item, new DependencyPropertyChangedEventArgs());
                        else
                            item.IsVisibleChanged += item_IsVisibleChanged;
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Animates opacity from 1 to 0 on fields that do not match.
                        var fadeIn = new DoubleAnimation();
                        
                        fadeIn.From = 1.0;
                        fadeIn.To = 0.0;
                        fadeIn.Duration = new Duration(TimeSpan.FromSeconds(0.25));
                        fadeIn.Completed += (s, e) =>
                        {
                            // Collapsing after the fade removes the field from layout so it takes
                            // no space.
                            item.Visibility = Visibility.Collapsed;
                        };
                        fadeIn.EasingFunction = easing();

                        item.BeginAnimation(OpacityProperty, fadeIn);                        
                    }
                }
            }
        }
               

        /// <summary>
        /// A new ease-in-out circle curve is built for each animation.
        /// </summary>
        private CircleEase easing()
        {
            CircleEase ease = new CircleEase();
            ease.EasingMode = EasingMode.EaseInOut;
            return ease;
        }

        /// <summary>
        /// Fades the field from 0 to 1 over 0.25 s and unsubscribes when done, so later visibility
        /// changes do not replay the fade. applyFilter also calls it directly, with default event
        /// args.
        /// </summary>
        private void item_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = (sender as TreeViewItem);

            var fade = new DoubleAnimation();
                        
            fade.From = 0.0;
            fade.To = 1.0;
            fade.Duration = new Duration(TimeSpan.FromSeconds(0.25));
            fade.Completed += (s, ea) =>
            {
                item.IsVisibleChanged -= item_IsVisibleChanged;
            };
            fade.EasingFunction = easing();

            item.BeginAnimation(OpacityProperty, fade);
        }

        /// <summary>
        /// BeginInvoke queues the action and returns at once, which lets the background task in
        /// BindData update controls without waiting.
        /// </summary>
        protected void DispatchIt(Action act, DispatcherPriority dispatcherpriority = DispatcherPriority.DataBind)
        {
            this.Dispatcher.BeginInvoke((Delegate)act, dispatcherpriority);
        }

        protected enum TorleviaChooserResults
        {
            Ok,
            Cancel,
            Error
        }
        /// <summary>
        /// Returns Ok once an active database is set for this panel, Cancel when the dialog closes
        /// without a choice, and Error when no token exists or an exception occurs.
        /// </summary>
        protected TorleviaChooserResults ShowPipelineChooser(bool useActiveDB)
        {
            PipelineChooser.MainWindow chooser = null;

            try
            {

                // Set before fetching the token.
                LocalContent.GetCCManager().NoPopUps = true;

                AlvaFen.Utils.Token token = LocalContent.GetCCManager().GetToken();

                if(token == null)
                {
                    return TorleviaChooserResults.Error;
                }

                // With useActiveDB, the token's last opened database is taken without showing any
                // dialog.
                if(useActiveDB)
                {
                    LocalContent.SetActiveDbId(instanceId, token.lastOpenedDbGuid);
                    return TorleviaChooserResults.Ok;
                }
                else
                {

                        // Only pipelines whose database file exists and that have not expired are
                        // offered.
                        var teamPipelines = token.teamPipelines.Where(x => x.dbFileExists && x.expired==false).ToList();

                        chooser = new PipelineChooser.MainWindow();
                        chooser.SavingDisplaySettings = false;

                        chooser.Owner=null;
                        chooser.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        chooser.WindowStyle = WindowStyle.ToolWindow;
                        chooser.Title = AlvaFen.LocalContent.GetLanguageHelper().GetText("MessageTitleDocumentManager");

                        chooser.progressText =
                                AlvaFen.LocalContent.GetLanguageHelper().GetControlText("progressText");
                        
                        chooser.isActiveLocalizedText =
                                AlvaFen.LocalContent.GetLanguageHelper().GetText("isActiveLocalizedText");

                        chooser.isTrialLocalizedText =
                                AlvaFen.LocalContent.GetLanguageHelper().GetText("isTrialLocalizedText");
                        
                        chooser.noImageText =
                                AlvaFen.LocalContent.GetLanguageHelper().GetText("noImageText");
                        
                        // Passes the last opened database along with the pipelines.
                        chooser.BindData<AlvaFen.Utils.TeamPipeline>(teamPipelines, token.lastOpenedDbGuid);
                        // ShowDialog blocks until the chooser closes, so DbGuid is read only after
                        // the user finishes.
                        chooser.ShowDialog();

                        // An empty DbGuid means nothing was chosen, and the active database stays
                        // unchanged.
                        if (!String.IsNullOrEmpty(chooser.DbGuid))
                        {
                            LocalContent.SetActiveDbId(instanceId, chooser.DbGuid);
                            return TorleviaChooserResults.Ok;
                        }
                        else
                        {   
                           return TorleviaChooserResults.Cancel;
                        }      
                }

            }
            catch (Exception ex)
            {
                AlvaFen.LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                return TorleviaChooserResults.Error;
            }
            finally
            {
                // The chooser is closed on every path that created it, including errors.
                if (chooser != null)
                {
                    chooser.Close();
                    chooser = null;
                }
            }
        }

        /// <summary>
        /// Compares the active id before and after the chooser. Example: the active id is "A" and
        /// the user picks "B", so BindData("B", 0) reloads; a cancel leaves "A" and nothing
        /// reloads.
        /// </summary>
        private void btnChangePipeline_Click(object sender, RoutedEventArgs e)
        {
            

            string currentDb = LocalContent.GetActiveDbId(instanceId);
            
            // An error shows the reconnect view, but the id comparison below still runs.
            if(ShowPipelineChooser(false)==TorleviaChooserResults.Error)
            {
                WaitgGrid.Visibility = Visibility.Visible;
                waitgridToReconnect(true);
            }

            if(currentDb != LocalContent.GetActiveDbId(instanceId))
            {
                    WaitgGrid.Visibility = Visibility.Visible;
                    BindData(LocalContent.GetActiveDbId(instanceId), 0);
            }
        }

        private void treeView_Loaded_1(object sender, RoutedEventArgs e)
        {
            (sender as TreeView).AddHandler(MouseWheelEvent,new RoutedEventHandler(MyMouseWheelH),true);
        }

        /// <summary>
        /// Scrolls the outer scroller by the raw wheel delta. Example: offset 300 and delta 120
        /// give offset 180, moving up.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs eargs = (MouseWheelEventArgs) e;
            double x = eargs.Delta;
            double m = scroller.VerticalOffset;
            scroller.ScrollToVerticalOffset(m - x);
        }

        private void btnReconnect_Click(object sender, RoutedEventArgs e)
        {
            // Retries after 500 ms with a null dbGuid, keeping the currently active database.
            BindData(null, 500);
        }

        /// <summary>
        /// True switches the wait grid to the error view with the message and reconnect button;
        /// false shows the loader, label and ribbon instead.
        /// </summary>
        private void waitgridToReconnect(bool isEnabled)
        {
            if(isEnabled)
            {   
                btnReconnect.Visibility = Visibility.Visible;
                txtMessage.Visibility = Visibility.Visible;
                loader.Visibility = Visibility.Hidden;
                lblPlsWait.Visibility = Visibility.Hidden;
                imgRibbon.Visibility = Visibility.Hidden;   
            }
            else
            {
                btnReconnect.Visibility = Visibility.Hidden;
                txtMessage.Visibility = Visibility.Hidden;
                loader.Visibility = Visibility.Visible;
                lblPlsWait.Visibility = Visibility.Visible;
                imgRibbon.Visibility = Visibility.Visible;   
            }
        }
        /// <summary>
        /// The finalizer runs the same cleanup as a dispatcher shutdown.
        /// </summary>
        ~FieldPanelControl()
        {
            Dispose();
        }

        /// <summary>
        /// Clears treeView and DataContext on the control's dispatcher and ignores any exception
        /// thrown by Invoke, then forces a full garbage collection.
        /// </summary>
        public void Dispose()
        {
            try 
            {
                this.Dispatcher.Invoke((Action)(()=>
                {
                    treeView = null;
                    this.DataContext = null;
                    
                }));
            }
            catch {}
        
            // The second collection reclaims objects released by the finalizers that
            // WaitForPendingFinalizers let run.
            GC.Collect(); 
            GC.WaitForPendingFinalizers(); 
            GC.Collect();
        }
        /// <summary>
        /// Empties the tree, the cached headers, the remembered states and the three grids'
        /// children, so the panel shows nothing afterwards; unlike Dispose, it keeps the treeView
        /// reference.
        /// </summary>
        public void FreeIt()
        {
            treeView.Items.Clear();
            treeitems.Clear();
            _tempRootItems.Clear();
            WaitgGrid.Children.Clear();
            mainGrid.Children.Clear();
            baseGrid.Children.Clear();
            
        }
    }
}
