/*
 * Shows user-supplied XAML markup as live content: each new XamlText value is stripped of x:Class
 * attributes and parsed with XamlReader, and the resulting Control replaces all children of the
 * grid. If parsing or the cast fails, the children are replaced by a TextBlock showing the
 * exception message instead. After a change the grid therefore holds either the parsed control or
 * the error text. The IHostAware setters only store the host application, page and element in
 * fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHXamlContainer : Grid, IHostAware
    {
        private IApplication HostingApplication;
        private IPage HostingPage;
        private IPageElement HostingElement;

        private void DHXamlContainer_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(this.DHXamlContainer_Loaded);
        }

        /// <summary>
        /// The empty default does not fire XamlText_Changed, so nothing is parsed until a value is
        /// assigned; assigning a string equal to the current one fires nothing either.
        /// </summary>
        public static readonly DependencyProperty XamlTextProperty =
            DependencyProperty.Register("XamlText", typeof(string), typeof(DHXamlContainer), new PropertyMetadata(string.Empty, XamlText_Changed));
        
        public string XamlText
        {
            get { return (string)GetValue(XamlTextProperty); }
            set { SetValue(XamlTextProperty, value); }
        }

        private static void XamlText_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHXamlContainer container = sender as DHXamlContainer;
            try
            {
				// Loose XAML given to XamlReader cannot carry x:Class, so any x:Class="..."
				// attribute is removed first; a null value, invalid markup or a root that is not a
				// Control throws and ends in the catch block.
				Control child = (Control)XamlReader.Parse(Regex.Replace((string)e.NewValue, @"x:Class=[""][^""]*[""]", ""));
                container.Children.Clear();
                container.Children.Add(child);
			}
			catch (Exception ex)
            {
                TextBlock tb = new TextBlock();
                tb.Text = ex.Message;
                // Only one level of inner exception is added, on its own line below the outer
                // message.
                if (ex.InnerException != null)
                {
                    tb.Text = tb.Text + "\n" + ex.InnerException.Message;
                }
                container.Children.Clear();
                container.Children.Add(tb);
            }
        }

        public void SetHostingApplication(IApplication hostingApplication)
        {
            this.HostingApplication = hostingApplication;
        }

        public void SetHostingPage(IPage hostingPage)
        {
            this.HostingPage = hostingPage;
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
            this.HostingElement = hostingElement;
        }
    }
}
