using System;
using System.ComponentModel;

namespace System.ComponentModel
{
    /// <summary>
    /// Exposes properties and methods that support paging in
    /// a view over a collection.
    /// </summary>
    public interface IPagedCollectionView
    {
        #region Public Members

        /// <summary>
        /// Occurs when the page changes.
        /// </summary>
        event EventHandler<EventArgs> PageChanged;
        /// <summary>
        /// Occurs before the page changes.
        /// </summary>
        event EventHandler<PageChangingEventArgs> PageChanging;

        /// <summary>
        /// Gets a value that indicates whether any operation 
        /// that causes a change to the current page will be 
        /// accepted. If this property returns false, calls to 
        /// MoveToFirstPage and the other page navigation methods
        /// will fail.
        /// </summary>
        bool CanChangePage { get; }

        /// <summary>
        /// Gets a value that indicates whether a page change is in process. 
        /// </summary>
        bool IsPageChanging { get; }

        /// <summary>
        /// Gets the sum of the number of items and the number 
        /// of placeholders for newly added items. This value is the 
        /// number of items that appear on the loaded pages.
        /// To have paging work as expected, this 
        /// value must not be greater than PageSize. 
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Gets the index of the current page. If paging is 
        /// enabled (PageSize is greater than zero), this index 
        /// is zero based. Even though this index is zero based, 
        /// the pages are numbered beginning with 1. For example, 
        /// the page that is numbered page 3 has a page index of 2.
        /// The value must not be greater than the number 
        /// of pages containing items in the underlying collection.
        /// </summary>
        int PageIndex { get; }

        /// <summary>
        /// Gets or sets the number of items to display on a page. 
        /// A value of 0 indicates that this instance is not doing 
        /// any page-based work and should be ignored when performing 
        /// any operations. 
        /// The value cannot be set if the collection is in an add or
        /// edit transaction. (See IEditableCollectionView.)
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// Gets the total number of items in the collection, or an 
        /// estimate of the total number if the collection count isn't known. 
        /// </summary>
        int TotalItemCount { get; }

        /// <summary>
        /// Changes the control's current position to the first page. 
        /// </summary>
        /// <returns>
        /// true if the change in position is successful; otherwise, false.
        /// </returns>
        bool MoveToFirstPage();

        /// <summary>
        /// Changes the control's current position to the last page. 
        /// </summary>
        /// <returns>
        /// true if the change in position is successful; otherwise, false.
        /// </returns>
        bool MoveToLastPage();

        /// <summary>
        /// Changes the control's current position to the next page. 
        /// </summary>
        /// <returns>
        /// true if the change in position is successful; otherwise, false.
        /// </returns>
        bool MoveToNextPage();

        /// <summary>
        /// Changes the control's current position to the previous page. 
        /// </summary>
        /// <returns>
        /// true if the change in position is successful; otherwise, false.
        /// </returns>
        bool MoveToPreviousPage();

        /// <summary>
        /// Changes the control's current position to the page at the 
        /// specified index. 
        /// </summary>
        /// <param name="pageIndex">
        ///     The index of the page index to make the current page.
        /// </param>
        /// <returns>
        /// true if the change in position is successful; otherwise, false.
        /// </returns>
        bool MoveToPage(int pageIndex);

        #endregion

    }
}
