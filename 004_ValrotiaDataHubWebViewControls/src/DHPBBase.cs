/*
 * Provides the shared plumbing for program-block controls: two numeric inputs, a link to the
 * hosting application, and a template image that shows the block's icon. Input changes, the Loaded
 * event and template application all lead to the abstract UpdateOutputValues, so a derived block
 * only has to compute its outputs from its current properties. The host arrives through
 * IHostAware, and from then on the control follows the host's editor mode to set its opacity.
 * Dispose removes the event subscription on the host and releases the icon bitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Base class for DataHub Program Block Controls
    /// </summary>
    [TemplatePart(Name = "PART_ControlImage", Type = typeof(Image))]
    public abstract class DHPBBase : Control, IHostAware, IControlSizing, IDisposable
    {
        protected DHPBBase()
        {
            // Recomputes outputs once the control is loaded, so output bindings see values even if
            // no input changes after creation.
            Loaded += DHPBBase_Loaded;
        }


        /// <summary>
        /// The text before the first comma of the assembly's full name, which is its simple name;
        /// it is used to build icon resource paths.
        /// </summary>
        private static readonly string AssemblyShortName = typeof(DHPBBase).Assembly.FullName.Split(',')[0];
        /// <summary>
        /// Both inputs default to 0.0 and share one change callback, so a change to either one
        /// recomputes every output of the derived block.
        /// </summary>
        public static readonly DependencyProperty Input1Property = DependencyProperty.Register("Input1", typeof(double), typeof(DHPBBase), new PropertyMetadata(0.0, Input_Changed));
        public static readonly DependencyProperty Input2Property = DependencyProperty.Register("Input2", typeof(double), typeof(DHPBBase), new PropertyMetadata(0.0, Input_Changed));

        protected IApplication m_Host;
        protected IApplicationData m_HostData;
        protected IApplicationMappingServices m_MappingServices;
        protected IApplicationOptions m_HostingApplicationOptions;
        protected IApplicationDiagnostics m_HostDiagnostics;
        protected IPage m_HostingPage;
        protected IPageElement m_HostingElement;
        private bool m_CanResize;


        private void DHPBBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateOutputValues();
        }

        public double Input1
        {
            get { return (double)this.GetValue(Input1Property); }
            set { this.SetValue(Input1Property, value); }
        }

        public double Input2
        {
            get { return (double)this.GetValue(Input2Property); }
            set { this.SetValue(Input2Property, value); }
        }

        private static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBBase).UpdateOutputValues();
        }


        void IHostAware.SetHostingApplication(IApplication hostingApplication)
        {
            // Detaches from the previous host first, so replacing the host neither leaves a
            // handler on the old one nor subscribes twice to the same one.
            if (this.m_Host != null)
            {
                this.m_Host.EditorModeChanged -= this.HostingApplication_EditorModeChanged;
            }

            this.m_Host = hostingApplication;
            if (this.m_Host != null)
            {
                this.m_Host.EditorModeChanged += this.HostingApplication_EditorModeChanged;
            }
            // Each optional service comes from casting the host. A host that lacks an interface
            // leaves that field null, and a null host clears all of them.
            this.m_HostData = hostingApplication as IApplicationData;
            this.m_MappingServices = hostingApplication as IApplicationMappingServices;
            this.m_HostingApplicationOptions = hostingApplication as IApplicationOptions;
            this.m_HostDiagnostics = hostingApplication as IApplicationDiagnostics;

            this.UpdateVisualState();
        }

        void IHostAware.SetHostingPage(IPage hostingPage)
        {
            this.m_HostingPage = hostingPage;
        }

        void IHostAware.SetHostingElement(IPageElement hostingElement)
        {
            this.m_HostingElement = hostingElement;
        }


        private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
        {
            this.UpdateVisualState();
        }

        bool IControlSizing.CanResize
        {
            get { return this.m_CanResize; }
        }

        bool IControlSizing.NeedsResizeNotification
        {
            get { return false; }
        }

        void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
        {

        }

        protected Image PART_ControlImage;

        public override void OnApplyTemplate()
        {
            // Stays null if the template has no part of that name or the part is not an Image.
            // Derived classes read this field after calling this base method.
            this.PART_ControlImage = this.GetTemplateChild("PART_ControlImage") as Image;
            this.UpdateOutputValues();
        }


        /// <summary>
        /// For "PBBooleanConverter" this gives "/{short assembly
        /// name};component/Icons/ProgramBlocks/PBBooleanConverter.png", a relative URI into the
        /// assembly's resources.
        /// </summary>
        protected static Uri GetIconUri(string iconName)
        {
            return new Uri(string.Format("/{0};component/Icons/ProgramBlocks/{1}.png", AssemblyShortName, iconName), UriKind.Relative);
        }

        /// <summary>
        /// Blocks are shown while authoring and hidden at run time by opacity rather than
        /// Visibility, so they keep their layout size. With no host the opacity is left unchanged.
        /// </summary>
        private void UpdateVisualState()
        {
            if (m_Host != null)
            {
                Opacity = m_Host.EditorMode == EditorModes.Design ? 1 : 0;
            }
        }

        protected abstract void UpdateOutputValues();

        /// <summary>
        /// Unsubscribes from the host's editor-mode event so the host's event no longer references
        /// this control, then hands the icon's bitmap to ImageHelper for release.
        /// </summary>
        public void Dispose()
        {
            if (this.m_Host != null)
            {
                this.m_Host.EditorModeChanged -= this.HostingApplication_EditorModeChanged;
            }

            if (this.PART_ControlImage != null)
            {
                ImageHelper.ReleaseBitmapImage(this.PART_ControlImage, this.PART_ControlImage.Source);
            }
        }

        }
}
