using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The view the WebView's data grids show (013): filtered, sorted and cut into pages.
    /// </summary>
    public class PagedCollectionViewTests
    {
        class Row
        {
            public string Name { get; set; }
            public int Size { get; set; }
        }

        readonly ObservableCollection<Row> rows = new ObservableCollection<Row>(
            new[] { "a", "b", "c", "d", "e", "f", "g" }.Select((name, i) => new Row { Name = name, Size = i % 3 }));

        static string Names(PagedCollectionView view)
        {
            return string.Concat(view.Cast<Row>().Select(r => r.Name));
        }

        [Fact]
        public void PagesSortsAndFilters()
        {
            PagedCollectionView view = new PagedCollectionView(rows);
            view.SortDescriptions.Add(new SortDescription("Size", ListSortDirection.Descending));
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            Assert.Equal("cfbeadg", Names(view));

            view.Filter = item => ((Row)item).Name != "f";
            view.PageSize = 2;
            Assert.Equal("cb", Names(view));
            Assert.True(view.MoveToNextPage());
            Assert.Equal("ea", Names(view));
            Assert.True(view.MoveToLastPage());
            Assert.Equal(2, view.PageIndex);
            Assert.Equal("dg", Names(view));

            // A change of the source shows at once.
            rows.Add(new Row { Name = "h", Size = 0 });
            Assert.Equal(7, view.TotalItemCount);
            Assert.True(view.MoveToLastPage());
            Assert.Equal("h", Names(view));
        }

        [Fact]
        public void PageChangesCanBeRefusedAndTheViewStaysOnAnExistingPage()
        {
            PagedCollectionView view = new PagedCollectionView(rows) { PageSize = 3 };
            Assert.False(view.MoveToPage(3));
            view.PageChanging += (sender, e) => e.Cancel = e.NewPageIndex == 1;
            Assert.False(view.MoveToNextPage());
            Assert.True(view.MoveToPage(2));
            Assert.Equal("g", Names(view));
            Assert.True(view.MoveCurrentTo(rows[6]));

            // Filtering away the last page moves the view to the page that is now last; the
            // current item, gone from the page, gives way to the first one.
            view.Filter = item => ((Row)item).Size == 1;
            Assert.Equal(0, view.PageIndex);
            Assert.Equal("be", Names(view));
            Assert.Same(rows[1], view.CurrentItem);

            view.PageSize = 0;
            Assert.Equal(-1, view.PageIndex);
            Assert.False(view.MoveToFirstPage());
        }
    }
}
