using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    public partial class DynamicElement : PageElement
    {
        #region Public Properties

        /// <summary>
        ///     These methods access the signal that tells the DynamicElement to host
        ///     a supporting control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsSupportingControl(DependencyObject element)
        {
            // These attached accessors throw on a null element; the getter's cast also assumes the
            // property is registered with a bool default.
            return (bool)element.GetValue(IsSupportingControlProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsSupportingControl(DependencyObject element, bool value)
        {
            element.SetValue(IsSupportingControlProperty, value);
        }

        /// <summary>
        ///     This property defines a unique identifier for the element
        /// </summary>
        public string UniqueName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(UniqueNameProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(UniqueNameProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UniqueName_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DynamicElement element = sender as DynamicElement;

            // The as-cast result is used without a null check, so this callback assumes it is
            // registered only on DynamicElement.
            if (element.EditableObjectConfig != null)
            {
                // The edit config is updated before listeners and the canvas are notified, so
                // handlers already see the new HostingDynamicElementName.
                element.EditableObjectConfig.HostingDynamicElementName = element.UniqueName;
            }

            if (UniqueNameChanged != null)
            {
                UniqueNameChanged(sender, e);
            }

            // The canvas is known only after the first Loaded event; renames before that raise no
            // canvas event.
            if (element.m_HostingEditCanvas != null)
            {
                element.m_HostingEditCanvas.FirePageElementNameChangedEvent(element);
            }
        }

        /// <summary>
        ///     This property defines the type of object contained by the DynamicElement.
        /// </summary>
        public string URL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(URLProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(URLProperty, value); }
        }

        /// <summary>
        ///     This property controls whether the current DynamicElement
        ///     should be drawn onto the page, or be rendered separately.
        /// </summary>
        public bool IsStandalone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsStandaloneProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsStandaloneProperty, value); }
        }

        /// <summary>
        /// True once the element's controls have been told that their initialization is complete.
        /// </summary>
        public bool IntializationCompleteHasBeenNotified { get; set; }

        /// <summary>
        /// True for an element that places a control (it has a control configuration).
        /// </summary>
        public bool IsControl()
        {
            return EditableObjectConfig != null;
        }

        /// <summary>
        ///     This property defines whether the current DynamicElement has a Xaml error.
        /// </summary>
        public bool HasXamlError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(HasXamlErrorProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(HasXamlErrorProperty, value); }
        }

        /// <summary>
        ///     This property defines the name of the element hosted by the current
        ///     DynamicElement.
        /// </summary>
        public string ElementName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(ElementNameProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ElementNameProperty, value); }
        }

        /// <summary>
        /// 	This method keeps the ElementName in step with the ControlID of the looked-up
        ///     element definition and reloads the hosted child control when the name changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ElementNameChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as DynamicElement;
            if (element != null)
            {
                // Nothing happens before m_Element exists, so a name set during construction
                // neither looks up a definition nor reloads.
                if (element.m_Element != null)
                {
                    if (e.NewValue != null)
                    {
                        // A name with no matching definition is ignored: ElementName keeps the new
                        // value but the hosted control is not reloaded.
                        ElementDefinition elementDef = LookupElementDefinition((string)e.NewValue);

                        if (elementDef != null)
                        {
                            //Check if the name is already changing, one could create an endless loop
                            if (!element.IsNameChanging)
                            {
                                try
                                {
                                    element.IsNameChanging = true;

                                    // The definition's ControlID wins over the typed name, because
                                    // only the ControlID is bound by the element UI. Writing
                                    // ElementName here re-enters this callback, and IsNameChanging
                                    // makes that nested call do nothing, so the check and reload
                                    // below still run once, in this outer call.
                                    if (elementDef.Config.ControlID.CompareTo((string)e.NewValue) != 0)
                                    {
                                        //Use ControlID since elementDef.Config is not the ElementRefConfig object
                                        //this is because the DynamicElementUI Binds only the ControlID!!!
                                        element.ElementName = elementDef.Config.ControlID;
                                    }

                                    // Reload only when the final name differs from the old one.
                                    // Example: old "Pump1", typed "pump1", ControlID "Pump1" gives
                                    // no reload, since the name is corrected back to what was
                                    // already loaded.
                                    if (e.OldValue == null ||
                                        element.ElementName.CompareTo((string)e.OldValue) != 0)
                                    {
                                        element.ReloadChildControl();

                                    }
                                }
                                finally
                                {
                                    // Clearing the flag in finally keeps later name changes
                                    // working even if ReloadChildControl throws.
                                    element.IsNameChanging = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     This property represents the collection of sorting directives that should
        ///     be applied to the property sheet.
        /// </summary>
        public SortDescriptionCollection SortDescriptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (SortDescriptionCollection)GetValue(SortDescriptionsProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SortDescriptionsProperty, value); }
        }

        /// <summary>
        /// 	This property represents the way in which to group the current
        ///     property explorer information.
        /// </summary>
        public GroupPropertiesBy? GroupBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (GroupPropertiesBy?)GetValue(GroupByProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(GroupByProperty, value); }
        }

        /// <summary>
        ///     This property represents the list of expanded property explorer
        ///     groups that exist in the current DynamicElement.
        /// </summary>
        private List<string> m_ExpandedPropertyGroups;
        private double m_ScrollViewerVerticalOffset;
        private double m_ScrollViewerHorizontalOffset;

        public List<string> ExpandedPropertyGroups
        {
            // Plain fields back the groups and scroll offsets, so changes here raise no
            // property-change callbacks and reach no bindings.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ExpandedPropertyGroups; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ExpandedPropertyGroups = value; }
        }

        /// <summary>
        /// 	This property represents the current vertical scrolling offset
        ///     in the DynamicElement's DataGrid.
        /// </summary>
        public double ScrollViewerVerticalOffset
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ScrollViewerVerticalOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ScrollViewerVerticalOffset = value; }
        }

        /// <summary>
        ///     This property represents the current horizontal scrolling offset
        ///     in the DynamicElement's DataGrid.
        /// </summary>
        public double ScrollViewerHorizontalOffset
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ScrollViewerHorizontalOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ScrollViewerHorizontalOffset = value; }
        }

        /// <summary>
        ///     This property represents the current item selected in
        ///     the PropertyExplorer.
        /// </summary>
        public PagedCollectionView PagedView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PagedCollectionView)GetValue(PagedViewProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(PagedViewProperty, value); }
        }

        /// <summary>
        ///     This property represents the parameter that the DynamicElement is currently
        ///     holding.  This property exists because it persists a "pointer" to a specific
        ///     row in the Property Explorer DataGrid, whereas the SelectedIndex of the PagedView
        ///     will only provide the index based upon any sorting.
        /// </summary>
        public Parameter CurrentParameter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Parameter)GetValue(CurrentParameterProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CurrentParameterProperty, value); }
        }

        /// <summary>
        ///     This property represents which DataGridColumn that DynamicElement has
        ///     selected in its Property Explorer control.
        /// </summary>
        public DataGridColumn CurrentDataGridColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (DataGridColumn)GetValue(CurrentDataGridColumnProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CurrentDataGridColumnProperty, value); }
        }

        /// <summary>
        ///     This property represents a collection of dynamically emitted interfaces.
        /// </summary>
        public IDictionary<string, List<DependencyObject>> ImplementedInterfaces
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (IDictionary<string, List<DependencyObject>>)GetValue(ImplementedInterfacesProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ImplementedInterfacesProperty, value); }
        }

        /// <summary>
        ///     This property represents some background information about a binding.
        /// </summary>
        /// <remarks>
        ///     The property registered with this property is dynamically bound to an individual
        ///     binding for a DynamicElement's list of DataPoints.  Since there is no binding
        ///     details, I return a string indicating that there are no data points.  Otherwise,
        ///     I return a string indicating that a Binding is established and that there are n
        ///     data points for that binding.
        /// </remarks>
        public string DataBindingSummary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(DataBindingSummaryProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingSummaryProperty, value); }
        }

        /// <summary>
        ///     This property represents a string that indicates the state of a data
        ///     bindingStatus.
        /// </summary>
        public string DataBindingIconToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(DataBindingIconToolTipProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingIconToolTipProperty, value); }
        }

        /// <summary>
        ///     This property stores an integer count of all data points held by the 
        ///     DynamicElement, if this is the target of a data binding.
        /// </summary>
        public int DataBindingDataPointCount_All
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(DataBindingDataPointCount_AllProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingDataPointCount_AllProperty, value); }
        }

        /// <summary>
        ///     This property stores an integer count of all data points held by the 
        ///     DynamicElement that are unauthorized.
        /// </summary>
        public int DataBindingDataPointCount_Unauthorized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(DataBindingDataPointCount_UnauthorizedProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingDataPointCount_UnauthorizedProperty, value); }
        }

        /// <summary>
        ///     This property stores an integer count of all data points held by the 
        ///     DynamicElement that are bad.
        /// </summary>
        public int DataBindingDataPointCount_Bad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(DataBindingDataPointCount_BadProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingDataPointCount_BadProperty, value); }
        }

        /// <summary>
        ///     This property stores an integer count of all data points held by the 
        ///     DynamicElement that are good.
        /// </summary>
        public int DataBindingDataPointCount_Good
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(DataBindingDataPointCount_GoodProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingDataPointCount_GoodProperty, value); }
        }

        /// <summary>
        ///     This property contains a DataBindingState object that contains
        ///     user information about any data binding (i.e. what
        ///     icons should be shown, what tool tips should be shown, etc.)
        ///     that is targeting the current element.
        /// </summary>
        public DataBindingState DataBindingState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (DataBindingState)GetValue(DataBindingStateProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingStateProperty, value); }
        }

        public string DataBindingUnauthorizedData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(DataBindingUnauthorizedDataProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingUnauthorizedDataProperty, value); }
        }

        /// <summary>
        ///     This property represents a tooltip string that describes
        ///     the quality of the data a dynamicelement is holding.
        /// </summary>
        public string DataBindingQualityString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(DataBindingQualityStringProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingQualityStringProperty, value); }
        }

        /// <summary>
        ///     This property is a boolean that indicates whether some of the held data is unauthorized.
        /// </summary>
        public bool SomeDataIsUnauthorized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SomeDataIsUnauthorizedProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SomeDataIsUnauthorizedProperty, value); }
        }

        /// <summary>
        ///     This property is a boolean that indicates whether some of the held data is bad.
        /// </summary>
        public bool SomeDataIsBad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SomeDataIsBadProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SomeDataIsBadProperty, value); }
        }

        /// <summary>
        ///     This property is a signal that triggers the target of a DynamicElement
        ///     local data binding to add an extra Xaml <see cref = "Style" /> -- adding
        ///     a wrapper around the element to indicate bad or unauthorized data.
        /// </summary>
        public BadDataAdornmentType BadDataAdornment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (BadDataAdornmentType)GetValue(BadDataAdornmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BadDataAdornmentProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BadDataAdornment_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DynamicElement this_DynamicElement = sender as DynamicElement;

            // If we've already loaded the DataBindingIcon, update its alignment parameters...
            if (this_DynamicElement != null && this_DynamicElement.DataBindingIcon != null)
            {
                this_DynamicElement.SetDataBindingIcon();
            }
        }

        /// <summary>
        /// 	This property represents the alignment of the tiny data status icon
        ///     that DynamicElements show in their top-left corner when they are
        ///     targeted by a dynamic data binding.
        /// </summary>
        public ContentAlignment DataBindingIconAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ContentAlignment)GetValue(DataBindingIconAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DataBindingIconAlignmentProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DataBindingIconAlignment_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DynamicElement this_DynamicElement = sender as DynamicElement;

            if (this_DynamicElement != null && this_DynamicElement.DataBindingIcon != null)
            {
                // Alignments not listed leave the icon's current alignment in place, but
                // SetDataBindingIcon still runs.
                switch (this_DynamicElement.DataBindingIconAlignment)
                {
                    case ContentAlignment.TopRight:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Top;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case ContentAlignment.TopCenter:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Top;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case ContentAlignment.TopLeft:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Top;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case ContentAlignment.MiddleRight:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Center;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case ContentAlignment.MiddleCenter:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Center;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case ContentAlignment.MiddleLeft:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Center;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case ContentAlignment.BottomRight:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Bottom;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case ContentAlignment.BottomCenter:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Bottom;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case ContentAlignment.BottomLeft:
                        this_DynamicElement.DataBindingIcon.VerticalAlignment = VerticalAlignment.Bottom;
                        this_DynamicElement.DataBindingIcon.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                }

                // The icon is refreshed after the alignment so it is redrawn with the new
                // position.
                this_DynamicElement.SetDataBindingIcon();
            }
        }

        #endregion

        /// <summary>
        ///     This method handles the first Loaded event of a DynamicElement: it locates the hosting
        ///     canvas and loads the hosted control, either directly or through the loader WorkQueue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DynamicElement_Loaded_FirstTime(object sender, RoutedEventArgs args)
        {
            Trace.TraceInformation(String.Format("first time: {0}", this.UniqueName), true);

            m_HostingApplication = AppHelper.GetApplication();

            // Both the canvas and the page field point at the EditCanvas found by this search; if
            // none is found, both stay null.
            m_HostingEditCanvas = Valrotia.Helper.Extensions.FindVisualParent<DynamicElement>(this, typeof(EditCanvas), "DrawingSurface") as EditCanvas;

            m_HostingPage = m_HostingEditCanvas;

            // Detaching right away makes this handler run only once, even when the element is
            // unloaded and loaded again.
            Loaded -= DynamicElement_Loaded_FirstTime;

            if (m_HostingApplication != null && m_HostingEditCanvas != null)
            {
                // With the queue setting on, loading is deferred to m_LoaderWorkQueue under the
                // UniqueName key; otherwise the control loads at once, inside this Loaded event.
                if (Literals.Configuration.UI.DynamicElement.UseWorkQueueWhenLoading)
                {
                    WorkQueue.WorkItem workItem = new WorkQueue.WorkItem(this, LoadMyControl, UniqueName, "Load");

                    m_LoaderWorkQueue.Enqueue(workItem);
                }
                else
                {
                    LoadMyControl();
                }
            }
            else
            {
                // A standalone element has no hosting page by design, so only a non-standalone
                // element logs the warning.
                if (!IsStandalone)
                {
                    Trace.TraceWarning(String.Format("Error occurred while loading {0}. Unable to access hosting page.", this.UniqueName), true);
                }

                // Without a host, the reload and children-change handlers are detached, so this
                // element never loads its control later.
                Loaded -= DynamicElement_LoadedOrReloaded;

                DynamicElementChildren.CollectionChanged -= DynamicElementChildren_CollectionChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SavePropertyExplorerState(DataGrid datagrid, GroupPropertiesBy? groupBy, List<string> expandedGroups)
        {
            // The grid's ItemsSource must be a PagedCollectionView; any other source leaves
            // PagedView null and the next line throws.
            this.PagedView = (datagrid.ItemsSource as PagedCollectionView);

            // The view's own collection is stored, so later sorting of that same view shows up
            // here too.
            this.SortDescriptions = PagedView.SortDescriptions;

            this.GroupBy = groupBy;

            // The list is kept as passed, so later edits by the caller change the saved groups.
            this.ExpandedPropertyGroups = expandedGroups;

            ScrollViewer scrollViewer = Valrotia.Helper.Extensions.FindVisualChild(datagrid, typeof(ScrollViewer), null) as ScrollViewer;

            // If the grid's template has no ScrollViewer yet, the earlier offsets are left
            // unchanged.
            if (scrollViewer != null)
            {
                this.ScrollViewerHorizontalOffset = scrollViewer.HorizontalOffset;
                this.ScrollViewerVerticalOffset = scrollViewer.VerticalOffset;
            }

            // The row is saved as a Parameter object rather than an index, so it survives
            // re-sorting; a non-Parameter current item saves null.
            this.CurrentParameter = this.PagedView.CurrentItem as Parameter;

            this.CurrentDataGridColumn = datagrid.CurrentColumn;
        }
    }
}
