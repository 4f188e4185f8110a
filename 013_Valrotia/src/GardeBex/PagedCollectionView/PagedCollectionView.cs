using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace System.Windows.Data
{
    /// <summary>
    /// A view over a collection that filters, sorts, groups and pages it, for the data grids.
    /// The view holds the items of the current page: those that pass Filter, in the order of
    /// SortDescriptions, cut into pages of PageSize items (PageSize 0 shows them all).
    /// </summary>
    public class PagedCollectionView : ICollectionView, IPagedCollectionView, INotifyPropertyChanged
    {
        private readonly IEnumerable m_Source;
        private readonly SortDescriptionCollection m_SortDescriptions = new SortDescriptionCollection();
        private readonly ObservableCollection<GroupDescription> m_GroupDescriptions = new ObservableCollection<GroupDescription>();
        private Predicate<object> m_Filter;
        private CultureInfo m_Culture;
        private List<object> m_AllItems = new List<object>();
        private List<object> m_PageItems = new List<object>();
        private ReadOnlyObservableCollection<object> m_Groups;
        private int m_PageSize;
        private int m_PageIndex = -1;
        private int m_CurrentPosition = -1;
        private int m_DeferLevel;

        public PagedCollectionView(IEnumerable source)
        {
            m_Source = source;
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += Source_CollectionChanged;
            }
            ((INotifyCollectionChanged)m_SortDescriptions).CollectionChanged += (s, e) => Refresh();
            m_GroupDescriptions.CollectionChanged += (s, e) => Refresh();
            Refresh();
        }

        /// <summary>
        /// The flags say the source is already sorted or grouped; the view keeps the source's
        /// order until sort descriptions are added, so they change nothing here.
        /// </summary>
        public PagedCollectionView(IEnumerable source, bool isDataSorted, bool isDataInGroupOrder) : this(source)
        {
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Stops following the source's changes.
        /// </summary>
        public void Dispose()
        {
            if (m_Source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged -= Source_CollectionChanged;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event CurrentChangingEventHandler CurrentChanging;
        public event EventHandler CurrentChanged;
        public event EventHandler<PageChangingEventArgs> PageChanging;
        public event EventHandler<EventArgs> PageChanged;

        #region ICollectionView

        public IEnumerable SourceCollection { get { return m_Source; } }

        public CultureInfo Culture
        {
            get { return m_Culture; }
            set { m_Culture = value; Refresh(); }
        }

        public bool CanFilter { get { return true; } }

        public Predicate<object> Filter
        {
            get { return m_Filter; }
            set { m_Filter = value; Refresh(); }
        }

        public bool CanSort { get { return true; } }

        public SortDescriptionCollection SortDescriptions { get { return m_SortDescriptions; } }

        public bool CanGroup { get { return true; } }

        public ObservableCollection<GroupDescription> GroupDescriptions { get { return m_GroupDescriptions; } }

        /// <summary>
        /// The groups of the current page, one level per GroupDescription; null when nothing groups.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups { get { return m_Groups; } }

        public bool IsEmpty { get { return m_PageItems.Count == 0; } }

        public object CurrentItem
        {
            get { return (m_CurrentPosition >= 0 && m_CurrentPosition < m_PageItems.Count) ? m_PageItems[m_CurrentPosition] : null; }
        }

        public int CurrentPosition { get { return m_CurrentPosition; } }

        public bool IsCurrentBeforeFirst { get { return m_CurrentPosition < 0; } }

        public bool IsCurrentAfterLast { get { return m_CurrentPosition >= m_PageItems.Count; } }

        public bool Contains(object item)
        {
            return m_PageItems.Contains(item);
        }

        public IEnumerator GetEnumerator()
        {
            return m_PageItems.GetEnumerator();
        }

        public IDisposable DeferRefresh()
        {
            m_DeferLevel++;
            return new DeferredRefresh(this);
        }

        /// <summary>
        /// Reads the source again and filters, sorts, pages and groups it. The current item stays
        /// current while it is still on the page; otherwise the first item becomes current.
        /// </summary>
        public void Refresh()
        {
            if (m_DeferLevel > 0)
            {
                return;
            }
            object current = CurrentItem;
            IEnumerable<object> items = m_Source.Cast<object>();
            if (m_Filter != null)
            {
                items = items.Where(item => m_Filter(item));
            }
            m_AllItems = Sort(items).ToList();
            if (m_PageSize > 0 && m_PageIndex > PageCount - 1)
            {
                m_PageIndex = PageCount - 1;
            }
            m_PageItems = (m_PageSize > 0) ? m_AllItems.Skip(m_PageIndex * m_PageSize).Take(m_PageSize).ToList() : m_AllItems;
            m_Groups = (m_GroupDescriptions.Count > 0) ? new ReadOnlyObservableCollection<object>(new ObservableCollection<object>(BuildGroups(m_PageItems, 0))) : null;
            int position = m_PageItems.IndexOf(current);
            SetCurrent(position >= 0 || m_PageItems.Count == 0 ? position : 0);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(nameof(ItemCount));
            OnPropertyChanged(nameof(TotalItemCount));
        }

        public bool MoveCurrentTo(object item)
        {
            return MoveCurrentToPosition(item == null ? -1 : m_PageItems.IndexOf(item));
        }

        public bool MoveCurrentToFirst()
        {
            return MoveCurrentToPosition(0);
        }

        public bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(m_PageItems.Count - 1);
        }

        public bool MoveCurrentToNext()
        {
            return MoveCurrentToPosition(m_CurrentPosition + 1);
        }

        public bool MoveCurrentToPrevious()
        {
            return MoveCurrentToPosition(m_CurrentPosition - 1);
        }

        /// <summary>
        /// Position -1 is before the first item and Count after the last; true when the position
        /// holds an item. A handler of CurrentChanging may cancel the move.
        /// </summary>
        public bool MoveCurrentToPosition(int position)
        {
            if (position < -1 || position > m_PageItems.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(position));
            }
            if (position != m_CurrentPosition)
            {
                CurrentChangingEventArgs args = new CurrentChangingEventArgs(true);
                CurrentChanging?.Invoke(this, args);
                if (args.Cancel)
                {
                    return false;
                }
                SetCurrent(position);
            }
            return position >= 0 && position < m_PageItems.Count;
        }

        #endregion

        #region IPagedCollectionView

        public bool CanChangePage { get { return m_PageSize > 0; } }

        public bool IsPageChanging { get; private set; }

        public int ItemCount { get { return m_PageItems.Count; } }

        public object this[int index] { get { return m_PageItems[index]; } }

        public int PageIndex { get { return m_PageIndex; } }

        /// <summary>
        /// 0 turns paging off (PageIndex -1); turning it on shows the first page.
        /// </summary>
        public int PageSize
        {
            get { return m_PageSize; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                m_PageSize = value;
                m_PageIndex = (value > 0) ? Math.Max(m_PageIndex, 0) : -1;
                OnPropertyChanged(nameof(PageSize));
                OnPropertyChanged(nameof(PageIndex));
                Refresh();
            }
        }

        public int TotalItemCount { get { return m_AllItems.Count; } }

        public bool MoveToFirstPage()
        {
            return MoveToPage(0);
        }

        public bool MoveToLastPage()
        {
            return MoveToPage(PageCount - 1);
        }

        public bool MoveToNextPage()
        {
            return MoveToPage(m_PageIndex + 1);
        }

        public bool MoveToPreviousPage()
        {
            return MoveToPage(m_PageIndex - 1);
        }

        /// <summary>
        /// False when paging is off, the page does not exist, or a PageChanging handler cancels.
        /// </summary>
        public bool MoveToPage(int pageIndex)
        {
            if (!CanChangePage || pageIndex < 0 || pageIndex >= PageCount)
            {
                return false;
            }
            if (pageIndex != m_PageIndex)
            {
                PageChangingEventArgs args = new PageChangingEventArgs(pageIndex);
                PageChanging?.Invoke(this, args);
                if (args.Cancel)
                {
                    return false;
                }
                IsPageChanging = true;
                m_PageIndex = pageIndex;
                Refresh();
                IsPageChanging = false;
                OnPropertyChanged(nameof(PageIndex));
                PageChanged?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        #endregion

        /// <summary>
        /// An empty view, or one that does not page, has one page.
        /// </summary>
        private int PageCount
        {
            get { return (m_PageSize > 0) ? Math.Max(1, (m_AllItems.Count + m_PageSize - 1) / m_PageSize) : 1; }
        }

        private IEnumerable<object> Sort(IEnumerable<object> items)
        {
            IComparer comparer = new Comparer(m_Culture ?? CultureInfo.CurrentCulture);
            IOrderedEnumerable<object> sorted = null;
            foreach (SortDescription sort in m_SortDescriptions)
            {
                Func<object, object> key = item => GetPropertyValue(item, sort.PropertyName);
                IComparer<object> order = Comparer<object>.Create(comparer.Compare);
                if (sorted == null)
                {
                    sorted = sort.Direction == ListSortDirection.Ascending ? items.OrderBy(key, order) : items.OrderByDescending(key, order);
                }
                else
                {
                    sorted = sort.Direction == ListSortDirection.Ascending ? sorted.ThenBy(key, order) : sorted.ThenByDescending(key, order);
                }
            }
            return (IEnumerable<object>)sorted ?? items;
        }

        /// <summary>
        /// Follows a dotted property path; an empty path sorts by the item itself.
        /// </summary>
        private static object GetPropertyValue(object item, string propertyPath)
        {
            if (!string.IsNullOrEmpty(propertyPath))
            {
                foreach (string name in propertyPath.Split('.'))
                {
                    item = item?.GetType().GetProperty(name)?.GetValue(item, null);
                }
            }
            return item;
        }

        private List<object> BuildGroups(IEnumerable<object> items, int level)
        {
            GroupDescription description = m_GroupDescriptions[level];
            List<object> groups = new List<object>();
            foreach (IGrouping<object, object> grouping in items.GroupBy(item => description.GroupNameFromItem(item, level, m_Culture ?? CultureInfo.CurrentCulture)))
            {
                bool isBottomLevel = level == m_GroupDescriptions.Count - 1;
                groups.Add(new ViewGroup(grouping.Key, isBottomLevel, isBottomLevel ? grouping.ToList() : BuildGroups(grouping, level + 1)));
            }
            return groups;
        }

        private void SetCurrent(int position)
        {
            m_CurrentPosition = position;
            CurrentChanged?.Invoke(this, EventArgs.Empty);
            OnPropertyChanged(nameof(CurrentItem));
            OnPropertyChanged(nameof(CurrentPosition));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private class ViewGroup : CollectionViewGroup
        {
            private readonly bool m_IsBottomLevel;

            public ViewGroup(object name, bool isBottomLevel, IList<object> items) : base(name)
            {
                m_IsBottomLevel = isBottomLevel;
                foreach (object item in items)
                {
                    ProtectedItems.Add(item);
                }
                ProtectedItemCount = items.Count;
            }

            public override bool IsBottomLevel { get { return m_IsBottomLevel; } }
        }

        private class DeferredRefresh : IDisposable
        {
            private PagedCollectionView m_View;

            public DeferredRefresh(PagedCollectionView view)
            {
                m_View = view;
            }

            public void Dispose()
            {
                if (m_View != null)
                {
                    m_View.m_DeferLevel--;
                    m_View.Refresh();
                    m_View = null;
                }
            }
        }
    }
}
