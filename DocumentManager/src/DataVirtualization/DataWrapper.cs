using System.ComponentModel;

namespace DocumentManager.DataVirtualization
{
    /// <summary>
    /// One row of an AsyncVirtualizingCollection. It exists as soon as its page is asked for and
    /// holds no Data until the page has been read; setting Data tells bindings to show it.
    /// </summary>
    public class DataWrapper<T> : INotifyPropertyChanged
    {
        private T data;

        public DataWrapper(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Position of the row in the whole result, not in its page.
        /// </summary>
        public int Index { get; private set; }

        public bool IsLoading { get; private set; } = true;

        public T Data
        {
            get { return data; }
            internal set
            {
                data = value;
                IsLoading = false;
                OnPropertyChanged("Data");
                OnPropertyChanged("IsLoading");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
