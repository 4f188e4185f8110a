using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WebViewEmbedding;

namespace Valrotia.WebViewEmbedding
{
    /// <summary>
    /// Interaction logic for WebViewHost.xaml
    /// </summary>
    public partial class WebViewHost : UserControl
    {
        public static readonly DependencyProperty ApplicationExeProperty = DependencyProperty.Register("ApplicationExe",
            typeof(string), typeof(WebViewHost), new PropertyMetadata(
                "DataHubWebView.exe"));

        /// <summary>
        /// WPF DependencyProperty that defines the name to application executable to launch
        /// in the control. If a fully executable path is not provided the SearchPath
        /// property is used to search in various locations.
        /// </summary>
        public string ApplicationExe
        {
            get { return (string)GetValue(ApplicationExeProperty); }
            set { SetValue(ApplicationExeProperty, value); }
        }

        public static readonly DependencyProperty ArgumentsProperty =
            DependencyProperty.Register("Arguments", typeof(string), typeof(WebViewHost), null);

        /// <summary>
        /// WPF DependencyProperty that allows you to send arbitrary commandline
        /// parameters to the executable on startup.
        /// </summary>
        public string Arguments
        {
            get { return (string)GetValue(ArgumentsProperty); }
            set { SetValue(ArgumentsProperty, value); }
        }

        public static readonly DependencyProperty IsRunningProperty =
            DependencyProperty.Register("IsRunning", typeof(bool), typeof(WebViewHost), null);

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public static readonly DependencyProperty HasRunFailedProperty =
            DependencyProperty.Register("HasRunFailed", typeof(bool), typeof(WebViewHost), null);

        public bool HasRunFailed
        {
            get { return (bool)GetValue(HasRunFailedProperty); }
            set { SetValue(HasRunFailedProperty, value); }
        }

        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(WebViewHost), null);

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public static readonly DependencyProperty SearchPathProperty =
            DependencyProperty.Register("SearchPath", typeof(List<string>), typeof(WebViewHost), null);

        /// <summary>
        /// A list of paths that are searched for the WebViewExe name
        /// - Plugin Path
        ///   %ProgramFiles%/Valrotia/Valrotia DataHub/Plugin/WebServer/html/webapp/webview
        ///   %ProgramFiles(x86)%/Valrotia/Valrotia DataHub/Plugin/WebServer/html/webapp/webview
        /// </summary>
        public List<string> SearchPath
        {
            get { return (List<string>)GetValue(SearchPathProperty); }
            set { SetValue(SearchPathProperty, value); }
        }

        /// <summary>
        /// Determines whether the Form embeds a WebView control in desktop
        /// mode or whether it just displays a preview site in a browser control.
        /// 
        /// Use this property to deterimne which mode mode is running
        /// </summary>
        public bool IsBrowser { get; private set; }       
       

        private WebViewHwndHost InnerControl;


        /// <summary>
        /// MessageHelper instance that is used to send messages to WebView host
        /// </summary>
        public CustomMessageHelper Messenger => InnerControl?.Messenger;

        /// <summary>
        /// Each instance gets its own list. The registered default is null, so without this
        /// StartWebView would fail on SearchPath.Count.
        /// </summary>
        public WebViewHost()
        {
            SearchPath = new List<string>();

            InitializeComponent();
            // Starting is deferred to Loaded so LayoutRoot exists and the hosted window has a
            // parent in the visual tree.
            Loaded += WebViewHost_Loaded;
            
        }

        private void WebViewHost_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again each time the control re-enters the tree. Unsubscribing keeps
            // that from launching a second process.
            Loaded -= WebViewHost_Loaded;
            StartWebView();
        }
        
        void StartWebView()
        {

            // In the designer no process is launched and the XAML WebBrowser stays in place.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            bool started = false;
            try
            {
                // The default install folders are added only when the list is empty. A
                // caller-supplied list is searched as given.
                if (SearchPath.Count == 0)
                {                   
                    SearchPath.Add(@"%ProgramFiles%/Valrotia/Valrotia DataHub/Plugin/WebServer/html/webapp/webview");                    
                    SearchPath.Add(@"%ProgramFiles(x86)%/Valrotia/Valrotia DataHub/Plugin/WebServer/html/webapp/webview");
                }

                string exe = null;
                foreach (var path in SearchPath)
                {                 
                    // Environment variables are expanded before combining. If ApplicationExe is
                    // already absolute, Path.Combine returns it unchanged, so the first entry
                    // finds it directly. GetFullPath also normalizes the forward slashes in the
                    // defaults.
                    exe = Path.GetFullPath(Path.Combine(Environment.ExpandEnvironmentVariables(path), ApplicationExe));
                    if (File.Exists(exe))
                        break;

                    // This is reset so that a miss on the last entry leaves exe null rather than a
                    // nonexistent path.
                    exe = null;
                }
                 
                if (exe == null) {
                    // check path 
                    var pathDelim = ";";
                    // The PATH directories are checked in order and the first one containing
                    // ApplicationExe wins. An exception thrown here is caught below and reported
                    // through ErrorMessage.
                    var exePath = Environment.GetEnvironmentVariable("Path").Split(pathDelim.ToCharArray()).FirstOrDefault(x => File.Exists(Path.Combine(x, ApplicationExe)));
                    if (exePath != null)
                        exe = Path.Combine(exePath, ApplicationExe);                                   
                }

                if (exe == null)
                    throw new FileNotFoundException("Could not find application executable: " + ApplicationExe,ApplicationExe);

                // The constructor only stores the path and arguments. The process is started by
                // InnerControl when WPF builds its window.
                InnerControl = new WebViewHwndHost(exe, Arguments);


                // Clearing removes the XAML WebBrowser so only the hosted window occupies the
                // grid.
                LayoutRoot.Children.Clear();
                LayoutRoot.Children.Add(InnerControl);
                InnerControl.Exited += InnerControl_Exited;
                IsBrowser = false;
                started = true;

            }
            catch (Exception ex)
            {
                // Disposing kills any process that was already started.
                InnerControl?.Dispose();

                HasRunFailed = true;
                ErrorMessage = ex.Message;

                // The inner control's own error goes on a second line after the exception message.
                if (!string.IsNullOrEmpty(InnerControl?.ErrorMessage))
                    ErrorMessage += "\n" + InnerControl.ErrorMessage;
            }
            // This runs on both success and failure. After a successful start IsRunning stays
            // true until Exited clears it.
            IsRunning = started;
        }

        void KillWebView()
        {
            if (!IsBrowser)
                InnerControl?.Dispose();
            else
                LayoutRoot.Children.Clear();
        }
        
        /// <summary>
        /// Exited is raised from the process-exit callback, not the UI thread. The dependency
        /// property and the children must therefore be changed through the Dispatcher.
        /// </summary>
        private void InnerControl_Exited(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() => {
                LayoutRoot.Children.Clear();
                InnerControl = null;
                IsRunning = false;
            });
        }

        public void KillProcess()
        {
            KillWebView();            
        }

        /// <summary>
        /// The guard keeps a second process from being launched while one is still attached.
        /// </summary>
        public void StartProcess()
        {
            if(!IsRunning)
                StartWebView();            
        }
    }
}
