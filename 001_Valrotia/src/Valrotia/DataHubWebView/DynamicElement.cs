/*
 * Holds the state, dependency properties and static helpers of a page element that wraps a
 * dynamically loaded control. The static constructor registers every dependency property once and
 * builds the shared tag validator and loader work queue. InitializeClass ties the class to the
 * host application so that each application data refresh clears the element definition cache.
 * SetID tags any dependency object with a comma-separated ID list, and GetHostingElement walks the
 * drawing surface's elements to find the one whose container content or ID collections hold a
 * given control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Valrotia.DataHubWebView.Controls;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    [Promote(false)]
    public partial class DynamicElement : PageElement, IPageElement, IDisposable
    {
        private const int BUFFER_SIZE = 1024;
        private FrameworkElement m_Element;
        /// <summary>
        /// Static index from each ID to every object tagged with it, shared by all instances. SetID
        /// adds to it only while it has been assigned; while it is null, IDs are still stored on
        /// the object but not indexed here.
        /// </summary>
        private static Dictionary<string, ObservableCollection<DependencyObject>> m_StaticIDs;
        /// <summary>
        /// Per-instance map from ID to the objects carrying that ID inside this element;
        /// GetHostingElement searches its collections to map a control back to its owning element.
        /// </summary>
        private Dictionary<string, ObservableCollection<DependencyObject>> m_IDs;
        private bool IsNameChanging;
        /// <summary>
        /// Cache shared by all instances, created once in the static constructor.
        /// </summary>
        private static Dictionary<string, ElementDefinition> m_AllControlConfigs;
        private static DataConnection m_DataConnection;
        public DHControlContainer ControlContainer;
        public Image AdorningIcon;
        public Rectangle AdorningRectangle;
        public Image DataBindingIcon;
        private DropShadowEffect AdorningIconEffect;
        private DropShadowEffect DataBindingIconEffect;
        public ObservableCollection<DynamicElement> DynamicElementChildren;
        private DynamicElement m_ParentDynamicElement;
        public int ParentContainerIndex;
        /// <summary>
        /// One loader queue shared by all instances; ClearLoadingQueue empties it for every element
        /// at once.
        /// </summary>
        private static WorkQueue m_LoaderWorkQueue;
        private EditableObjectConfig m_EditableObjectConfig;
        private bool m_InitializedFromPrototype;
        public static readonly DependencyProperty IDProperty;
        public static readonly DependencyProperty IsSupportingControlProperty;
        public static readonly DependencyProperty UniqueNameProperty;
        public static readonly DependencyProperty URLProperty;
        public static readonly DependencyProperty IsStandaloneProperty;
        public static readonly DependencyProperty HasXamlErrorProperty;
        public static readonly DependencyProperty ElementNameProperty;
        public static readonly DependencyProperty SortDescriptionsProperty;
        public static readonly DependencyProperty GroupByProperty;
        private List<string> m_PropertyNames;
        private double m_LastWidth;
        private double m_LastHeight;
        public static readonly DependencyProperty PagedViewProperty;
        public static readonly DependencyProperty CurrentParameterProperty;
        public static readonly DependencyProperty CurrentDataGridColumnProperty;
        public static readonly DependencyProperty ImplementedInterfacesProperty;
        public static readonly DependencyProperty DataBindingSummaryProperty;
        public static readonly DependencyProperty DataBindingIconToolTipProperty;
        public static readonly DependencyProperty DataBindingDataPointCount_AllProperty;
        public static readonly DependencyProperty DataBindingDataPointCount_UnauthorizedProperty;
        public static readonly DependencyProperty DataBindingDataPointCount_BadProperty;
        public static readonly DependencyProperty DataBindingDataPointCount_GoodProperty;
        public static readonly DependencyProperty DataBindingStateProperty;
        public static readonly DependencyProperty DataBindingUnauthorizedDataProperty;
        public static readonly DependencyProperty DataBindingQualityStringProperty;
        public static readonly DependencyProperty SomeDataIsUnauthorizedProperty;
        public static readonly DependencyProperty SomeDataIsBadProperty;
        public static readonly DependencyProperty BadDataAdornmentProperty;
        public static readonly DependencyProperty DataBindingIconAlignmentProperty;
        private static int m_ApplyXamlLock;
        /// <summary>
        /// Set at most once by InitializeClass, which keeps the refresh handler from being
        /// subscribed more than once.
        /// </summary>
        private static IApplication m_HostingApplication_StaticRef;
        private IApplication m_HostingApplication;
        private EditCanvas m_HostingEditCanvas;
        private IPage m_HostingPage;
        private static readonly DependencyProperty ContainerBorderThicknessProperty;
        private static readonly DependencyProperty ContainerInnerBorderThicknessProperty;
        private ObservableCollection<IPageElement> m_PageElementChildren;
        private Dictionary<string, object> _UserData;
        /// <summary>
        /// The first character must be a word character that is not a digit (a letter or
        /// underscore), and the rest must be word characters: "Tank1" and "_x" match, "1Tank" and
        /// "my-tag" do not.
        /// </summary>
        private const string VALID_TAG_PATTERN = "^[^\\d\\W]\\w*$";
        private static Regex m_TagValidator;
        private bool m_DisposeAlreadyCalled;

        public DynamicElement ParentDynamicElement
        {
            get { return m_ParentDynamicElement; }
            set { m_ParentDynamicElement = value; }
        }

        /// <summary>
        /// Static, so one invocation list hears about UniqueName changes on every instance, not
        /// just one.
        /// </summary>
        public static event DependencyPropertyChangedEventHandler UniqueNameChanged;

        public event LoadCompleteEventHandler LoadCompleteEvent;

        public override event EventHandler Disposing;

        /// <summary>
        /// Elements built and disposed so far; the troubleshooting indicator shows both, so a gap
        /// that keeps growing points to elements that are never disposed.
        /// </summary>
        public static int DynamicElementConstructed;
        public static int DynamicElementDisposed;

        /// <summary>
        /// Interlocked keeps the count exact even if elements are constructed on several threads.
        /// </summary>
        public DynamicElement()
        {
            System.Threading.Interlocked.Increment(ref DynamicElementConstructed);
        }

        /// <summary>
        /// Runs once before the first use of the class, so every dependency property and shared
        /// helper below exists before any instance is built.
        /// </summary>
        static DynamicElement()
        {
            m_AllControlConfigs = new Dictionary<string, ElementDefinition>();
            m_LoaderWorkQueue = null;
            // Registered as attached so any DependencyObject, not only a DynamicElement, can carry
            // an ID list. It has no change callback, so the static index is updated only through
            // SetID and not when the value is set some other way.
            IDProperty = DependencyProperty.RegisterAttached("ID", typeof(string), typeof(DynamicElement), new PropertyMetadata((PropertyChangedCallback)null));
            IsSupportingControlProperty = DependencyProperty.RegisterAttached("IsSupportingControl", typeof(bool), typeof(DynamicElement), new PropertyMetadata(false));
            UniqueNameProperty = DependencyProperty.Register("UniqueName", typeof(string), typeof(DynamicElement), new PropertyMetadata(new PropertyChangedCallback(UniqueName_Changed)));
            URLProperty = DependencyProperty.Register("URL", typeof(string), typeof(DynamicElement), null);
            IsStandaloneProperty = DependencyProperty.Register("IsStandalone", typeof(bool), typeof(DynamicElement), new PropertyMetadata(false));
            HasXamlErrorProperty = DependencyProperty.Register("HasXamlError", typeof(bool), typeof(DynamicElement), new PropertyMetadata(false));
            ElementNameProperty = DependencyProperty.Register("ElementName", typeof(string), typeof(DynamicElement), new PropertyMetadata(null, new PropertyChangedCallback(ElementNameChangedCallback)));
            SortDescriptionsProperty = DependencyProperty.Register("SortDescriptions", typeof(SortDescriptionCollection), typeof(DynamicElement), null);
            GroupByProperty = DependencyProperty.Register("GroupBy", typeof(GroupPropertiesBy?), typeof(DynamicElement), null);
            PagedViewProperty = DependencyProperty.Register("PagedView", typeof(PagedCollectionView), typeof(DynamicElement), null);
            CurrentParameterProperty = DependencyProperty.Register("CurrentParameter", typeof(Parameter), typeof(DynamicElement), null);
            CurrentDataGridColumnProperty = DependencyProperty.Register("CurrentDataGridColumn", typeof(DataGridColumn), typeof(DynamicElement), null);
            ImplementedInterfacesProperty = DependencyProperty.Register("ImplementedInterfaces", typeof(IDictionary<string, List<DependencyObject>>), typeof(DynamicElement), new PropertyMetadata((PropertyChangedCallback)null));
            DataBindingSummaryProperty = DependencyProperty.Register("DataBindingSummary", typeof(string), typeof(DynamicElement), null);
            DataBindingIconToolTipProperty = DependencyProperty.Register("DataBindingIconToolTip", typeof(string), typeof(DynamicElement), null);
            DataBindingDataPointCount_AllProperty = DependencyProperty.Register("DataBindingDataPointCount_All", typeof(int), typeof(DynamicElement), null);
            DataBindingDataPointCount_UnauthorizedProperty = DependencyProperty.Register("DataBindingDataPointCount_Unauthorized", typeof(int), typeof(DynamicElement), null);
            DataBindingDataPointCount_BadProperty = DependencyProperty.Register("DataBindingDataPointCount_Bad", typeof(int), typeof(DynamicElement), null);
            DataBindingDataPointCount_GoodProperty = DependencyProperty.Register("DataBindingDataPointCount_Good", typeof(int), typeof(DynamicElement), null);
            DataBindingStateProperty = DependencyProperty.Register("DataBindingState", typeof(DataBindingState), typeof(DynamicElement), null);
            DataBindingUnauthorizedDataProperty = DependencyProperty.Register("DataBindingUnauthorizedData", typeof(string), typeof(DynamicElement), null);
            DataBindingQualityStringProperty = DependencyProperty.Register("DataBindingQualityString", typeof(string), typeof(DynamicElement), null);
            SomeDataIsUnauthorizedProperty = DependencyProperty.Register("SomeDataIsUnauthorized", typeof(bool), typeof(DynamicElement), null);
            SomeDataIsBadProperty = DependencyProperty.Register("SomeDataIsBad", typeof(bool), typeof(DynamicElement), null);
            BadDataAdornmentProperty = DependencyProperty.Register("BadDataAdornmentProperty", typeof(BadDataAdornmentType), typeof(DynamicElement), new PropertyMetadata(BadDataAdornmentType.IconAndShading, new PropertyChangedCallback(BadDataAdornment_Changed)));
            DataBindingIconAlignmentProperty = DependencyProperty.Register("DataBindingIconAlignment", typeof(ContentAlignment), typeof(DynamicElement), new PropertyMetadata(ContentAlignment.BottomRight, new PropertyChangedCallback(DataBindingIconAlignment_Changed)));
            m_ApplyXamlLock = 0;
            // Both thickness properties share one change callback, so a change to either runs the
            // same handler.
            ContainerBorderThicknessProperty = DependencyProperty.Register("ContainerBorderThickness", typeof(Thickness), typeof(DynamicElement), new PropertyMetadata(new Thickness(0d), new PropertyChangedCallback(ContainerBorderThicknessProperty_Changed)));
            ContainerInnerBorderThicknessProperty = DependencyProperty.Register("ContainerInnerBorderThickness", typeof(Thickness), typeof(DynamicElement), new PropertyMetadata(new Thickness(0d), new PropertyChangedCallback(ContainerBorderThicknessProperty_Changed)));
            // Built once and shared, so tag checks do not construct a new Regex each time.
            m_TagValidator = new Regex(VALID_TAG_PATTERN);
            // The loader queue is created and configured here once, and these settings apply to
            // every element's loading.
            m_LoaderWorkQueue = new WorkQueue("DynamicElement Loader", 15);
            m_LoaderWorkQueue.WorkItemsPerTimerTick = 10;
        }

        /// <summary>
        /// Safe to call repeatedly. It acts only while no application is stored and AppHelper
        /// returns one, so a call made before the application exists does nothing and a later call
        /// can still succeed.
        /// </summary>
        public static void InitializeClass()
        {
            if (m_HostingApplication_StaticRef == null && AppHelper.GetApplication() != null)
            {
                m_HostingApplication_StaticRef = AppHelper.GetApplication();
                m_HostingApplication_StaticRef.ApplicationDataRefreshing += new EventHandler(HostingApplication_ApplicationDataRefreshing);
            }
        }

        /// <summary>
        /// Drops pending load work for all elements, because the queue is static.
        /// </summary>
        public static void ClearLoadingQueue()
        {
            m_LoaderWorkQueue.Clear();
        }

        /// <summary>
        /// Clears the element definition cache whenever the host application refreshes its data,
        /// via the subscription made in InitializeClass.
        /// </summary>
        private static void HostingApplication_ApplicationDataRefreshing(object sender, EventArgs e)
        {
            ClearElementDefinitionCache();
        }

        /// <summary>
        /// Returns the first element, in drawing-surface order, whose container's content is the
        /// control itself or whose ID collections contain it. Returns null when there is no drawing
        /// surface or nothing matches.
        /// </summary>
        public static IPageElement GetHostingElement(DependencyObject control)
        {
            if (EditCanvas.DrawingSurface != null)
            {
                foreach (DynamicElement element in EditCanvas.DrawingSurface.GetAllDynamicElements(false, false))
                {
                    // A direct match on the container's content is checked before the ID
                    // collections, so the top-level control resolves without scanning IDs.
                    if (element.ControlContainer != null && element.ControlContainer.Content == control)
                    {
                        return element;
                    }
                    // Every ID's collection is checked, so a control registered under several IDs
                    // still resolves to the same element.
                    foreach (string id in element.m_IDs.Keys)
                    {
                        if (element.m_IDs[id].Contains(control))
                        {
                            return element;
                        }
                    }
                }
            }
            return null;
        }

        public EditableObjectConfig EditableObjectConfig
        {
            get { return m_EditableObjectConfig; }
            set { m_EditableObjectConfig = value; }
        }

        public bool InitializedFromPrototype
        {
            get { return m_InitializedFromPrototype; }
            set { m_InitializedFromPrototype = value; }
        }

        /// <summary>
        /// Reads through to the editable config and gives null rather than throwing when no config
        /// is attached.
        /// </summary>
        public string TargetPlatforms
        {
            get
            {
                if (this.EditableObjectConfig == null)
                {
                    return null;
                }
                return this.EditableObjectConfig.TargetPlatforms;
            }
        }

        public static string GetID(DependencyObject element)
        {
            return (string)element.GetValue(IDProperty);
        }

        /// <summary>
        /// idlist must not be null, since Split is called on it. The list is split on commas
        /// without trimming: "a,b" files the object under "a" and "b", but "a, b" files it under
        /// "a" and " b". Calling again with the same ID adds the object a second time, because
        /// ObservableCollection allows duplicates.
        /// </summary>
        public static void SetID(DependencyObject element, string idlist)
        {
            string[] ids = idlist.Split(new char[] { ',' });
            foreach (string id in ids)
            {
                // The null check sits inside the loop, so when there is no index every ID is
                // skipped while the raw list is still stored below.
                if (m_StaticIDs == null)
                {
                    continue;
                }
                ObservableCollection<DependencyObject> elements;
                // The first use of an ID creates its collection, and later uses append to it.
                if (!m_StaticIDs.ContainsKey(id))
                {
                    elements = new ObservableCollection<DependencyObject>();
                    m_StaticIDs.Add(id, elements);
                }
                else
                {
                    elements = m_StaticIDs[id];
                }
                elements.Add(element);
            }
            // The raw list is stored unchanged whether or not it was indexed, so GetID returns
            // exactly the string passed in.
            element.SetValue(IDProperty, idlist);
        }
    }
}
