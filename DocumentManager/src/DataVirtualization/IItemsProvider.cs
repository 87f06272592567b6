using System.Collections.Generic;

namespace DocumentManager.DataVirtualization
{
    /// <summary>
    /// Source of the rows an AsyncVirtualizingCollection shows: the total count and one range of
    /// rows at a time.
    /// </summary>
    public interface IItemsProvider<T>
    {
        int FetchCount();

        IList<T> FetchRange(int startIndex, int count);
    }
}
