using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

namespace DocumentManager.DataVirtualization
{
    /// <summary>
    /// Read-only list of rows that are read page by page from an IItemsProvider. The count and
    /// every page are read on pool threads; a row asked for before its page arrived is an empty
    /// DataWrapper whose Data is set later. Results are handed back on the synchronization context
    /// the collection was made on (the window's dispatcher), or on the pool thread when there is
    /// none. Pages not asked for within pageTimeout milliseconds are dropped.
    /// </summary>
    public class AsyncVirtualizingCollection<T> : IList<DataWrapper<T>>, IList, INotifyCollectionChanged
    {
        private readonly IItemsProvider<T> itemsProvider;
        private readonly int pageSize;
        private readonly long pageTimeout;
        private readonly SynchronizationContext synchronizationContext;
        private readonly Dictionary<int, DataPage> pages = new Dictionary<int, DataPage>();
        private readonly object pagesLock = new object();

        private int count = -1;
        private int pendingLoads;

        public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout)
        {
            this.itemsProvider = itemsProvider;
            this.pageSize = pageSize;
            this.pageTimeout = pageTimeout;
            synchronizationContext = SynchronizationContext.Current;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raised when a read starts while none is running.
        /// </summary>
        public event EventHandler CollectionChanging;

        /// <summary>
        /// Raised when the last running read has been handed back.
        /// </summary>
        public event EventHandler CollectionChangeCompleted;

        /// <summary>
        /// 0 until the count has been read; the collection then resets itself.
        /// </summary>
        public int Count
        {
            get
            {
                if (count == -1)
                {
                    count = 0;
                    LoadCount();
                }
                return count;
            }
        }

        /// <summary>
        /// Asks for the row's page, and for the neighbouring page on the side of the row, so that
        /// scrolling finds it read already.
        /// </summary>
        public DataWrapper<T> this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                int pageIndex = index / pageSize;
                int pageOffset = index % pageSize;

                var page = RequestPage(pageIndex);

                if (pageOffset > pageSize / 2 && pageIndex < (count - 1) / pageSize)
                    RequestPage(pageIndex + 1);
                else if (pageOffset < pageSize / 2 && pageIndex > 0)
                    RequestPage(pageIndex - 1);

                CleanUpPages();
                return page.Items[pageOffset];
            }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// -1 for null or for a row that is not in a page held now.
        /// </summary>
        public int IndexOf(DataWrapper<T> item)
        {
            if (item == null)
                return -1;
            lock (pagesLock)
            {
                foreach (var page in pages.Values)
                {
                    if (page.Items.Contains(item))
                        return item.Index;
                }
            }
            return -1;
        }

        public bool Contains(DataWrapper<T> item)
        {
            return IndexOf(item) != -1;
        }

