/*
 * Shows live system and page details: local time, user name, user location and the hosting page's
 * name, file, description and owner. OnApplyTemplate starts a one-second DispatcherTimer whose
 * ticks call UpdateOutputValues to refresh these dependency properties. When the host hands over a
 * page through IHostAware.SetHostingPage, the control subscribes to the page's element-name and
 * binding-expression change events. Each of those events rebuilds the DataPoints list and the
 * DataBindingReport text. Dispose unhooks those events and stops the timer before calling the base
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;
using System.Windows.Threading;
using System.Text;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBSystemInfo : DHPBBase, IHostAware, IDisposable
    {
        /// <summary>
        /// Created once in OnApplyTemplate and reused if the template is applied again; Dispose
        /// stops it and sets it to null, so a later OnApplyTemplate would build a new one.
        /// </summary>
        private DispatcherTimer m_Timer;

        #region Dependency Properties

        /// <summary>
        /// Registered with null metadata, so until the first tick LocalTime reads as
        /// default(DateTime) and the string properties below read as null.
        /// </summary>
        public static readonly DependencyProperty LocalTimeProperty = DependencyProperty.Register("LocalTime", typeof(DateTime), typeof(DHPBSystemInfo), null);
        public DateTime LocalTime
        {
            get { return (DateTime)GetValue(LocalTimeProperty); }
            set { SetValue(LocalTimeProperty, value); }
        }

        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(string), typeof(DHPBSystemInfo), null);
        public string Username
        {
            get { return (string)GetValue(UsernameProperty); }
            set { SetValue(UsernameProperty, value); }
        }

        public static readonly DependencyProperty UserLocationProperty = DependencyProperty.Register("UserLocation", typeof(string), typeof(DHPBSystemInfo), null);
        public string UserLocation
        {
            get { return (string)GetValue(UserLocationProperty); }
            set { SetValue(UserLocationProperty, value); }
        }

        public static readonly DependencyProperty PageNameProperty = DependencyProperty.Register("PageName", typeof(string), typeof(DHPBSystemInfo), null);
        public string PageName
        {
            get { return (string)GetValue(PageNameProperty); }
            set { SetValue(PageNameProperty, value); }
        }

        public static readonly DependencyProperty PageFileNameProperty = DependencyProperty.Register("PageFileName", typeof(string), typeof(DHPBSystemInfo), null);
        public string PageFileName
        {
            get { return (string)GetValue(PageFileNameProperty); }
            set { SetValue(PageFileNameProperty, value); }
        }

        public static readonly DependencyProperty PageDescriptionProperty = DependencyProperty.Register("PageDescription", typeof(string), typeof(DHPBSystemInfo), null);
        public string PageDescription
        {
            get { return (string)GetValue(PageDescriptionProperty); }
            set { SetValue(PageDescriptionProperty, value); }
        }

        public static readonly DependencyProperty PageOwnerProperty = DependencyProperty.Register("PageOwner", typeof(string), typeof(DHPBSystemInfo), null);
        public string PageOwner
        {
            get { return (string)GetValue(PageOwnerProperty); }
            set { SetValue(PageOwnerProperty, value); }
        }

        /// <summary>
        /// Holds the distinct point-binding expressions found on the page, sorted and one per line;
        /// only SetDataBindingInformation writes it.
        /// </summary>
        public static readonly DependencyProperty DataPointsProperty = DependencyProperty.Register("DataPoints", typeof(string), typeof(DHPBSystemInfo), null);
        public string DataPoints
        {
            get { return (string)GetValue(DataPointsProperty); }
            set { SetValue(DataPointsProperty, value); }
        }

        /// <summary>
        /// Holds the point bindings grouped under each element's name, with a blank line between
        /// groups; only SetDataBindingInformation writes it.
        /// </summary>
        public static readonly DependencyProperty DataBindingReportProperty = DependencyProperty.Register("DataBindingReport", typeof(string), typeof(DHPBSystemInfo), null);
        public string DataBindingReport
        {
            get { return (string)GetValue(DataBindingReportProperty); }
            set { SetValue(DataBindingReportProperty, value); }
        }

        #endregion

        #region Construction

        public DHPBSystemInfo() : base() { }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Sets the control's icon each time the template is applied.
            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, GetIconUri("PBSystemInfo"));

            // The null check keeps Timer_Tick from being attached twice when the template is
            // reapplied, since that would run UpdateOutputValues twice per tick.
            if (m_Timer == null)
            {
                m_Timer = new DispatcherTimer();
                m_Timer.Interval = new TimeSpan(0, 0, 1);
                m_Timer.Tick += new EventHandler(Timer_Tick);
            }

            // Calling Start on a timer that is already running just keeps it ticking, so
            // reapplying the template is harmless.
            m_Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateOutputValues();
        }

        /// <summary>
        /// This method is the "backend" of the <see cref="DHPBSystemInfo"/> object.  It
        /// provides outputs for the object's UI.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            // DispatcherTimer ticks on the dispatcher thread, so these dependency property writes
            // need no marshalling.
            LocalTime = DateTime.Now;

            // If the host is not set yet, Username and UserLocation keep their previous values
            // instead of being cleared; the page fields below behave the same way.
            if (m_Host != null)
            {
                Username = m_Host.UserName;
                // A null location becomes an empty string rather than null.
                UserLocation = (m_MappingServices.UserLocation != null) ? m_MappingServices.UserLocation.ToString() : string.Empty;
            }

            if (m_HostingPage != null)
            {
                PageName = m_HostingPage.PageName;
                PageFileName = m_HostingPage.PageFileName;
                PageDescription = m_HostingPage.PageDescription;
                PageOwner = m_HostingPage.PageOwner;
            }
        }

        /// <summary>
        /// This method produces diaganostic information that can be used to aide in debugging
        /// the settings of binding properties.
        /// </summary>
        private void SetDataBindingInformation()
        {
            if (m_HostingPage != null)
            {
                // This code produces a diaganostic report to be used in debugging data binding.
                if (m_HostingElement.GetParameter(this, "DataPoints") != null || m_HostingElement.GetParameter(this, "DataBindingReport") != null)
                {
                    List<string> Bindings = new List<string>();

                    StringBuilder sb = new StringBuilder();
                    StringBuilder sb_Full = new StringBuilder();
                    // Makes sure a blank separator line goes only between element groups, not
                    // before the first one.
                    bool first = true;

                    foreach (string PageElementName in m_HostingPage.GetAllElementNames())
                    {
                        IPageElement pageElement = m_HostingPage.GetNamedElement(PageElementName) as IPageElement;

                        if (pageElement != null)
                        {
                            // Set on an element's first qualifying parameter, so the element's
                            // name header is written once and only for elements that have at least
                            // one point binding.
                            bool include = false;

                            foreach (string s in pageElement.GetAllParameterNames())
                            {
                                IPageElementParameter ppe = pageElement.GetParameter(s);

                                // Only value-bound parameters with point binding and a non-empty
                                // expression are counted; every other parameter is skipped.
                                if (ppe.IsValueBound)
                                {
                                    if (ppe.BindingType == BindingType.Point)
                                    {
                                        string b = ppe.GetBindingExpression(BindingType.Point);

                                        if (string.IsNullOrEmpty(b) == false)
                                        {
                                            // Keeps DataPoints free of duplicates while the report
                                            // still lists every use. Example: A.p1=X, A.p2=Y and
                                            // B.q=X give Bindings {X, Y} but three report lines.
                                            if (Bindings.Contains(b) == false)
                                                Bindings.Add(b);

                                            if (!include)
                                            {
                                                if (first)
                                                    first = false;
                                                else
                                                    sb_Full.AppendLine();

                                                sb_Full.AppendLine(pageElement.PageElementName);
                                                include = true;
                                            }

                                            // Each report line ends in "\n", while the element
                                            // headers use AppendLine.
                                            sb_Full.AppendFormat("• {0} = {1}\n", s, b);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Sorts with the default string comparer, so DataPoints order does not depend
                    // on page element order.
                    Bindings.Sort();

                    foreach (string s in Bindings)
                        sb.AppendLine(s);

                    // Continuing the example, DataPoints becomes "X" and "Y" on separate lines,
                    // and DataBindingReport becomes "A", "• p1 = X", "• p2 = Y", a blank line,
                    // "B", "• q = X".
                    DataPoints = sb.ToString();

                    DataBindingReport = sb_Full.ToString();
                }
            }
        }

        #endregion

        #region Event Handlers

        void IHostAware.SetHostingPage(IPage hostingPage)
        {
            // Stored even when null, so later ticks and report rebuilds skip the page-dependent
            // work.
            m_HostingPage = hostingPage;

            if (hostingPage != null)
            {
                // Removing before adding means that setting the same page twice does not attach
                // the handlers twice. A freshly built delegate removes an existing one because
                // delegates compare by target and method.
                m_HostingPage.PageElementNameChanged -= new EventHandler<PageElementEventArgs>(HostingPage_PageElementNameChanged);
                m_HostingPage.PageElementNameChanged += new EventHandler<PageElementEventArgs>(HostingPage_PageElementNameChanged);
                m_HostingPage.BindingExpressionChanged -= new EventHandler<PageElementParameterEventArgs>(HostingPage_BindingExpressionChanged);
                m_HostingPage.BindingExpressionChanged += new EventHandler<PageElementParameterEventArgs>(HostingPage_BindingExpressionChanged);
            }
        }

        /// <summary>
        /// Renaming an element changes the headers in the report, so the whole report is rebuilt.
        /// </summary>
        private void HostingPage_PageElementNameChanged(object sender, PageElementEventArgs e)
        {
            SetDataBindingInformation();
        }

        /// <summary>
        /// Any binding change rebuilds both outputs from scratch rather than patching them.
        /// </summary>
        private void HostingPage_BindingExpressionChanged(object sender, PageElementParameterEventArgs e)
        {
            SetDataBindingInformation();
        }

        #endregion

        public void Dispose()
        {
            // Uses the same delegate-equality removal as SetHostingPage, so only this control's
            // handlers are detached from the page.
            if (m_HostingPage != null)
            {
                m_HostingPage.PageElementNameChanged -= new EventHandler<PageElementEventArgs>(HostingPage_PageElementNameChanged);
                m_HostingPage.BindingExpressionChanged -= new EventHandler<PageElementParameterEventArgs>(HostingPage_BindingExpressionChanged);
            }

            if (m_Timer != null)
            {
                // The handler is detached and the timer stopped before the reference is dropped,
                // so no further tick can touch the control.
                m_Timer.Tick -= new EventHandler(Timer_Tick);
                m_Timer.Stop();
                m_Timer = null;
            }

            // The base Dispose runs last, after this class's own events and timer are released.
            base.Dispose();
        }

    }
}
