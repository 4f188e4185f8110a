/*
 * A templated WPF control that shows the children of a hosting page element on a canvas from its
 * template, called GroupContainer. It passes scaling and alignment on to that canvas and reports
 * back the child count, child names, reference size and current transform through dependency
 * properties. The host is expected to call SetHostingApplication and SetHostingElement, apply the
 * template, and then finish with InitializationComplete. Any change to the hosting element's child
 * collection rebuilds the canvas, and the canvas's ScalingAndAlignmentTransformChanged event is
 * copied into ScalingAndAlignmentTransformString and ReferenceSize. UpdateStates is the shared
 * refresh point: it shows or hides the design-time border, and it applies clipping only once
 * initialization has completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHGroup : Control, IControlContainer, IHostAware, IControlInitialization, IDisposable
    {
        public DHGroup()
        {
            // Setting the style key to this type makes WPF look up the default style, and so the
            // template, registered for DHGroup.
            DefaultStyleKey = typeof(DHGroup);
            // Loaded runs UpdateStates again once the control is in the tree, so the border
            // visibility and clip match the state at that time.
            Loaded += DHGroup_Loaded;
        }

        /// <summary>
        /// Both Scaling and ContentAlignment have callbacks that pass the new value on to
        /// GroupContainer when it exists; before that, OnApplyTemplate passes them on.
        /// </summary>
        public static readonly DependencyProperty ScalingProperty = DependencyProperty.Register("Scaling", typeof(Scaling), typeof(DHGroup),
            new PropertyMetadata(Scaling.StretchWithAspectRatio, Scaling_Changed));
        public static readonly DependencyProperty ContentAlignmentProperty = DependencyProperty.Register("ContentAlignment", typeof(ContentAlignment), typeof(DHGroup),
            new PropertyMetadata(ContentAlignment.TopCenter, ContentAlignment_Changed));
        /// <summary>
        /// ClipToRegion, ShowDesignTimeBorder and the four Can* flags share one callback that only
        /// calls UpdateStates.
        /// </summary>
        public static readonly DependencyProperty ClipToRegionProperty = DependencyProperty.Register("ClipToRegion", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(false, DependencyProperty_Changed));
        /// <summary>
        /// ReferenceSize and ScalingAndAlignmentTransformString have no callback; they are written
        /// from the container's transform-changed event and mirror its state.
        /// </summary>
        public static readonly DependencyProperty ReferenceSizeProperty = DependencyProperty.Register("ReferenceSize", typeof(Size), typeof(DHGroup),
            new PropertyMetadata(Size.Empty));
        public static readonly DependencyProperty ScalingAndAlignmentTransformStringProperty = DependencyProperty.Register("ScalingAndAlignmentTransformString", typeof(string), typeof(DHGroup),
            new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ShowDesignTimeBorderProperty = DependencyProperty.Register("ShowDesignTimeBorder", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(true, DependencyProperty_Changed));
        public static readonly DependencyProperty CanSelectChildProperty = DependencyProperty.Register("CanSelectChild", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(true, DependencyProperty_Changed));
        public static readonly DependencyProperty CanUngroupProperty = DependencyProperty.Register("CanUngroup", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(true, DependencyProperty_Changed));
        public static readonly DependencyProperty CanAddChildProperty = DependencyProperty.Register("CanAddChild", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(false, DependencyProperty_Changed));
        public static readonly DependencyProperty CanRemoveChildProperty = DependencyProperty.Register("CanRemoveChild", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(false, DependencyProperty_Changed));
        public static readonly DependencyProperty PageElementChildrenProperty = DependencyProperty.Register("PageElementChildren", typeof(ObservableCollection<IPageElement>), typeof(DHGroup),
            new PropertyMetadata(null, PageElementChildren_Changed));
        /// <summary>
        /// ChildCount and ChildNames are only read through IControlContainer;
        /// ProcessPageElementChildren writes them with SetValue.
        /// </summary>
        public static readonly DependencyProperty ChildCountProperty = DependencyProperty.Register("ChildCount", typeof(int), typeof(DHGroup),
            new PropertyMetadata(0, null));
        public static readonly DependencyProperty ChildNamesProperty = DependencyProperty.Register("ChildNames", typeof(IEnumerable<string>), typeof(DHGroup),
            new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedChildNameProperty = DependencyProperty.Register("SelectedChildName", typeof(string), typeof(DHGroup),
            new PropertyMetadata(null));
        public static readonly DependencyProperty SelectSelectedChildProperty = DependencyProperty.Register("SelectSelectedChild", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(false));
        public static readonly DependencyProperty RemoveSelectedChildProperty = DependencyProperty.Register("RemoveSelectedChild", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(false));
        public static readonly DependencyProperty CanPreserveScalingAndAlignmentOnUngroupProperty = DependencyProperty.Register("CanPreserveScalingAndAlignmentOnUngroup", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(true));
        public static readonly DependencyProperty ShowGrabHandlesOnSelectedChildrenProperty = DependencyProperty.Register("ShowGrabHandlesOnSelectedChildren", typeof(bool), typeof(DHGroup),
            new PropertyMetadata(true));

        /// <summary>
        /// ControlRoot is only used inside UpdateStates as proof that OnApplyTemplate has run.
        /// </summary>
        private FrameworkElement ControlRoot;
        private GroupContainerCanvas GroupContainer;
        private Border GroupContainerClippingBorder;
        private Shape GroupContainerShape;

        private IApplication m_HostingApplication;
        private IApplicationOptions m_HostingApplicationOptions;
        private IApplicationDiagnostics m_HostingApplicationDiagnostics;
        private IPage m_HostingPage;
        private IPageElement m_HostingElement;
        /// <summary>
        /// Stored and returned through IControlInitialization and not read anywhere else here.
        /// </summary>
        private string m_InitializationString;
        /// <summary>
        /// Stays false until IControlInitialization.InitializationComplete runs; until then
        /// UpdateStates only handles border visibility.
        /// </summary>
        private bool m_InitializationComplete;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DHGroup_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateStates();
        }

        #region Scaling

        public Scaling Scaling
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Scaling)GetValue(ScalingProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ScalingProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Scaling_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHGroup gp = sender as DHGroup;
            if (gp != null)
            {
                // Before OnApplyTemplate GroupContainer is null. The value is passed on when the
                // template is applied.
                if (gp.GroupContainer != null)
                {
                    gp.GroupContainer.Scaling = gp.Scaling;
                }
                gp.UpdateStates();
            }
        }

        #endregion

        #region ContentAlignment

        public ContentAlignment ContentAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ContentAlignment)GetValue(ContentAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ContentAlignmentProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ContentAlignment_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHGroup gp = sender as DHGroup;
            if (gp != null)
            {
                if (gp.GroupContainer != null)
                {
                    gp.GroupContainer.ContentAlignment = gp.ContentAlignment;
                }
                gp.UpdateStates();
            }
        }

        #endregion

        #region ClipToRegion

        public bool ClipToRegion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ClipToRegionProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ClipToRegionProperty, value); }
        }

        #endregion

        #region ReferenceSize

        public Size ReferenceSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Size)GetValue(ReferenceSizeProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ReferenceSizeProperty, value);
            }
        }

        #endregion

        #region ScalingAndAlignmentTransformString

        public string ScalingAndAlignmentTransformString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(ScalingAndAlignmentTransformStringProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ScalingAndAlignmentTransformStringProperty, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ToCompositeTransformString(TransformGroup transform)
        {
            if (transform == null)
            {
                transform = CompositeTransformExtensions.CreateCompositeTransform();
            }

            // Gives the scales and translations separated by semicolons; for example, scale 2 by 2
            // with a translation of 10, 0 gives "2;2;10;0". string.Format uses the current
            // culture, so the decimal separator follows that culture.
            return string.Format("{0};{1};{2};{3}", transform.GetScaleX(), transform.GetScaleY(), transform.GetTranslateX(), transform.GetTranslateY());
        }

        /// <summary>
        /// Reverses ToCompositeTransformString using the same current-culture double.Parse. Empty
        /// entries are dropped before counting, so ";2;2;10;0;" still counts as four parts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TransformGroup ParseCompositeTransform(string transformString)
        {
            TransformGroup ct = CompositeTransformExtensions.CreateCompositeTransform();

            try
            {
                string[] parts = transformString.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                // Any count other than four leaves the default composite transform as it is.
                if (parts.Length == 4)
                {
                    ct.SetScaleX(double.Parse(parts[0]));
                    ct.SetScaleY(double.Parse(parts[1]));
                    ct.SetTranslateX(double.Parse(parts[2]));
                    ct.SetTranslateY(double.Parse(parts[3]));
                }
            }
            catch
            {

            }

            return ct;
        }
        #endregion

        #region ShowDesignTimeBorder

        public bool ShowDesignTimeBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ShowDesignTimeBorderProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ShowDesignTimeBorderProperty, value); }
        }
        #endregion

        #region Property_Changed handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHGroup gp = sender as DHGroup;
            if (gp != null)
            {
                gp.UpdateStates();
            }
        }
        #endregion

        #region IControlContainer Members

        #region CanSelectChild

        bool IControlContainer.CanSelectChild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CanSelectChildProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CanSelectChildProperty, value); }
        }

        #endregion

        #region CanUngroup

        bool IControlContainer.CanUngroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CanUngroupProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CanUngroupProperty, value); }
        }

        #endregion

        #region CanAddChild

        bool IControlContainer.CanAddChild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CanAddChildProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CanAddChildProperty, value); }
        }

        #endregion

        #region CanRemoveChild

        bool IControlContainer.CanRemoveChild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CanRemoveChildProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CanRemoveChildProperty, value); }
        }

        #endregion

        #region PageElementChildren

        ObservableCollection<IPageElement> IControlContainer.PageElementChildren
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ObservableCollection<IPageElement>)GetValue(PageElementChildrenProperty); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PageElementChildren_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // ProcessPageElementChildren reads the hosting element's children, not the new value
            // of this property, and needs GroupContainer to be set.
            DHGroup hg = sender as DHGroup;
            hg.ProcessPageElementChildren();
        }
        #endregion

        #region ChildCount

        int IControlContainer.ChildCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(ChildCountProperty); }
        }

        #endregion

        #region ChildNames

        IEnumerable<string> IControlContainer.ChildNames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (IEnumerable<string>)GetValue(ChildNamesProperty); }
        }

        #endregion

        #region SelectedChildName

        string IControlContainer.SelectedChildName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(SelectedChildNameProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SelectedChildNameProperty, value); }
        }
        #endregion

        #region SelectSelectedChild

        bool IControlContainer.SelectSelectedChild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SelectSelectedChildProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SelectSelectedChildProperty, value); }
        }

        #endregion

        #region RemoveSelectedChild

        bool IControlContainer.RemoveSelectedChild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(RemoveSelectedChildProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(RemoveSelectedChildProperty, value); }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        Transform IControlContainer.GetTransform(bool relativeToHostingPage)
        {
            // Before the template is applied there is no canvas, so a new default composite
            // transform is returned.
            if (GroupContainer == null) return CompositeTransformExtensions.CreateCompositeTransform();
            if (GroupContainer.RenderTransform is TransformGroup)
            {
                TransformGroup groupContainerTransform = GroupContainer.RenderTransform as TransformGroup;
                if (relativeToHostingPage)
                {
                    if (m_HostingElement != null)
                    {
                        if (m_HostingElement.PageElementParent != null)
                        {
                            // Walks up one level to the parent page element's container. Because
                            // that container is also asked with relativeToHostingPage true, the
                            // chain resolves recursively up to the page.
                            IControlContainer icc = m_HostingElement.PageElementParent.GetInterface(typeof(IControlContainer)) as IControlContainer;

                            if (icc != null)
                            {
                                if (icc.GetTransform(true) is TransformGroup)
                                {
                                    TransformGroup hostingCanvasTransform = icc.GetTransform(true) as TransformGroup;

                                    // Scales are multiplied, and this group's translation is
                                    // scaled by the parent's scale. The parent's own translation
                                    // is not added. Example: parent scale 2 and group scale 0.5
                                    // with translate 10 give scale 1 and translate 20.
                                    TransformGroup combined = CompositeTransformExtensions.CreateCompositeTransform();
                                    combined.SetScaleX(hostingCanvasTransform.GetScaleX() * groupContainerTransform.GetScaleX());
                                    combined.SetScaleY(hostingCanvasTransform.GetScaleY() * groupContainerTransform.GetScaleY());
                                    combined.SetTranslateX(hostingCanvasTransform.GetScaleX() * groupContainerTransform.GetTranslateX());
                                    combined.SetTranslateY(hostingCanvasTransform.GetScaleY() * groupContainerTransform.GetTranslateY());
                                    return combined;
                                }
                            }
                        }
                    }
                }

                // When relativeToHostingPage is false, or no composite TransformGroup parent is found,
                // the group's own transform is returned as is. This is the same object the
                // container uses, not a copy.
                return GroupContainer.RenderTransform;
            }


            // Reached when the canvas's RenderTransform is not a TransformGroup.
            return CompositeTransformExtensions.CreateCompositeTransform();
        }

        #region CanPreserveScalingAndAlignmentOnUngroup

        bool IControlContainer.CanPreserveScalingAndAlignmentOnUngroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CanPreserveScalingAndAlignmentOnUngroupProperty); }
        }

        #endregion

        #region ShowGrabHandlesOnSelectedChildren

        bool IControlContainer.ShowGrabHandlesOnSelectedChildren
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ShowGrabHandlesOnSelectedChildrenProperty); }
        }

        #endregion

        /// <summary>
        /// The host calls this when children may be loaded; it runs the same full rebuild as a
        /// collection change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IControlContainer.ReadyToLoadChildren()
        {
            ProcessPageElementChildren();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // A missing ControlRoot or GroupContainer in the template leaves the field null;
            // GroupContainer is dereferenced two lines below, so the template must supply it.
            ControlRoot = GetTemplateChild("ControlRoot") as FrameworkElement;

            GroupContainer = GetTemplateChild("GroupContainer") as GroupContainerCanvas;
            GroupContainerClippingBorder = GetTemplateChild("GroupContainerClippingBorder") as Border;
            GroupContainerShape = GetTemplateChild("GroupContainerShape") as Shape;

            // Handlers are attached here rather than in the constructor because GroupContainer
            // only exists once the template is applied.
            SizeChanged += new SizeChangedEventHandler(DHGroup_SizeChanged);
            // Keeps ScalingAndAlignmentTransformString and ReferenceSize in step with whatever
            // transform the canvas computes.
            GroupContainer.ScalingAndAlignmentTransformChanged += new EventHandler(GroupContainer_ScalingAndAlignmentTransformChanged);
            // Values set before the template was applied are passed on now; unset ones keep
            // the container's own defaults.
            if (ReadLocalValue(ScalingProperty) != DependencyProperty.UnsetValue)
            {
                GroupContainer.Scaling = Scaling;
            }
            if (ReadLocalValue(ContentAlignmentProperty) != DependencyProperty.UnsetValue)
            {
                GroupContainer.ContentAlignment = ContentAlignment;
            }
            UpdateStates();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DHGroup_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip rectangle is built from ActualWidth and ActualHeight, so it has to be
            // rebuilt whenever the size changes.
            this.UpdateStates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GroupContainer_ScalingAndAlignmentTransformChanged(object sender, EventArgs e)
        {
            // A RenderTransform that is not a TransformGroup is serialized as the default
            // composite transform.
            ScalingAndAlignmentTransformString = ToCompositeTransformString(GroupContainer.RenderTransform as TransformGroup);
            ReferenceSize = GroupContainer.ReferenceSize;
        }

        /// <summary>
        /// Sets the canvas's reference size from the bounding box of its PageElement children. The
        /// false branch throws, so callers pass true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetReferenceSize(bool useSizeOfContainedControls)
        {
            if (useSizeOfContainedControls)
            {
                if (GroupContainer.Children.Count > 0)
                {
                    // Widths and heights are bounding-box extents from the minimum left and top,
                    // not coordinates. For children at left 10 with width 50 and at left 40 with
                    // width 30: minX is 10, the right edges are 60 and 70, and the width is 70 −
                    // 10 = 60.
                    double minX = GroupContainer.Children.OfType<PageElement>().Min(element => Canvas.GetLeft(element));
                    double maxX = GroupContainer.Children.OfType<PageElement>().Max((element) => Canvas.GetLeft(element) + element.Width) - minX;

                    double minY = GroupContainer.Children.OfType<PageElement>().Min(element => Canvas.GetTop(element));
                    double maxY = GroupContainer.Children.OfType<PageElement>().Max((element) => Canvas.GetTop(element) + element.Height) - minY;

                    GroupContainer.ReferenceSize = new Size(maxX, maxY);
                }
                else
                {
                    // With no children, the reference size is only reset to Size.Empty when the
                    // current one is 0 by 0; any other size is kept.
                    Size currReferenceSize = GroupContainer.ReferenceSize;

                    if (currReferenceSize.Width == 0)
                    {
                        currReferenceSize = GroupContainer.ReferenceSize;

                        if (currReferenceSize.Height == 0)
                        {
                            GroupContainer.ReferenceSize = Size.Empty;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Not yet implemented.");
            }
        }

        /// <summary>
        /// Called from property callbacks, Loaded, SizeChanged, editor-mode changes, template
        /// application and initialization, so it must tolerate running before the template or the
        /// host is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStates()
        {
            if (GroupContainerShape != null)
            {
                // In Run mode the border is always hidden. In any other mode, or with no hosting
                // application yet, ShowDesignTimeBorder decides.
                if (m_HostingApplication != null && m_HostingApplication.EditorMode == EditorModes.Run)
                {
                    GroupContainerShape.Visibility = Visibility.Collapsed;
                }
                else
                {
                    GroupContainerShape.Visibility = ShowDesignTimeBorder ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            if (!m_InitializationComplete)
            {
                return;
            }

            // After initialization the template is a precondition, and this throws if it has not
            // been applied.
            if (ControlRoot == null)
            {
                throw new Exception("OnApplyTemplate has not been called.");
            }

            if (ClipToRegion)
            {
                // The clip covers the control's own area in local coordinates, so content scaled
                // or placed outside 0..ActualWidth by 0..ActualHeight is cut off.
                RectangleGeometry rg = new RectangleGeometry();
                rg.Rect = new Rect(0, 0, ActualWidth, ActualHeight);
                GroupContainerClippingBorder.Clip = rg;
                return;
            }

            GroupContainerClippingBorder.Clip = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any kind of change (add, remove, move, reset) triggers a full rebuild instead of an
            // incremental update.
            ProcessPageElementChildren();
        }

        /// <summary>
        /// Rebuilds the canvas from m_HostingElement.PageElementChildren and then refreshes
        /// ChildCount, ChildNames and the reference size. It needs GroupContainer to be set; with
        /// no hosting element or no child collection, the canvas is left empty with a count of 0
        /// and an empty names list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessPageElementChildren()
        {
            GroupContainer.Children.Clear();

            if (m_HostingElement != null)
            {
                if (m_HostingElement.PageElementChildren != null)
                {
                    // The foreach casts each child to PageElement, so every child in the
                    // collection must be a PageElement or the loop throws.
                    foreach (PageElement element in m_HostingElement.PageElementChildren)
                    {
                        GroupContainer.Children.Add(element);
                        // Writes each child's current Left and Top back as local values on the
                        // canvas.
                        Canvas.SetLeft(element, Canvas.GetLeft(element));
                        Canvas.SetTop(element, Canvas.GetTop(element));
                        // Setting the parent lets a child container reach this group through
                        // PageElementParent, as GetTransform does.
                        element.PageElementParent = m_HostingElement;
                    }

                    SetValue(ChildCountProperty, m_HostingElement.PageElementChildren.Count());
                    // Select is deferred, so ChildNames reflects the live collection each time it
                    // is enumerated, not a snapshot.
                    SetValue(ChildNamesProperty, m_HostingElement.PageElementChildren.Select(elm => elm.PageElementName));
                    // Runs after the children are added, because the bounding box is computed from
                    // the canvas's children.
                    SetReferenceSize(true);
                    return;
                }
            }

            SetValue(ChildCountProperty, 0);
            SetValue(ChildNamesProperty, new List<string>());
        }

        #region IHostAware Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHostingApplication(IApplication hostingApplication)
        {
            // The handler is detached from the previous application before the new one is
            // attached. A new delegate for the same method and target compares equal, so the -=
            // removes the earlier subscription.
            if (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
            }
            m_HostingApplication = hostingApplication;

            if (hostingApplication != null)
            {
                hostingApplication.EditorModeChanged += new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
            }

            // Both are null when the application does not implement the interface. The prototype
            // path of InitializationComplete dereferences m_HostingApplicationOptions.
            m_HostingApplicationOptions = hostingApplication as IApplicationOptions;
            m_HostingApplicationDiagnostics = hostingApplication as IApplicationDiagnostics;
            // The editor mode of the new application may change whether the border is shown.
            UpdateStates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHostingPage(IPage hostingPage)
        {
            // Only stored; nothing else here reads it.
            m_HostingPage = hostingPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHostingElement(IPageElement hostingElement)
        {
            // Moves the CollectionChanged subscription from the old element to the new one. Any
            // element passed in must have a non-null PageElementChildren, because it is
            // dereferenced here and again when it is replaced. Setting the element does not
            // rebuild the canvas by itself.
            if ((m_HostingElement != null))
            {
                m_HostingElement.PageElementChildren.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Children_CollectionChanged);
            }
            m_HostingElement = hostingElement;

            if ((m_HostingElement != null))
            {
                m_HostingElement.PageElementChildren.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Children_CollectionChanged);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
        {
            // Switching into or out of Run mode toggles the design-time border.
            UpdateStates();
        }

        #endregion

        #region IControlInitialization Members

        string IControlInitialization.InitializationString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_InitializationString; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_InitializationString = value; }
        }

        bool IControlInitialization.CanInitializeMoreThanOnce
        {
            // Always true, so the host may run initialization again; each run resets the flag path
            // below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
        {
            // For a control created from a prototype, built-in defaults are set first and then
            // overridden by any values in the host's "ControlsContainers" option category. Values
            // are read through ToString, and a value that fails to parse keeps the default.
            if (initializedFromPrototype)
            {
                // These setters fire their callbacks, but UpdateStates returns early until the
                // flag below is set, so only the border visibility is updated here.
                this.Scaling = Scaling.StretchWithAspectRatio;
                (this as IControlContainer).CanUngroup = true;
                (this as IControlContainer).CanSelectChild = true;
                this.ShowDesignTimeBorder = true;

                if (m_HostingApplicationOptions.IsOptionCategoryRegistered("ControlsContainers"))
                {
                    if (m_HostingApplicationOptions.CanAccessOptionCategory("ControlsContainers"))
                    {
                        object v;
                        v = m_HostingApplicationOptions.GetOptionValue("ControlsContainers", "Scaling");
                        if (v != null)
                        {
                            Scaling scaling;

                            if (Enum.TryParse<Scaling>(v.ToString(), out scaling))
                            {
                                this.Scaling = scaling;
                            }
                        }

                        v = m_HostingApplicationOptions.GetOptionValue("ControlsContainers", "CanUngroup");
                        if (v != null)
                        {
                            bool canUngroup;

                            if (bool.TryParse(v.ToString(), out canUngroup))
                            {
                                (this as IControlContainer).CanUngroup = canUngroup;
                            }
                        }

                        v = m_HostingApplicationOptions.GetOptionValue("ControlsContainers", "CanSelectChild");
                        if (v != null)
                        {
                            bool canSelectChild;

                            if (bool.TryParse(v.ToString(), out canSelectChild))
                            {
                                (this as IControlContainer).CanSelectChild = canSelectChild;
                            }
                        }

                        v = m_HostingApplicationOptions.GetOptionValue("ControlsContainers", "ShowDesignTimeBorder");
                        if (v != null)
                        {
                            bool showDesignTimeBorder;

                            if (bool.TryParse(v.ToString(), out showDesignTimeBorder))
                            {
                                this.ShowDesignTimeBorder = showDesignTimeBorder;
                            }
                        }
                    }
                }
            }

            // From here on, UpdateStates also checks the template and applies or removes the clip.
            m_InitializationComplete = true;
            UpdateStates();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the application's EditorModeChanged subscription is released; the hosting element's
        /// CollectionChanged handler and the template event handlers stay attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
            }
        }

        #endregion
    }
}
