namespace Valrotia.DataHubWebView.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Data;
    using System.Windows;
    using global::DataHubWebView.Core;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Collections.Specialized;

    /// <summary>
    /// Interaction logic for DHDataPager.xaml.
    /// </summary>
    public class DHDataPager : Control, IHostAware, IDisposable
    {
        private IApplication m_HostingApplication;
        private IPage m_HostingPage;
        private IPageElement m_HostingElement;
        #region Fields

        /// <summary>
        /// Using a DependencyProperty as the backing store for PageSize.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(DHDataPager), new PropertyMetadata(OnPageSizeChangedCallback));

        /// <summary>
        /// Using a DependencyProperty as the backing store for IsNextEnabled.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsNextEnabledProperty =
            DependencyProperty.Register("IsNextEnabled", typeof(bool), typeof(DHDataPager), null);

        /// <summary>
        /// Using a DependencyProperty as the backing store for IsPreviousEnabled.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsPreviousEnabledProperty =
            DependencyProperty.Register("IsPreviousEnabled", typeof(bool), typeof(DHDataPager), null);

        /// <summary>
        /// Using a DependencyProperty as the backing store for CurrentPage.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof(int), typeof(DHDataPager), null);

        /// <summary>
        /// Using a DependencyProperty as the backing store for TotalPages.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty TotalPagesProperty =
            DependencyProperty.Register("TotalPages", typeof(int), typeof(DHDataPager), null);

        /// <summary>
        /// Using a DependencyProperty as the backing store for ItemCount.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ItemCountProperty =
            DependencyProperty.Register("ItemCount", typeof(int), typeof(DHDataPager), null);

        /// <summary>
        /// Using a DependencyProperty as the backing store for PageIndex.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(DHDataPager), new PropertyMetadata(-1, OnPageIndexChangedCallback));

        /// <summary>
        /// Using a DependencyProperty as the backing store for Source.This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(PagedCollectionView), typeof(DHDataPager), new PropertyMetadata(OnSourceChangedCallback));

        /// <summary>
        /// The display mode the control is using.
        /// </summary>
        public static readonly DependencyProperty DisplayModeProperty =
            DependencyProperty.Register("DisplayMode", typeof(PagerDisplayMode), typeof(DHDataPager), new PropertyMetadata(OnDisplayModeChangedCallback));

        /// <summary>
        /// Controls whether additional ellipsisled navigation buttons are added to the list of numeric buttons.
        /// </summary>
        public static readonly DependencyProperty AutoEllipsisProperty =
            DependencyProperty.Register("AutoEllipsis", typeof(bool), typeof(DHDataPager), new PropertyMetadata(OnAutoEllipsisChangedCallback));

        /// <summary>
        /// Number of numeric buttons to generate.
        /// </summary>
        public static readonly DependencyProperty NumericButtonCountProperty =
            DependencyProperty.Register("NumericButtonCount", typeof(int), typeof(DHDataPager), new PropertyMetadata(OnNumericButtonCountChangedCallback));

        #endregion Fields

        /// <summary>
        /// Occurs when page index is changing.
        /// </summary>
        public event EventHandler<PageChangingEventArgs> PageIndexChanging;

        /// <summary>
        /// Occurs when page index is changed.
        /// </summary>
        public event EventHandler<EventArgs> PageIndexChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DHDataPager"/> class.
        /// </summary>
        public DHDataPager()
        {
            // Makes the theme look up the default style and template for this type, so the
            // template must be defined under the DHDataPager key.
            this.DefaultStyleKey = typeof(DHDataPager);
            this.NextCommand = new RelayCommand(() => this.MoveToNext());
            this.PreviousCommand = new RelayCommand(() => this.MoveToPrevious());
            this.FirstCommand = new RelayCommand(() => this.MoveToFirst());
            this.LastCommand = new RelayCommand(() => this.MoveToLast());
            // Window 0 of the numeric buttons covers pages 1 to NumericButtonCount.
            this.CurrentPagerPage = 0;
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template bindings to the commands and paging properties resolve against the control
            // itself through the template root; the control keeps its inherited data context, so
            // bindings the hosting page sets on it resolve against the page's data.
            if (VisualTreeHelper.GetChildrenCount(this) > 0 && VisualTreeHelper.GetChild(this, 0) is FrameworkElement templateRoot)
            {
                templateRoot.DataContext = this;
            }
            // The text box is an optional template part; without it, typed page entry is simply
            // unavailable.
            TextBox textbox = this.GetTemplateChild("txtCurrentPage") as TextBox;
            if (textbox != null)
            {
                textbox.KeyDown += this.txtCurrentPage_KeyDown;
            }

            this.ButtonsPanel = this.GetTemplateChild("ButtonsPanel") as ItemsControl;
            if (this.ButtonsPanel != null)
            {
                // NumericButtonsList is only filled by UpdateNumericPages; until that has run, the
                // panel shows no buttons.
                this.ButtonsPanel.ItemsSource = NumericButtonsList;
                // The initial state marks page 1 as the checked button.
                this.SetSelectedNumericPage(1);
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the txtCurrentPage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void txtCurrentPage_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits the typed page; other keys just edit the text.
            if (e.Key == Key.Enter)
            {
                TextBox textbox = sender as TextBox;
                int pageValue = 0;
                // The user types a 1-based page number while the view takes a 0-based index, so
                // typing 3 moves to index 2. Non-numeric text is ignored.
                if (!string.IsNullOrEmpty(textbox.Text) && int.TryParse(textbox.Text, out pageValue))
                {
                    this.Source.MoveToPage(pageValue - 1);
                }

                // Selecting the text, even after invalid input, lets the next typed number replace
                // it.
                textbox.SelectAll();
            }
        }

        /// <summary>
        /// Gets the next command.
        /// </summary>
        public ICommand NextCommand { get; private set; }

        /// <summary>
        /// Gets the previous command.
        /// </summary>
        public ICommand PreviousCommand { get; private set; }

        /// <summary>
        /// Gets the first command.
        /// </summary>
        public ICommand FirstCommand { get; private set; }

        /// <summary>
        /// Gets the last command.
        /// </summary>
        public ICommand LastCommand { get; private set; }

        /// <summary>
        /// Gets the test command.
        /// </summary>
        public ICommand TestCommand { get; private set; }

        /// <summary>
        /// Gets or sets the numeric buttons list.
        /// </summary>
        /// <value>
        /// The numeric buttons list.
        /// </value>
        private List<ToggleButton> NumericButtonsList { get; set; }

        /// <summary>
        /// Gets or sets the buttons panel.
        /// </summary>
        /// <value>
        /// The buttons panel.
        /// </value>
        private ItemsControl ButtonsPanel { get; set; }

        /// <summary>
        /// Gets or sets the current pager page.
        /// </summary>
        /// <value>
        /// The current pager page.
        /// </value>
        private int CurrentPagerPage { get; set; }

        /// <summary>
        /// Moves to page.
        /// </summary>
        private void MoveToNext()
        {
            // CurrentPage reads the live view position, so this stops once the last page is
            // reached.
            if (this.Source != null && this.CurrentPage != this.TotalPages)
            {
                this.Source.MoveToNextPage();
                // The CurrentPage getter reads Source directly, so this assignment only updates
                // the stored dependency value that template bindings see.
                this.CurrentPage = this.Source.PageIndex + 1;
                // The window must move before UpdateNumericPages, because the window index decides
                // which numbered buttons get built.
                this.SetCurrentPagerPage(true);
                this.UpdateNumericPages();

                // ButtonsPanel is null until a template containing that part has been applied.
                if (this.ButtonsPanel != null)
                {
                    this.SetSelectedNumericPage(this.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Moves to page.
        /// </summary>
        private void MoveToPrevious()
        {
            // Stops at page 1; the view position is 0-based, while CurrentPage is 1-based.
            if (this.Source != null && this.CurrentPage > 1)
            {
                this.Source.MoveToPreviousPage();
                this.CurrentPage = this.Source.PageIndex + 1;
                this.SetCurrentPagerPage(false);
                this.UpdateNumericPages();

                if (this.ButtonsPanel != null)
                {
                    this.SetSelectedNumericPage(this.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Moves to first.
        /// </summary>
        private void MoveToFirst()
        {
            if (this.Source != null)
            {
                this.Source.MoveToFirstPage();
                // Set directly rather than read back from Source.
                this.CurrentPage = 1;
                this.CurrentPagerPage = 0;
                this.UpdateNumericPages();

                if (this.ButtonsPanel != null)
                {
                    this.SetSelectedNumericPage(this.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Moves to last.
        /// </summary>
        private void MoveToLast()
        {
            if (this.Source != null)
            {
                this.Source.MoveToLastPage();
                // TotalPages is recomputed from the item count and page size, so the last page is
                // always the ceiling page.
                this.CurrentPage = this.TotalPages;
                // The window jumps directly to the one containing the last page.
                this.CurrentPagerPage = this.NumericButtonCount > 0 ? (this.TotalPages - 1) / this.NumericButtonCount : 0;
                this.UpdateNumericPages();

                if (this.ButtonsPanel != null)
                {
                    this.SetSelectedNumericPage(this.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>
        /// The size of the page.
        /// </value>
        public int PageSize
        {
            get
            {
                return (int)GetValue(PageSizeProperty);
            }

            set
            {
                this.SetValue(PageSizeProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.PageSize"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnPageSizeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // PageSize goes into the view first, so the PageIndex and TotalPages read afterwards
            // reflect the new size. Without a Source, both navigation flags are cleared.
            if ((d as DHDataPager).Source != null)
            {
                (d as DHDataPager).Source.PageSize = (d as DHDataPager).PageSize;
                (d as DHDataPager).CurrentPage = (d as DHDataPager).Source.PageIndex + 1;
                (d as DHDataPager).TotalPages = CalculateTotalPages((d as DHDataPager).Source.TotalItemCount, (d as DHDataPager).PageSize);
                (d as DHDataPager).IsNextEnabled = (d as DHDataPager).CurrentPage < (d as DHDataPager).TotalPages;
                (d as DHDataPager).IsPreviousEnabled = (d as DHDataPager).CurrentPage > 1;
            }
            else
            {
                (d as DHDataPager).IsNextEnabled = false;
                (d as DHDataPager).IsPreviousEnabled = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [next enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [next enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsNextEnabled
        {
            get
            {
                return (bool)GetValue(IsNextEnabledProperty);
            }

            set
            {
                this.SetValue(IsNextEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [previous enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [previous enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPreviousEnabled
        {
            get
            {
                return (bool)GetValue(IsPreviousEnabledProperty);
            }

            set
            {
                this.SetValue(IsPreviousEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the current page.
        /// </summary>
        /// <value>
        /// The current page.
        /// </value>
        public int CurrentPage
        {
            get
            {
                // Source must be set before this is read; the stored dependency value is not used
                // here.
                return (this.Source.PageIndex + 1);
            }

            set
            {
                this.SetValue(CurrentPageProperty, value);
            }
        }

        /// <summary>
        /// Calculates the total pages.
        /// </summary>
        /// <param name="itemCount">The item count.</param>
        /// <param name="pageSize">The page size.</param>
        /// <returns>Total Pages</returns>
        private static int CalculateTotalPages(int itemCount, int pageSize)
        {
            // A zero or negative page size yields 0 pages instead of dividing by zero.
            if (pageSize <= 0)
            {
                return 0;
            }

            // Ceiling division: 101 items with a page size of 25 gives 125 / 25 = 5, 100 items
            // gives 124 / 25 = 4, and 0 items gives 0.
            return ((itemCount + pageSize) - 1) / pageSize;
        }

        /// <summary>
        /// Gets or sets the total pages.
        /// </summary>
        /// <value>
        /// The total pages.
        /// </value>
        public int TotalPages
        {
            get
            {
                // Computed live; the setter only stores a value for bindings, and the getter
                // ignores it.
                if (this.Source == null)
                {
                    return 0;
                }

                return CalculateTotalPages(this.Source.TotalItemCount, this.PageSize);
            }

            set
            {
                this.SetValue(TotalPagesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the item count.
        /// </summary>
        /// <value>
        /// The item count.
        /// </value>
        public int ItemCount
        {
            get
            {
                if (this.Source == null)
                {
                    return 0;
                }

                return this.Source.TotalItemCount;
            }

            set
            {
                this.SetValue(ItemCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the index of the page.
        /// </summary>
        /// <value>
        /// The index of the page.
        /// </value>
        public int PageIndex
        {
            get
            {
                if (this.Source == null)
                {
                    // -1 means "no page", which matches the registered default of -1.
                    return -1;
                }

                return this.Source.PageIndex;
            }

            set
            {
                this.SetValue(PageIndexProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.PageIndex"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnPageIndexChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clamps the requested index into the range 0 to TotalPages - 1 before moving the
            // view.
            DHDataPager pager = d as DHDataPager;
            if (pager.Source != null && e.NewValue is int)
            {
                int newValue = (int)e.NewValue;
                int safePageIndex;

                if (pager.TotalPages < 0)
                {
                    safePageIndex = -1;
                }
                else if (newValue < 0)
                {
                    safePageIndex = 0;
                }
                else if (newValue > (pager.TotalPages - 1))
                {
                    safePageIndex = pager.TotalPages - 1;
                }
                else
                {
                    safePageIndex = newValue;
                }

                pager.Source.MoveToPage(safePageIndex);
                // Writes back the index the view actually reached. WPF invokes this callback again
                // only if that value differs, and then it is already in range.
                pager.PageIndex = pager.Source.PageIndex;
            }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public PagedCollectionView Source
        {
            get
            {
                return (PagedCollectionView)GetValue(SourceProperty);
            }

            set
            {
                this.SetValue(SourceProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.Source"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnSourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DHDataPager pager = d as DHDataPager;
            PagedCollectionView oldSource = e.OldValue as PagedCollectionView;
            if (oldSource != null)
            {
                oldSource.CollectionChanged -= pager.Source_CollectionChanged;
                oldSource.PageChanging -= pager.Source_PageChanging;
                oldSource.PageChanged -= pager.Source_PageChanged;
            }

            if (pager.Source != null)
            {
                // The handlers are attached each time a non-null Source is assigned. Page events
                // are re-raised with the pager as sender.
                pager.Source.CollectionChanged += pager.Source_CollectionChanged;
                pager.Source.PageChanging += pager.Source_PageChanging;
                pager.Source.PageChanged += pager.Source_PageChanged;
            }
        }

        private void Source_PageChanging(object sender, PageChangingEventArgs e)
        {
            this.PageIndexChanging?.Invoke(this, e);
        }

        private void Source_PageChanged(object sender, EventArgs e)
        {
            this.PageIndexChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Handles the CollectionChanged event of the Source control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PagedCollectionView pagedCollectionView = sender as PagedCollectionView;
            // The page size is pushed first, so the item count and page index read below match it.
            this.Source.PageSize = this.PageSize;
            this.TotalPages = CalculateTotalPages(pagedCollectionView.TotalItemCount, this.PageSize);
            this.ItemCount = pagedCollectionView.TotalItemCount;
            // Setting PageIndex runs OnPageIndexChangedCallback, which clamps the index and moves
            // the view if the value changed.
            this.PageIndex = pagedCollectionView.PageIndex;
            this.CurrentPage = pagedCollectionView.PageIndex + 1;
            this.IsNextEnabled = this.CurrentPage < this.TotalPages;
            // Uses the 0-based index, so page 1 (index 0) disables Previous.
            this.IsPreviousEnabled = pagedCollectionView.PageIndex > 0;
            if (this.ButtonsPanel != null)
            {
                // The buttons are rebuilt for the new page count, and the checked mark is then
                // reset to page 1.
                this.UpdateNumericPages();
                this.SetSelectedNumericPage(1);
            }
        }


        /// <summary>
        /// Gets or sets the display mode.
        /// </summary>
        /// <value>The display mode.</value>
        public PagerDisplayMode DisplayMode
        {
            get
            {
                return (PagerDisplayMode)GetValue(DisplayModeProperty);
            }

            set
            {
                this.SetValue(DisplayModeProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.DisplayMode"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnDisplayModeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Compares by name, so this works whether the stored value is the enum or its string.
            // Only the numeric modes rebuild the buttons.
            if (e.NewValue.ToString() == DataHubWebView.PagerDisplayMode.NumericAndPreviousNext.ToString() ||
                e.NewValue.ToString() == DataHubWebView.PagerDisplayMode.NumericWithAllAndPreviousNext.ToString() ||
                e.NewValue.ToString() == DataHubWebView.PagerDisplayMode.NumericWithAll.ToString() ||
                e.NewValue.ToString() == DataHubWebView.PagerDisplayMode.Numeric.ToString())
            {
                (d as DHDataPager).UpdateNumericPages();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether additional ellipsisled navigation buttons are added to the list of numeric buttons.
        /// </summary>
        /// <value>
        /// <c>true</c> if numeric buttons should be generated; otherwise, <c>false</c>.
        /// </value>
        public bool AutoEllipsis
        {
            get
            {
                return (bool)GetValue(AutoEllipsisProperty);
            }

            set
            {
                this.SetValue(AutoEllipsisProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.AutoEllipsis"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnAutoEllipsisChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DHDataPager).UpdateNumericPages();
        }

        /// <summary>
        /// Gets or sets the numeric button count.
        /// </summary>
        /// <value>
        /// The number of numeric buttons to generate.
        /// </value>
        public int NumericButtonCount
        {
            get
            {
                return (int)GetValue(NumericButtonCountProperty);
            }

            set
            {
                this.SetValue(NumericButtonCountProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataPager.NumericButtonCount"/>.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnNumericButtonCountChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DHDataPager).UpdateNumericPages();
        }

        /// <summary>
        /// Moves the numeric buttons to the next or previous page.
        /// </summary>
        /// <param name="moveToNext">if set to <c>true</c> [move to next].</param>
        private void SetCurrentPagerPage(bool moveToNext)
        {
            // Window w covers pages w*N+1 to (w+1)*N. With N = 5 and w = 1, that is pages 6 to 10.
            // Moving forward past 10 goes to window 2, and moving back below 6 goes to window 0.
            int upperBound = (this.CurrentPagerPage + 1) * NumericButtonCount;
            int lowerBound = (this.CurrentPagerPage * NumericButtonCount) + 1;
            if (moveToNext)
            {
                if (this.CurrentPage > upperBound)
                {
                    this.CurrentPagerPage += 1;
                }
            }
            else
            {
                if (this.CurrentPage < upperBound && this.CurrentPage < lowerBound)
                {
                    this.CurrentPagerPage -= 1;
                }
            }
        }

        /// <summary>
        /// Updates the numeric toggle buttons based on the current display mode.
        /// </summary>
        private void UpdateNumericPages()
        {
            // Without AutoEllipsis, the window is reset to 0 and every page from 1 to TotalPages
            // gets a button.
            int buttonsUpperBound = TotalPages;
            int buttonsLowerBound = 1;

            if (!this.AutoEllipsis)
            {
                this.CurrentPagerPage = 0;
            }
            else
            {
                // The window's top is capped at TotalPages. With N = 5, w = 2 and 12 pages, the
                // buttons are 11 and 12 with a leading ellipsis and no trailing one.
                buttonsUpperBound = (((this.CurrentPagerPage + 1) * NumericButtonCount) < TotalPages) ? ((this.CurrentPagerPage + 1) * NumericButtonCount) : TotalPages;
                buttonsLowerBound = (this.CurrentPagerPage * NumericButtonCount) + 1;
            }

            // A fresh list replaces every button, which drops their checked state, so callers
            // re-apply SetSelectedNumericPage afterwards.
            this.NumericButtonsList = new List<ToggleButton>();
            // A leading ellipsis appears only when earlier windows exist.
            if (this.CurrentPagerPage > 0)
            {
                ToggleButton ellipsisButton = new ToggleButton();
                ellipsisButton.Background = new SolidColorBrush(Colors.Transparent);
                ellipsisButton.Content = "...";
                ellipsisButton.Click += this.BtnPreviousEllipsis_Click;
                ellipsisButton.IsChecked = false;
                this.NumericButtonsList.Add(ellipsisButton);
            }

            for (int i = buttonsLowerBound; i <= buttonsUpperBound; i++)
            {
                ToggleButton numberButton = new ToggleButton();
                // The page number is stored as the content; the click handler and
                // SetSelectedNumericPage parse it back.
                numberButton.Content = i;
                numberButton.Background = new SolidColorBrush(Colors.Transparent);
                numberButton.BorderThickness = new Thickness(0, 0, 0, 0);
                numberButton.Width = 20;

                numberButton.Click += this.NumericButton_Click;

                this.NumericButtonsList.Add(numberButton);
            }

            // A trailing ellipsis appears only when pages beyond this window exist.
            if (buttonsUpperBound < TotalPages)
            {
                ToggleButton ellipsisButton = new ToggleButton();
                ellipsisButton.Background = new SolidColorBrush(Colors.Transparent);
                ellipsisButton.Content = "...";
                ellipsisButton.Click += this.BtnNextEllipsis_Click;
                ellipsisButton.IsChecked = false;
                this.NumericButtonsList.Add(ellipsisButton);
            }

            if (this.ButtonsPanel != null)
            {
                this.ButtonsPanel.ItemsSource = NumericButtonsList;
            }
        }

        private void BtnPreviousEllipsis_Click(object sender, RoutedEventArgs e)
        {
            // Ellipsis buttons shift only the visible window, not the current page.
            this.CurrentPagerPage--;
            this.UpdateNumericPages();
        }

        private void BtnNextEllipsis_Click(object sender, RoutedEventArgs e)
        {
            this.CurrentPagerPage++;
            this.UpdateNumericPages();
        }

        /// <summary>
        /// Handles numeric toggle button click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void NumericButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton button = (sender as ToggleButton);
            // Content is the 1-based page number, so subtracting 1 gives the view index.
            this.Source.MoveToPage(Convert.ToInt32(button.Content) - 1);
            this.SetSelectedNumericPage(Convert.ToInt32(button.Content));
        }

        /// <summary>
        /// Sets the selected numeric page.
        /// </summary>
        /// <param name="page">The page.</param>
        private void SetSelectedNumericPage(int page)
        {
            // ButtonsPanel must be non-null. Ellipsis content "..." fails to parse and gives 0,
            // which never equals a page of 1 or more, so ellipsis buttons stay unchecked.
            for (int i = 0; i < this.ButtonsPanel.Items.Count; i++)
            {
                ToggleButton button = this.ButtonsPanel.Items[i] as ToggleButton;
                int value = 0;
                int.TryParse(button.Content.ToString(), out value);

                if (value != page)
                {
                    button.IsChecked = false;
                }
                else
                {
                    button.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// The host references are only stored here.
        /// </summary>
        public void SetHostingApplication(IApplication hostingApplication)
        {
            m_HostingApplication = hostingApplication;
        }

        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;
        }

        public void Dispose()
        {
            if (this.Source != null)
            {
                this.Source.CollectionChanged -= Source_CollectionChanged;
            }
        }
    }
}
