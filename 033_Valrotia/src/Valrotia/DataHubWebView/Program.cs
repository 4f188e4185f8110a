using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using DataHubWebView.Core;

using Trace = Valrotia.DataHubWebView.Diagnostics.Trace;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The designer's start: its services and application resources, then the main window, which hosts
    /// the main view. Start parameters (key=value) are read by the main view (ProcessStartupParameters).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            IoC.Setup();
            Application application = new Application();
            application.DispatcherUnhandledException += Application_UnhandledException;
            application.Resources = (ResourceDictionary)Application.LoadComponent(new Uri("/DataHubWebView;component/src/valrotia/datahubwebview/applicationresources.xaml", UriKind.Relative));
            application.Run(new MainWindow());
        }

        /// <summary>
        /// Unhandled exception handler for the application (as the Silverlight App class had): the
        /// exception is traced and shown, and the designer keeps running.
        /// </summary>
        private static void Application_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;

            Exception xcpToReport = e.Exception;

            if ((xcpToReport is TargetInvocationException) && (xcpToReport.InnerException != null))
                xcpToReport = xcpToReport.InnerException;

            // XAML exceptions raised while creating XAML objects or loading XAML styles are not reported here.
            if (xcpToReport is XamlParseException)
            {
                foreach (StackFrame frame in new StackTrace(xcpToReport).GetFrames() ?? new StackFrame[0])
                {
                    MethodBase method = frame.GetMethod();

                    if (method?.DeclaringType?.Namespace == null || !method.DeclaringType.Namespace.StartsWith("Valrotia"))
                        continue;

                    if (method.Name.Contains("CreateXamlObject") || method.Name.Contains("LoadXamlStyle"))
                        return;
                }
            }

            Trace.TraceError(xcpToReport.ToString(), true);

            DataHubWebViewMain mainWindow = DataHubWebViewMain.GetRootVisual();

            if (mainWindow == null)
            {
                // No main view to show it: the plain message box stands for the browser's error console.
                Trace.TraceError("Unable to get a handle to DataHubWebViewMain!", true);
                MessageBox.Show(xcpToReport.ToString(), xcpToReport.GetType().Name, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            string messageTitle = String.Format(ResourceManagerHelper.GetResourceTextString("TITLE_UnhandledException"), mainWindow.GetApplicationTitle());
            string messageText;
            DialogIconType iconType;

            if (mainWindow.IsTraceLoggingEnabled())
            {
                messageText = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_Logged"), xcpToReport.GetType(), xcpToReport.Message);
                iconType = DialogIconType.Error;
            }
            else
            {
                messageText = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_NotLogged"), xcpToReport.GetType(), xcpToReport.Message);
                iconType = DialogIconType.UnrecoverableError;
            }

            // This dialog is shown even when the application is set to run silently.
            mainWindow.ShowMessageBoxAsync_OverrideRunSilently(messageTitle, messageText, null, iconType, DialogButtons.OK, null, true, null);
        }
    }
}
