/*
 * Shows address book records in a paged, virtualized data grid where the user picks one and moves
 * on. BindDataContext turns the sort settings into query parameters. It then hands a callback to
 * Dispatchit at DataBind priority, and that callback creates the collection from
 * AsyncVirtualCollection, hooks its change events and makes it the DataContext. Clicking a row
 * stores the entry and its index, which enables Save, and Save raises the navigating event.
 * Visible columns are kept Base64-encoded in the registry, with a built-in default as fallback.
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
    internal class AddressBookPage : NaviPage
    {
        public AddressBookPage(MainWindow mainwindow) : base(mainwindow)
        {
        }
        protected override void BindDataContext(string sortColumn, SortingDirection sortingorder)
        {
            base.BindDataContext(sortColumn, sortingorder);
            var sqlqueryparam = CreateSqlQueryParam(sortColumn, sortingorder);

            // The collection is created inside the dispatched callback, and the change handlers
            // are attached before DataContext is set, so the grid gets the collection's change
            // events.
            Task.Factory.StartNew(() => Dispatchit(() =>
            {
                var op = (AsyncVirtualizingCollection<AddressBook>)AsyncVirtualCollection(sqlqueryparam);
                op.CollectionChanging += context_CollectionChanging;
                op.CollectionChangeCompleted += context_CollectionChangeCompleted;
                DataContext = op;
            }, DispatcherPriority.DataBind));
        }
        protected override object AsyncVirtualCollection(TorleviaStorage.SqlQueryParams sqlqueryparam)
        {
            // Rows come from LoadDataAddressbook for the given query, and the callback puts the
            // main window into its no-access state. pageTimeout is multiplied by 1000, so a value
            // of 30 is passed as 30000.
            return new AsyncVirtualizingCollection<AddressBook>(new DataProvider<AddressBook>(new DataOperation<AddressBook>(sqlqueryparam, LocalContent.GetActiveCControler().DataSources.PStorage.LoadDataAddressbook), () =>
            {
                mainwindow.CantAccessState();

            }), pageSize,
              pageTimeout * 1000);
        }
        protected override void OnRowMouseUp(DataGridRow row)
        {
            // row.Item must be a DataWrapper<AddressBook>; both the wrapped record and its
            // position become the current selection.
            SelectedItem = ((DataWrapper<AddressBook>)row.Item).Data;
            SelectedItemIndex = ((DataWrapper<AddressBook>)row.Item).Index;
        }
        protected override void LoadColumns()
        {
            loadProp<AddressBook>();
            SortColumns(ref addressbookColumns);
        }
        /// <summary>
        /// The row context menu is collapsed, so address book rows offer no menu.
        /// </summary>
        protected override void OnRowMenuInit(object sender)
        { ((ContextMenu)sender).Visibility = System.Windows.Visibility.Collapsed; }
        protected override void OnRowMouseDblClick(DataGridRow row)
        {
        }
        protected override void SaveColumnSettings()
        {
            // The column layout is written as Base64-encoded XML and then read back, so the
            // in-memory columns match what was stored.
            LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.AddressBookVisibleColumns, new Base64Helper().EncodeTo64(CreateXdocument().ToString()));
            LoadSavedSettings();
        }
        protected override void LoadSavedSettings()
        {
            base.LoadSavedSettings();
            addressbookColumns = FetchColumns(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.AddressBookVisibleColumns));
            // When the stored value yields no columns (null), the defaults from resources are used
            // instead.
            if (addressbookColumns == null)
                addressbookColumns = FetchColumns(Properties.Resources.DefaultAddressBookVisibleColumns);
        }
        protected override bool FindFileName(string fname)
        {
            // Entries match on the record's Name using string Equals, which is case-sensitive.
            return ((AsyncVirtualizingCollection<AddressBook>)DataContext).Where(x => ((Identity)x.Data).Name.Equals(fname)).Any();
        }
        protected override int GetItemGridIndex(string fname)
        {
            var temp = ((AsyncVirtualizingCollection<AddressBook>)DataContext).Where(x => ((Identity)x.Data).Name.Equals(fname)).FirstOrDefault();
            return ((AsyncVirtualizingCollection<AddressBook>)DataContext).IndexOf(temp);
        }

        protected override void OnButtonSave()
        {
            base.OnButtonSave();
            RaiseNavigatingEvent();
        }

        protected override void VisualInvalidateOnComplete()
        {
            base.VisualInvalidateOnComplete();
            // Save stays disabled until a row has been selected.
            btnSave.IsEnabled = !(SelectedItem == null);
        }
    }
}
