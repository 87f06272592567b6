/*
 * Shows opportunities in a paged, virtualized grid so the user can choose one before moving on.
 * BindDataContext turns the sort settings into query parameters. The dispatched callback then
 * creates the collection, subscribes to its change events and assigns it to DataContext. A clicked
 * row becomes the selection, which enables Save, and Save runs the base handling before raising
 * the navigating event. Column visibility is saved Base64-encoded in the registry, with resource
 * defaults as fallback.
 */
using DocumentManager.DataProvider;
using DocumentManager.DataVirtualization;
using AlvaFen;
using AlvaFen.Database.Torlevia;
using static AlvaFen.Entities.VirtualEntities;
using AlvaFen.Utils;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DocumentManager.Page
{
    internal class PipelinePage : NaviPage
    {
        public PipelinePage(MainWindow mainwindow) : base(mainwindow)
        {
        }
        protected override void BindDataContext(string sortColumn, SortingDirection sortingorder)
        {
            base.BindDataContext(sortColumn, sortingorder);
            var sqlqueryparam = CreateSqlQueryParam(sortColumn, sortingorder);

            Task.Factory.StartNew(() => Dispatchit(() =>
            {
                var op = (AsyncVirtualizingCollection<Opportunity>)AsyncVirtualCollection(sqlqueryparam);
                op.CollectionChanging += context_CollectionChanging;
                op.CollectionChangeCompleted += context_CollectionChangeCompleted;
                DataContext = op;
            }, DispatcherPriority.DataBind));
        }
        protected override object AsyncVirtualCollection(TorleviaStorage.SqlQueryParams sqlqueryparam)
        {
            // Rows come from LoadDataOppty, and the callback puts the main window into its
            // no-access state. pageTimeout is multiplied by 1000, so 30 becomes 30000.
            return new AsyncVirtualizingCollection<Opportunity>(new DataProvider<Opportunity>(new DataOperation<Opportunity>(sqlqueryparam, LocalContent.GetActiveCControler().DataSources.PStorage.LoadDataOppty), () =>
            {
                mainwindow.CantAccessState();

            }), pageSize, pageTimeout * 1000);
        }

        protected override void OnRowMouseUp(DataGridRow row)
        {
            // The row item is cast to DataWrapper<Opportunity>, which holds both the record and
            // its index.
            SelectedItem = ((DataWrapper<Opportunity>)row.Item).Data;
            SelectedItemIndex = ((DataWrapper<Opportunity>)row.Item).Index;
        }
        protected override void LoadColumns()
        {
            loadProp<Opportunity>();
            SortColumns(ref pipelineColumns);
        }
        /// <summary>
        /// Rows show no context menu.
        /// </summary>
        protected override void OnRowMenuInit(object sender)
        { ((ContextMenu)sender).Visibility = System.Windows.Visibility.Collapsed; }
        protected override void OnRowMouseDblClick(DataGridRow row)
        {
        }
        protected override void SaveColumnSettings()
        {
            // After the layout is written, the settings are reloaded so that pipelineColumns
            // matches what was stored.
            LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.PipelineVisibleColumns, new Base64Helper().EncodeTo64(CreateXdocument().ToString()));
            LoadSavedSettings();
        }
        protected override void LoadSavedSettings()
        {
            base.LoadSavedSettings();
            pipelineColumns = FetchColumns(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.PipelineVisibleColumns));
            // A null result from the stored value falls back to the default pipeline columns.
            if (pipelineColumns == null)
                pipelineColumns = FetchColumns(Properties.Resources.DefaultPipelineVisibleColumns);
        }

        protected override void OnButtonSave()
        {
            base.OnButtonSave();
            RaiseNavigatingEvent();
        }

        protected override void VisualInvalidateOnComplete()
        {
            base.VisualInvalidateOnComplete();
            // Save is enabled only while an opportunity is selected.
            btnSave.IsEnabled = !(SelectedItem == null);
        }
    }
}
