namespace System.ComponentModel
{
    /// <summary>
    /// Event data for IPagedCollectionView.PageChanging: the page about to become current. Setting
    /// Cancel keeps the current page.
    /// </summary>
    public sealed class PageChangingEventArgs : CancelEventArgs
    {
        public PageChangingEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }

        public int NewPageIndex { get; private set; }
    }
}
