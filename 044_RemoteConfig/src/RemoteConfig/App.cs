using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Mono.Options;

namespace RemoteConfig
{
    public partial class App : Application
    {
        /// <summary>
        /// Accepts "true"/"false" in any letter case, or any integer with nonzero meaning true: "0"
        /// gives false, "2" gives true. Anything else, such as "yes", keeps defval.
        /// </summary>
        private bool? ParseBool(string value, bool? defval)
        {
            bool? result = defval;
            bool parsedbool;
            if (bool.TryParse(value, out parsedbool))
            {
                result = parsedbool;
            }
            else{
                int parsedint;
                if (int.TryParse(value, out parsedint))
                {
                    result = parsedint != 0;
                }
            }
            return result;
        }

        /// <summary>
        /// A value that is not an integer, such as "80a", keeps defval, so a malformed port never
        /// fails parsing.
        /// </summary>
        private int? ParseInt(string value, int? defval)
        {
            int? result = defval;
            int parsedint;
            if (int.TryParse(value, out parsedint))
            {
                result = parsedint;
            }
            return result;
        }

        /// <summary>
        /// Null or empty keeps defval, so an option given with an empty value does not clear a
        /// value already set.
        /// </summary>
        private string ParseString(string value, string defval)
        {
            return string.IsNullOrEmpty(value) ? defval : value;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            bool shouldExit = false;
            OptionSet options = new OptionSet();
            // Each handler passes the current value as the default, so a bad value keeps the
            // earlier one. When an option repeats, the last value that parses wins.
            StartupArguments startupArgs = StartupArguments.Current;
            startupArgs.Arguments = new ObservableCollection<string>( e.Args );
            options.Add("profile=|P", v => startupArgs.ProfileName = ParseString(v, startupArgs.ProfileName) );
            options.Add("host=|H", v => startupArgs.HostName = ParseString(v, startupArgs.HostName) );
            options.Add("username=|u", v => startupArgs.Username = ParseString(v, startupArgs.Username) );
            options.Add("password=|p", v => startupArgs.Password = ParseString(v, startupArgs.Password) );
            options.Add("httpport=|w", v => startupArgs.HttpPort = ParseInt(v, startupArgs.HttpPort) );
            options.Add("dataport=|d", v => startupArgs.DataPort = ParseInt(v, startupArgs.DataPort) );
            options.Add("websocket=|W", v => startupArgs.IsWebSocket = ParseBool(v, startupArgs.IsWebSocket) );
            options.Add("https=|s", v => startupArgs.IsHttps = ParseBool(v, startupArgs.IsHttps) );
            options.Add("ssl=|S", v => startupArgs.IsSsl = ParseBool(v, startupArgs.IsSsl) );
            options.Add("anycert=|c", v => startupArgs.AcceptAnyCert = ParseBool(v, startupArgs.AcceptAnyCert) );
            // Help only sets a flag, so the other arguments are still parsed before the exit
            // below.
            options.Add("help|h", v =>
            {
                Console.WriteLine("Usage: " + Process.GetCurrentProcess().ProcessName + " [options]");
                Console.WriteLine("\r\nWhere arguments are:" +
                    "\r\n    profile (-P) - the name of the profile to select, and to which all other options apply" +
                    "\r\n    host (-H) - the host name" +
                    "\r\n    username (-u) - the user name for authentication" +
                    "\r\n    password (-p) - the password for authentication" +
                    "\r\n    httpport (-w) - the HTTP(S) port to use for web requests" +
                    "\r\n    dataport (-d) - the TCP or WebSocket port to use for data requests" +
                    "\r\n    websocket (-W) - true if dataport is a WebSocket" +
                    "\r\n    https (-s) - true if httpport uses HTTPS" +
                    "\r\n    ssl (-S) - true if dataport uses SSL" +
                    "\r\n    anycert (-c) - true if SSL and HTTPS should accept invalid certificates" +
                    "\r\n" +
                    "\r\nAll connection-related options will be ignored if no profile name is provided." +
                    "\r\n" +
                    "\r\nArguments can have any of these forms:" +
                    "\r\n    -profile myprofilename" +
                    "\r\n    /profile myprofilename" +
                    "\r\n    -profile=myprofilename" +
                    "\r\n    /profile=myprofilename" +
                    "\r\n    --profile myprofilename" +
                    "\r\n    --profile=myprofilename" +
                    "\r\n    -P myprofilename" +
                    "\r\n    /P myprofilename" +
                    "\r\n    -P=myprofilename" +
                    "\r\n    /P=myprofilename" +
                    "\r\n");
                Console.WriteLine("Example: " + Process.GetCurrentProcess().ProcessName + " -profile=Demo -u demo/guest --dataport 443 -websocket=true");
                shouldExit = true;
            });
            // Mono.Options throws on malformed input, for example a value-taking option such as
            // "profile=" given with no value.
            try
            {
                options.Parse(e.Args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Argument error (use -help for more information): " + ex.Message);
                shouldExit = true;
            }
            if (shouldExit)
            {
                // Both help and an argument error exit with code 0.
                Environment.Exit(0);
            }
        }

        #region Menus 
        /// <summary>
        /// The property is inheritable, so setting it on a Menu reaches every nested MenuItem. The
        /// default is Bottom.
        /// </summary>
        public static readonly DependencyProperty MenuPlacementProperty =
            DependencyProperty.RegisterAttached("MenuPlacement", typeof(PlacementMode), typeof(App),
                new FrameworkPropertyMetadata(PlacementMode.Bottom,
                    FrameworkPropertyMetadataOptions.Inherits,
                    new PropertyChangedCallback(OnMenuPlacementChanged)));

        public static PlacementMode GetMenuPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(MenuPlacementProperty);
        }

        public static void SetMenuPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(MenuPlacementProperty, value);
        }

        private static void OnMenuPlacementChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var menuItem = o as MenuItem;
            if (menuItem == null)
                return;

            // The template's popup part can only be found once the item is loaded, so placement on
            // an unloaded item waits for Loaded.
            if (menuItem.IsLoaded)
            {
                SetPopupPlacement(menuItem, (PlacementMode)e.NewValue);
            }
            else
            {
                menuItem.Loaded += (m, v) =>
                {
                    SetPopupPlacement(menuItem, (PlacementMode)e.NewValue);
                };
            }

        }

        /// <summary>
        /// Relies on the template naming its popup "PART_Popup". A template without that part
        /// leaves placement unchanged.
        /// </summary>
        private static void SetPopupPlacement(MenuItem menuItem, PlacementMode placementMode)
        {
            Popup popup =
                menuItem.Template.FindName("PART_Popup",
                                            menuItem) as Popup;
            if (popup != null)
                popup.Placement = placementMode;
        }
        #endregion

    }
}
