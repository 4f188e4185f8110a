using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Mono.Options;

namespace RemoteConfig
{
    /// <summary>
    /// The command line of the program (App.OnStartup): the profile to select and the connection
    /// settings that override that profile's saved ones. A value that was not given stays null.
    /// </summary>
    public class StartupArguments
    {
        public static StartupArguments Current { get; } = new StartupArguments();

        public ObservableCollection<string> Arguments { get; set; }
        public string ProfileName { get; set; }
        public string HostName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int? HttpPort { get; set; }
        public int? DataPort { get; set; }
        public bool? IsWebSocket { get; set; }
        public bool? IsHttps { get; set; }
        public bool? IsSsl { get; set; }
        public bool? AcceptAnyCert { get; set; }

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

        /// <summary>
        /// Reads the command line into these arguments (App.OnStartup's options). Returns true when
        /// the program should exit: help was asked for or an argument was malformed.
        /// </summary>
        public bool Parse(string[] args)
        {
            bool shouldExit = false;
            OptionSet options = new OptionSet();
            // Each handler passes the current value as the default, so a bad value keeps the
            // earlier one. When an option repeats, the last value that parses wins.
            StartupArguments startupArgs = this;
            startupArgs.Arguments = new ObservableCollection<string>( args );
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
            // Help only sets a flag, so the other arguments are still parsed before the exit.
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
                options.Parse(args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Argument error (use -help for more information): " + ex.Message);
                shouldExit = true;
            }
            return shouldExit;
        }
    }
}
