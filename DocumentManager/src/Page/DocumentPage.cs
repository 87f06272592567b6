/*
 * Lists the documents that belong to a parent record, which is either an address book entry or an
 * opportunity, and saves the chosen one. BindDataContext does nothing until ParentObject is set.
 * Otherwise it shows the action grid, enables the file name box and builds the virtualized
 * collection, and AsyncVirtualCollection writes the parent's ID into the query. A single click
 * fills the file name box, while a double click or Save goes through saveFileOrShowError.
 */
using DocumentManager.DataProvider;
using DocumentManager.DataVirtualization;
using AlvaFen;
using AlvaFen.Database.Torlevia;
using static AlvaFen.Entities.VirtualEntities;
using AlvaFen.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DocumentManager.Page
{
    public class DocumentPage : NaviPage
    {
        public DocumentPage(MainWindow mainwindow) : base(mainwindow)
        {
            IsLastPage = true;
            // Save is enabled from construction, not only after a row is selected.
            btnSave.IsEnabled = true;
        }
        protected override void BindDataContext(string sortColumn, SortingDirection sortingorder)
        {
            // Without a parent there is no account or opportunity ID to filter by, so no
            // collection is bound.
            if (this.ParentObject == null)
                return;

            base.BindDataContext(sortColumn, sortingorder);
            var sqlqueryparam = CreateSqlQueryParam(sortColumn, sortingorder);

            Task.Factory.StartNew(() =>
            Dispatchit(() =>
            {
                actionGrid.Visibility = System.Windows.Visibility.Visible;
                tbxfileName.IsEnabled = true;
                btnSave.Content = LocalContent.GetLanguageHelper().GetControlText("btnSave");
                // If building the collection fails, the error is logged at Error level and the
                // previous DataContext stays in place.
                try
                {
                    var op = (AsyncVirtualizingCollection<Document>)AsyncVirtualCollection(sqlqueryparam);
                    op.CollectionChanging += context_CollectionChanging;
                    op.CollectionChangeCompleted += context_CollectionChangeCompleted;
                    DataContext = op;

                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                }

            }, DispatcherPriority.DataBind));
        }
        /// <summary>
        /// Writes the parent's ID into the passed query parameters before building the collection.
        /// An AddressBook parent sets AccountId; any other parent is cast to Opportunity for
        /// OpportunityId, and that cast throws for other types. Rows come from LoadDocuments,
        /// pageTimeout is multiplied by 1000, and the callback sets the main window's no-access
        /// state.
        /// </summary>
        protected override object AsyncVirtualCollection(TorleviaStorage.SqlQueryParams sqlqueryparam)
        {
            //get parent id 
            if (ParentObject is AddressBook)
                sqlqueryparam.AccountId = ((AddressBook)ParentObject).ID;
            else
                sqlqueryparam.OpportunityId = ((Opportunity)ParentObject).ID;

            return new AsyncVirtualizingCollection<Document>(new DataProvider<Document>(new DataOperation<Document>(sqlqueryparam, LocalContent.GetActiveCControler().DataSources.PStorage.LoadDocuments), () =>
            {
                mainwindow.CantAccessState();
            }), pageSize,
              pageTimeout * 1000);
        }

        protected override void OnRowMouseUp(DataGridRow row)
        {
            // A single click enables the action grid and copies the document's Name into the file
            // name box; unlike a double click, it does not set SelectedItemIndex.
            actionGrid.IsEnabled = true;
            SelectedItem = ((DataWrapper<Document>)row.Item).Data;

            tbxfileName.Text = ((Document)SelectedItem).Name;
        }
        protected override void LoadColumns()
        {
            loadProp<Document>();
            SortColumns(ref documentColumns);
        }
        protected override void OnRowMenuInit(object sender)
        {
        }
        protected override void OnRowMouseDblClick(DataGridRow row)
        {
            SelectedItem = ((DataWrapper<Document>)row.Item).Data;
            SelectedItemIndex = ((DataWrapper<Document>)row.Item).Index;

            Document item = (Document)SelectedItem;

            // A double click selects the row and saves it straight away.
            saveFileOrShowError();
        }
        protected override void SaveColumnSettings()
        {
            LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.DocumentVisibleColumns, new Base64Helper().EncodeTo64(CreateXdocument().ToString()));
            LoadSavedSettings();
        }
        protected override void LoadSavedSettings()
        {
            base.LoadSavedSettings();
            documentColumns = FetchColumns(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.DocumentVisibleColumns));
            if (documentColumns == null)
                documentColumns = FetchColumns(Properties.Resources.DefaultDocumentVisibleColumns);
        }

        protected override bool FindFileName(string fname)
        {
            // Documents match on FullName, compared case-sensitively.
            return ((AsyncVirtualizingCollection<Document>)DataContext).Where(x => x.Data.FullName.Equals(fname)).Any();
        }

        protected override void OnButtonSave()
        {
            base.OnButtonSave();
            saveFileOrShowError();
        }

        /// <summary>
        /// Any exception from saveFile is logged and reported to the user through a popup instead
        /// of leaving the event handler.
        /// </summary>
        private void saveFileOrShowError()
        {
            try
            {
                saveFile();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                LocalContent.GetPopups(mainwindow).ShowMessageCannotDoThisAction();
            }
        }

        protected override void VisualInvalidateOnComplete()
        {
            base.VisualInvalidateOnComplete();
            // Save stays enabled whether or not a row is selected.
            btnSave.IsEnabled = true;
        }
        protected override void OnLoadCompleted()
        {
            // Load completion reuses the visual refresh, so Save is enabled again.
            VisualInvalidateOnComplete();
        }
    }
}
