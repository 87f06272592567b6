using System;
using System.Collections.Generic;
using DocumentManager.DataVirtualization;
using NLog;

namespace DocumentManager.DataProvider
{
    /// <summary>
    /// Feeds an AsyncVirtualizingCollection from a DataOperation. Every read takes database access
    /// for itself and gives it back; reads run one at a time because they share one query object
    /// and one connection. When access cannot be had or the read fails, onNoAccess runs and no
    /// rows are returned.
    /// </summary>
    public class DataProvider<T> : IItemsProvider<T>
    {
        private static readonly object locker = new object();
        private readonly DataOperation<T> dataOperation;
        private readonly Action onNoAccess;

        public DataProvider(DataOperation<T> dataOperation, Action onNoAccess)
        {
            this.dataOperation = dataOperation;
            this.onNoAccess = onNoAccess;
        }

        public int FetchCount()
        {
            return withAccess(() => dataOperation.LoadCount(), 0);
        }

        public IList<T> FetchRange(int startIndex, int count)
        {
            return withAccess(() => dataOperation.LoadData(startIndex, count), new List<T>());
        }

        private R withAccess<R>(Func<R> read, R noRows)
        {
            lock (locker)
            {
                try
                {
                    if (!LocalContent.GetDBAccess())
                    {
                        onNoAccess();
                        return noRows;
                    }
                    return read();
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    onNoAccess();
                    return noRows;
                }
                finally
                {
                    LocalContent.RemoveDBAccess();
                }
            }
        }
    }
}
