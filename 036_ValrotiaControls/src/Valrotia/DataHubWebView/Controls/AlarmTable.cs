/*
 * AlarmTable is an alarm control that keeps the behaviour of DataHubAlarmControl and adds host
 * awareness. Its click, check and load handlers only forward to the base handlers.
 * SetHostingApplication keeps the host and takes the user name from it, and the page and element
 * setters do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubWebView.Controls;
using Valrotia.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    public class AlarmTable : DataHubAlarmControl, IHostAware
    {
        /// <summary>
        /// Stays null until SetHostingApplication is called.
        /// </summary>
        protected IApplication HostingApplication;

        /// <summary>
        /// Each handler hides, not overrides, its base member and just forwards, so calls through a
        /// base reference skip these methods but end in the same code.
        /// </summary>
        protected new void AckAllButton_Click(object sender, RoutedEventArgs e)
        {
            base.AckAllButton_Click(sender, e);
        }

        protected new void AckCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            base.AckCheckBox_Checked(sender, e);
        }

        protected new void BSortDefault_Click(object sender, RoutedEventArgs e)
        {
            base.BSortDefault_Click(sender, e);
        }

        protected new void BSortEventDefault_Click(object sender, RoutedEventArgs e)
        {
            base.BSortEventDefault_Click(sender, e);
        }

        protected new void AckSingleAlarmOK_Click(object sender, RoutedEventArgs e)
        {
            base.AckSingleAlarmOK_Click(sender, e);
        }

        protected new void AckSingleAlarmCancel_Click(object sender, RoutedEventArgs e)
        {
            base.AckSingleAlarmCancel_Click(sender, e);
        }

        protected new void AckAllAlarmsOK_Click(object sender, RoutedEventArgs e)
        {
            base.AckAllAlarmsOK_Click(sender, e);
        }

        protected new void AckAllAlarmsCancel_Click(object sender, RoutedEventArgs e)
        {
            base.AckAllAlarmsCancel_Click(sender, e);
        }

        protected new void AlarmColumnVisibility_Click(object sender, RoutedEventArgs e)
        {
            base.AlarmColumnVisibility_Click(sender, e);
        }

        protected new void AckAllButton_Loaded(object sender, RoutedEventArgs e)
        {
            base.AckAllButton_Loaded(sender, e);
        }

        /// <summary>
        /// The field is assigned before UserName is read, so a null argument is stored and then
        /// throws. Username takes the host's user name as it is at this call.
        /// </summary>
        public void SetHostingApplication(IApplication hostingApplication)
        {
            HostingApplication = hostingApplication;
            Username = HostingApplication.UserName;
        }

        /// <summary>
        /// The page and element are not kept.
        /// </summary>
        public void SetHostingPage(IPage hostingPage)
        {
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
        }
    }
}
