/*
 * Builds the main window's stack of NaviPage views and moves through it. RootPage starts a fresh
 * first page, NextPage pushes a new page through the page transition, and PrevPage steps back to
 * the transition's current page. Each page is wired to handlers here, so a navigate request opens
 * a topic dialog, records a chosen entity and closes the window, or drills into a Document page,
 * depending on the window's target type. Page events are re-raised as this manager's own
 * collection events. Public entry points and handlers share one static lock and one static page
 * index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DocumentManager.Controls;
using DocumentManager.DataProvider;
using AlvaFen;
using static AlvaFen.Entities.VirtualEntities;

namespace DocumentManager.Page
{
    class PageManager
    {
        static int pagecount
        { get; set; }

        /// <summary>
        /// Static, so it is shared by every PageManager; -1 until RootPage sets 0. NextPage adds
        /// one and a back navigation subtracts one, and the value becomes each new page's PageID:
        /// root 0, then two drills give IDs 1 and 2.
        /// </summary>
        static int currentpageindex = -1;

        private Grid _container
        { get; set; }

        private readonly MainWindow.FunctionTargetType _functionTargetType;
        private readonly Transitions.PageTransition _ptransition;

        public NaviPage CurrentPage
        { get; set; }

        private readonly MainWindow mainwindow;

        private string searchtext
        { get; set; }
        private int previousItemIndex
        { get; set; }

        public event EventHandler CollectionChangeCompleted;
        public void FireCollectionChangeCompleted()
        {
            if (CollectionChangeCompleted != null)
            {
                CollectionChangeCompleted(this, new EventArgs());
            }
        }

        public event EventHandler CollectionChanging;
        public void FireCollectionChanging()
        {
            if (CollectionChanging != null)
            {
                CollectionChanging(this, new EventArgs());
            }
        }

        public PageManager(Transitions.PageTransition ptransition, MainWindow mainWindow)
        {
            mainwindow = mainWindow;
            searchtext = mainwindow.searchtext;
            _ptransition = mainwindow.trans;
            _functionTargetType = mainwindow.targetType;
        }

        private static readonly object locker = new object();
        public void RootPage(string selectedEntityName)
        {
            lock (locker)
            {
                rootPage(selectedEntityName);
            }
        }
        private void rootPage(string selectedEntityName)
        {
            currentpageindex = 0;
            CurrentPage = createNewPage(selectedEntityName, true, System.Windows.Visibility.Visible, null);
            _ptransition.NewRootPage(CurrentPage);
            RefreshDataOnActivePage();
        }

        public void PrevPage()
        {
            lock (locker)
            {
                prevPage();
            }
        }
        private void prevPage()
        {
            _ptransition.PrevPage();
            // Every page in the transition's list is deactivated and its Navigating handler hooked
            // again, because page_Navigating unhooks a page each time it fires.
            foreach (var item in DocumentManager.Transitions.PageTransition.pages)
            {
                item.IsActive = false;
                item.Navigating += page_Navigating;
            }

            CurrentPage = (NaviPage)_ptransition.CurrentPage;
            CurrentPage.IsActive = true;
        }

        public void NextPage(string selectedEntityName, object parrentObject = null)
        {
            lock (locker)
            {
                foreach (var item in DocumentManager.Transitions.PageTransition.pages)
                {
                    item.IsActive = false;
                }
                // Incremented before the page is created, so the new page's PageID is the new
                // depth.
                currentpageindex += 1;

                CurrentPage = createNewPage(selectedEntityName, true, System.Windows.Visibility.Visible, parrentObject);
                _ptransition.NextPage(CurrentPage);
            }
        }

        public void RefreshDataOnActivePage()
        {
            CurrentPage.InitDataGrid();

            // The grid is initialized first, but data is bound only when the window's access check
            // returns true.
            var accessible = mainwindow.AccessChecking(null, true);
            if (accessible == true)
            {
                refreshdata();
            }

        }

        private NaviPage createNewPage(string selectedEntityName, bool isActive, System.Windows.Visibility visibility, object parrentObject)
        {
            NaviPage page = null;

            // The entity name picks the page type: the three address-book names share one page
            // type, the three pipeline names share another, and "Document" gets its own.
            if (selectedEntityName == "Account" || selectedEntityName == "Contact" || selectedEntityName == "Addressbook")
            {

                page = new AddressBookPage(mainwindow);
                page.UseSearchText = mainwindow.searchtext;
            }
            else
                if (selectedEntityName == "Opportunity" || selectedEntityName == "Lead" || selectedEntityName == "Pipeline")
            {
                page = new PipelinePage(mainwindow);
                page.UseSearchText = mainwindow.searchtext;
            }
            else
                if (selectedEntityName == "Document")
            {
                page = new DocumentPage(mainwindow);
            }

            // Read through dynamic, so the parent's Name is resolved at run time. A drilled-in
            // page is titled by its parent item, and a root page by the localized name for the
            // entity.
            dynamic parent = parrentObject;
            page.PageTitle = parent != null ? parent.Name : LocalContent.GetEntityLocalized(false)[selectedEntityName];
            page.IsActive = isActive;
            page.Navigating += page_Navigating;
            page.PageID = currentpageindex;
            page.Visibility = visibility;
            page.ParentObject = parrentObject;
            page.SelectedEntityName = selectedEntityName;
            page.NavigatingBack += page_NavigatingBack;
            page.CollectionChangeCompleted += page_CollectionChangeCompleted;
            page.CollectionChanging += page_CollectionChanging;
            return page;
        }

        private void refreshdata()
        {
            CurrentPage.BindData(null, SortingDirection.ASC, mainwindow.targetType);
        }

        void page_CollectionChanging(object sender, EventArgs e)
        {
            FireCollectionChanging();
        }

        void page_CollectionChangeCompleted(object sender, EventArgs e)
        {
            FireCollectionChangeCompleted();
        }


        void page_NavigatingBack(object sender, RoutedEventArgs e)
        {
            // The lock is re-entrant on the same thread, so the nested PrevPage call can take it
            // again.
            lock (locker)
            {
                currentpageindex -= 1;
                NaviPage page = sender as NaviPage;
                // Detached so the page being left no longer drives back navigation.
                page.NavigatingBack -= page_NavigatingBack;
                this.PrevPage();
            }
        }

        void page_Navigating(object sender, RoutedEventArgs e)
        {
            lock (locker)
            {
                NaviPage page = sender as NaviPage;
                // Unhooked first. A last page returns here and stays unhooked. The Topic and
                // ChooseEntity cases hook it again because the same page remains in use. The
                // default case leaves it detached until prevPage hooks it again on the way back.
                page.Navigating -= page_Navigating;
                if (page.IsLastPage) return;

               switch (_functionTargetType)

                {
                   
                   case MainWindow.FunctionTargetType.Topic:
                    page.Navigating += page_Navigating;
                    ShowTopicWindow(ref page);
                    break;
                    
                   case MainWindow.FunctionTargetType.ChooseEntity:
                    page.Navigating += page_Navigating;
                    // If the selected item is not an Identity, SelectedPageItem is left as it was,
                    // but the window still closes.
                    var entityid = page.SelectedItem as Identity;
                    if (entityid != null)
                    {
                        mainwindow.SelectedPageItem = new EntitySelection(entityid, page.SelectedEntityName);
                        
                    }
                    mainwindow.Close();
                    break;
                   
                   default:
                    // The selected item becomes the new Document page's parent, so the page title
                    // is that item's Name.
                    previousItemIndex = page.SelectedItemIndex;
                    NextPage("Document", page.SelectedItem);
                    RefreshDataOnActivePage();
                    break;
                }
            }
        }

        private void ShowTopicWindow(ref NaviPage page)
        {
            TopicWindow topwwindow = new TopicWindow();

            topwwindow.Load(page.SelectedItem);

            topwwindow.Owner = mainwindow;
            // The dialog is capped at the page's rendered size, and ShowDialog blocks until it
            // closes. Only then is the current page's save button enabled.
            topwwindow.MaxWidth = page.ActualWidth;
            topwwindow.MaxHeight = page.ActualHeight;
            topwwindow.ShowDialog();
            CurrentPage.btnSave.IsEnabled = true;
        }

    }
}