        /// <summary>
        /// Goes over the counted rows and reads every page that has no data yet on the calling
        /// thread, so each row comes with its Data. Rows the provider no longer returned are left
        /// out.
        /// </summary>
        public IEnumerator<DataWrapper<T>> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                var item = GetLoaded(i);
                if (!item.IsLoading)
                    yield return item;
            }
        }

        public void CopyTo(DataWrapper<T>[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        private DataWrapper<T> GetLoaded(int index)
        {
            bool added;
            DataPage page = TouchPage(index / pageSize, out added);
            if (!page.IsLoaded)
                page.Populate(itemsProvider.FetchRange(page.FirstIndex, page.Items.Count));
            return page.Items[index % pageSize];
        }

        private DataPage RequestPage(int pageIndex)
        {
            bool added;
            DataPage page = TouchPage(pageIndex, out added);
            if (added)
                LoadPage(page);
            return page;
        }

        /// <summary>
        /// The held page, or a new empty one (added) that is held from now on; either way marked
        /// as asked for now.
        /// </summary>
        private DataPage TouchPage(int pageIndex, out bool added)
        {
            DataPage page;
            lock (pagesLock)
            {
                added = !pages.TryGetValue(pageIndex, out page);
                if (added)
                {
                    page = new DataPage(pageIndex * pageSize, Math.Min(pageSize, count - pageIndex * pageSize));
                    pages.Add(pageIndex, page);
                }
                page.TouchTime = DateTime.Now;
            }
            return page;
        }

        private void CleanUpPages()
        {
            lock (pagesLock)
            {
                var now = DateTime.Now;
                var old = new List<int>();
                foreach (var pair in pages)
                {
                    if (pair.Value.IsLoaded && (now - pair.Value.TouchTime).TotalMilliseconds > pageTimeout)
                        old.Add(pair.Key);
                }
                foreach (var key in old)
                    pages.Remove(key);
            }
        }

        private void LoadCount()
        {
            BeginLoad();
            ThreadPool.QueueUserWorkItem(state =>
            {
                int fetched = 0;
                try
                {
                    fetched = itemsProvider.FetchCount();
                }
                finally
                {
                    HandBack(() =>
                    {
                        count = fetched;
                        lock (pagesLock)
                        {
                            pages.Clear();
                        }
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        EndLoad();
                    });
                }
            });
        }

        private void LoadPage(DataPage page)
        {
            BeginLoad();
            ThreadPool.QueueUserWorkItem(state =>
            {
                IList<T> fetched = null;
                try
                {
                    fetched = itemsProvider.FetchRange(page.FirstIndex, page.Items.Count);
                }
                finally
                {
                    HandBack(() =>
                    {
                        if (fetched != null)
                            page.Populate(fetched);
                        EndLoad();
                    });
                }
            });
        }

        private void BeginLoad()
        {
            if (Interlocked.Increment(ref pendingLoads) == 1)
                CollectionChanging?.Invoke(this, EventArgs.Empty);
        }

        private void EndLoad()
        {
            if (Interlocked.Decrement(ref pendingLoads) == 0)
                CollectionChangeCompleted?.Invoke(this, EventArgs.Empty);
        }

        private void HandBack(Action action)
        {
            if (synchronizationContext != null)
                synchronizationContext.Post(state => action(), null);
            else
                action();
        }

        #region IList and ICollection members that a read-only list refuses or forwards
        void ICollection<DataWrapper<T>>.Add(DataWrapper<T> item) { throw new NotSupportedException(); }
        void ICollection<DataWrapper<T>>.Clear() { throw new NotSupportedException(); }
        bool ICollection<DataWrapper<T>>.Remove(DataWrapper<T> item) { throw new NotSupportedException(); }
        void IList<DataWrapper<T>>.Insert(int index, DataWrapper<T> item) { throw new NotSupportedException(); }
        void IList<DataWrapper<T>>.RemoveAt(int index) { throw new NotSupportedException(); }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        bool IList.Contains(object value) { return Contains(value as DataWrapper<T>); }
        int IList.IndexOf(object value) { return IndexOf(value as DataWrapper<T>); }
        bool IList.IsFixedSize { get { return false; } }
        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
                array.SetValue(this[i], index + i);
        }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion

        /// <summary>
        /// The rows of one page, made empty and filled once the provider returned them.
        /// </summary>
        private class DataPage
        {
            public DataPage(int firstIndex, int size)
            {
                FirstIndex = firstIndex;
                Items = new List<DataWrapper<T>>(size);
                for (int i = 0; i < size; i++)
                    Items.Add(new DataWrapper<T>(firstIndex + i));
            }

            public int FirstIndex { get; private set; }
            public List<DataWrapper<T>> Items { get; private set; }
            public bool IsLoaded { get; private set; }
            public DateTime TouchTime { get; set; }

            public void Populate(IList<T> data)
            {
                for (int i = 0; i < data.Count && i < Items.Count; i++)
                    Items[i].Data = data[i];
                IsLoaded = true;
            }
        }
    }
}
