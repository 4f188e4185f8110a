/*
 * A hyperlink button that turns its LinkText into an action when clicked or triggered. Links with
 * a "page" or "layout" scheme are resolved against the hosting application's available pages and
 * opened through a COMMAND_OpenPage request, with PageData added to the URL. Other schemes go to
 * the base button's navigation, but only after the host permits COMMAND_NavigateToUrl. The host
 * injects itself through the IHostAware setters, and SetHostingElement fetches the editable
 * parameters that later carry information text. Navigation by trigger waits for
 * InitializationComplete, and scaling resizes change the font size.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;


using Valrotia.DataHubWebView;

using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls.Helpers;
namespace Valrotia.DataHubWebView.Controls
{
    public class Hyperlink : HyperlinkButton, IControlSizing, IHostAware, IControlInitialization
    {
        /// <summary>
        /// Gate for NavigationTrigger: while false, setting the trigger only stores the value and
        /// never navigates.
        /// </summary>
        private bool m_NavigationTriggerIsEnabled = false;
        public bool NavigationTriggerIsEnabled 
        { 
            get { return m_NavigationTriggerIsEnabled; }
            set { m_NavigationTriggerIsEnabled = value; }
        }

        private bool _NavigationTrigger = false;

        public bool NavigationTrigger
        {
            get { return _NavigationTrigger; }
            set
            {
                // Navigation fires only on a false-to-true change, and only once initialization is
                // complete and the trigger is enabled. Setting true twice in a row clicks once.
                // The value is stored even when the gate is closed, so a true set before
                // initialization must go back to false before a later true can fire.
                if (m_InitializationComplete && NavigationTriggerIsEnabled && value)
                {
                    if (!_NavigationTrigger) this.OnClick();
                }
                _NavigationTrigger = value;
            }
        }

        #region "Constructors and Dependency Properties"

        public Hyperlink()
        {
            Loaded += new RoutedEventHandler(Hyperlink_Loaded);
        }

        /// <summary>
        /// The handler removes itself first, so the child hookup below happens only on the first
        /// Loaded event.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= new RoutedEventHandler(Hyperlink_Loaded);

            //  MOST of the time, hyperlink will call OnClick when the mouse button goes up.
            //  Buy, it some cases, this doesn't happen.  In those cases, we'll attach to
            // the mouse events locally and call OnClick for the mouse up event.

            FrameworkElement e1 = this.FindVisualChild<Hyperlink>(null, "ActiveElement") as FrameworkElement;
            // When the template has no child named "ActiveElement", no extra handlers are attached
            // and clicks rely on the base button alone.
            if (e1 == null) return;

            e1.MouseLeftButtonUp += new MouseButtonEventHandler(Hyperlink_MouseLeftButtonUp);

            // A Button child also gets its Click routed back to this control's OnClick.
            Button b = e1 as Button;
            if (b != null) b.Click += new RoutedEventHandler(child_Click);
        }

        private void child_Click(object sender, RoutedEventArgs e)
        {
            this.OnClick();
        }

        private void Hyperlink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OnClick();
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
        }

        /// <summary>
        /// Dispatches on the scheme in LinkText. Any exception thrown while resolving or requesting
        /// is caught and discarded, so the click ends without a message.
        /// </summary>
        protected override void OnClick()
        {
            //  If there is no LinkText, assume the hyperlink is embedded
            //  and let the event propagate to our parents rather than pull one of the standard hyperlink behaviors.
            if (LinkText == null || string.IsNullOrEmpty(LinkText.Trim())) { base.OnClick(); return; }

            try
            {
                Match m = Regex.Match(LinkText, @"^([a-zA-Z0-9_]+):(?://)?(.*)");

                string protocol = "";
                protocol = (m.Groups.Count > 1) ? m.Groups[1].Value : "";

                string page = null;
                if (m.Groups.Count > 2) page = m.Groups[2].Value;

                // With no scheme in the text, the scheme comes from the parsed uri and the page
                // from its path.
                if (protocol == "")
                {
                    //  No protocol given: take the scheme from the parsed uri and keep only its path.
                    Uri u = Valrotia.DataHubWebView.UriHelper.CreateUri(LinkText);
                    protocol = u.Scheme;
                    page = u.AbsolutePath;
                }

                // A scheme that is still empty after the fallback ends the click with no action.
                switch(protocol)
                {
                    case "":
                        return;
                    // Returns silently when no page text was captured. When the name can't be
                    // resolved, control breaks out to the error dialog below the switch.
                    case "page":
                        if (page == null) return;
                        string targetPageName = Valrotia.DataHubWebView.UriHelper.ResolveTargetUri(page, m_HostingApplication.AvailablePages, true);
                        if (!string.IsNullOrEmpty(targetPageName))
                        {
                            string fullUrl = PageDataHelper.CreatePageUrlFromPageNameAndPageData(targetPageName, PageData);
                            m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_OpenPage", fullUrl));
                            return;
                        }
                        break;
                    // Handled the same way as "page", so a layout link also opens through
                    // COMMAND_OpenPage.
                    case "layout":
                        if (page == null) return;
                        string targetPageName1 = Valrotia.DataHubWebView.UriHelper.ResolveTargetUri(page, m_HostingApplication.AvailablePages, true);
                        if (!string.IsNullOrEmpty(targetPageName1))
                        {
                            string fullUrl = PageDataHelper.CreatePageUrlFromPageNameAndPageData(targetPageName1, PageData);
                            m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_OpenPage", fullUrl));
                            return;
                        }
                        break;
                    default:
                        // Any other scheme, such as http, needs host permission. The full
                        // LinkText, not the parsed page, becomes the NavigateUri that the base
                        // click acts on.
                        if (!m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_NavigateToUrl", LinkText))) return;

                        base.NavigateUri = new Uri(LinkText, UriKind.RelativeOrAbsolute);
                        base.OnClick();
                        return;
                }

                //  The target page could not be resolved.  Report an error.
                m_HostingApplication.RequestMessageDialog(this, string.Format("Unable to navigate to '{0}' -- target not found.", page), Severity.Error);
                return;
            }
            catch { }
        }

        #region "Parameter Processing (Hosting Support)"

        /// <summary>
        /// Runs on every LinkText change. It reports on the LinkText parameter only when the text
        /// is a page link that no longer resolves, and it does nothing until a hosting application
        /// has been set.
        /// </summary>
        private void CheckPageUri()
        {
            if (string.IsNullOrEmpty(LinkText) || m_HostingApplication == null) return;
            if (Valrotia.DataHubWebView.UriHelper.GetProtocolFromUriString(LinkText) != "page") return;

            string targetPageName = Valrotia.DataHubWebView.UriHelper.ResolveTargetUri(LinkText, m_HostingApplication.AvailablePages, true);
            // A resolved target means the link is valid, so nothing is reported.
            if (!string.IsNullOrEmpty(targetPageName)) return;

            if (m_LinkTextParameter != null)
            {
                string reportItem = string.Format("Unable to navigate to '{0}' -- the target page no longer exists or is not accessible by this user.", LinkText);
                m_LinkTextParameter.SetInformationString(reportItem, true, true, true);
            }
        }

        public string LinkText
        {
            get { return (string)GetValue(LinkTextProperty); }
            set { SetValue(LinkTextProperty, value); }
        }

        /// <summary>
        /// The default value is an empty string, so OnClick treats a fresh control as an embedded
        /// link and passes the click to its parents.
        /// </summary>
        public static readonly DependencyProperty LinkTextProperty =
            DependencyProperty.Register("LinkText", typeof(string), typeof(Hyperlink), new PropertyMetadata(string.Empty, new PropertyChangedCallback(LinkText_Changed)));

        private static void LinkText_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Hyperlink)sender).CheckPageUri();
        }

        private IPageElementParameter m_LinkTextParameter;
        private const string PARAMETER_LinkText = "LinkText";

        public string PageData
        {
            get { return (string)GetValue(PageDataProperty); }
            set { SetValue(PageDataProperty, value); }
        }

        /// <summary>
        /// Its change callback does nothing. PageData is read only at click time, when the page URL
        /// is built.
        /// </summary>
        public static readonly DependencyProperty PageDataProperty =
            DependencyProperty.Register("PageData", typeof(string), typeof(Hyperlink), new PropertyMetadata(string.Empty, new PropertyChangedCallback(DependencyProperty_Changed)));

        private IPageElementParameter m_PageDataParameter;
        private const string PARAMETER_PageData = "PageData";
        /// <summary>
        /// Shown to the user as the PageData parameter's information text. Only the page and layout
        /// branches of OnClick use PageData.
        /// </summary>
        private const string INFO_PageData = "Use a comma-separated list of keys-value assignments (e.g., \"a=5,b=hello,c=x>y\"). Page Data only works with the 'Page Uri'";

        private IPageElementParameter m_NavigationTriggerIsEnabledParameter;
        private const string PARAMETER_NavigationTriggerIsEnabled = "NavigationTriggerIsEnabled";
        private const string INFO_NavigationTriggerIsEnabled = "The Navigation Trigger only works with the 'Page Uri'";


        private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion "Parameter Processing"

        #endregion

        #region IControlSizing implementation

        /// <summary>
        /// Both flags are true, so the host calls ControlResized on every resize.
        /// </summary>
        bool IControlSizing.CanResize { get { return true; } }
        bool IControlSizing.NeedsResizeNotification { get { return true; } }

        void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
        {
            // The guard skips the zero-sized old bounds that would divide by zero, and it ignores
            // resizes that are not scaling adjustments.
            if (isScalingAdjustment && oldSize.Width > 0 && oldSize.Height > 0)
            {
                // The font scales by the mean of the width and height ratios. For example, going
                // from 100x50 to 200x50 gives (2 + 1) / 2 = 1.5, so a 12-point font becomes 18.
                double adjustment = ((newSize.Width / oldSize.Width) + (newSize.Height / oldSize.Height)) / 2.0;

                this.FontSize = this.FontSize * adjustment;
            }
        }

        #endregion


        #region IHostAware implementation

        private IApplication m_HostingApplication;
        private IPage m_HostingPage;
        private IPageElement m_HostingElement;

        public void SetHostingApplication(IApplication hostingApplication) { m_HostingApplication = hostingApplication; }
        public void SetHostingPage(IPage hostingPage) { m_HostingPage = hostingPage; }

        /// <summary>
        /// Fetches the three named parameters from the host element. PageData and
        /// NavigationTriggerIsEnabled get their information strings here, while LinkText's
        /// parameter is kept for the messages from CheckPageUri.
        /// </summary>
        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;

            if (m_HostingElement != null)
            {
                m_LinkTextParameter = hostingElement.GetParameter(this, PARAMETER_LinkText);

                m_PageDataParameter = hostingElement.GetParameter(this, PARAMETER_PageData);
                if (m_PageDataParameter != null) m_PageDataParameter.SetInformationString(INFO_PageData, false, true, true);

                m_NavigationTriggerIsEnabledParameter = hostingElement.GetParameter(this, PARAMETER_NavigationTriggerIsEnabled);
                if (m_NavigationTriggerIsEnabledParameter != null) m_NavigationTriggerIsEnabledParameter.SetInformationString(INFO_NavigationTriggerIsEnabled, false, true, true);

            }
        }

        #endregion

        #region IControlInitialization implementation

        private string m_InitializationString;
        public string InitializationString { get { return m_InitializationString; } set { m_InitializationString = value; } }
        public bool CanInitializeMoreThanOnce { get { return true; } }

        /// <summary>
        /// Stays false until the host calls InitializationComplete, which keeps NavigationTrigger
        /// from navigating while properties are first being applied.
        /// </summary>
        private bool m_InitializationComplete;
        public void InitializationComplete(bool initializedFromPrototype)
        {
            m_InitializationComplete = true;
        }

        #endregion
    }
}
