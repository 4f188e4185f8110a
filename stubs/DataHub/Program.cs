// The host stand-in's start: loads the plugin classes named on the command line and takes typed
// commands on standard input (see Host.cs for what it stands in for).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Valrotia;

namespace DataHub
{
    public static class Program
    {
        const string Usage = "commands: list [pattern] | set <point> <value> | config [plugin] | command <name> [args...] | quit";

        [STAThread]
        public static int Main(string[] args)
        {
            // The hub ends as the native one does: its plugins unloaded, the process is gone,
            // whatever threads of their own (windows) are still open.
            int code = Serve(args);
            Environment.Exit(code);
            return code;
        }

        static int Serve(string[] args)
        {
            if (args.Length == 0) {
                Console.Error.WriteLine("usage: DataHub.exe [-port <data port>] [-webport <web port> [-webroot <folder>]] <plugin class> [<plugin class>...]");
                return 2;
            }
            using (Host host = new Host())
            {
                int port = Array.IndexOf(args, "-port");
                if (port >= 0) {
                    host.ListenPort = int.Parse(args[port + 1]);
                    args = args.Where((arg, i) => i != port && i != port + 1).ToArray();
                }
                foreach (string option in new[] { "-webroot", "-webport" }) {
                    int at = Array.IndexOf(args, option);
                    if (at >= 0) {
                        if (option == "-webroot") host.WebRoot = Path.GetFullPath(args[at + 1]); else host.WebPort = int.Parse(args[at + 1]);
                        args = args.Where((arg, i) => i != at && i != at + 1).ToArray();
                    }
                }
                List<PluginClass> plugins = new List<PluginClass>();
                foreach (string name in args) {
                    try
                    {
                        plugins.Add(host.Load(name));
                    }
                    catch (Exception e)
                    {
                        Exception cause = e.InnerException ?? e;
                        Console.Error.WriteLine("cannot load " + name + ": " + cause.GetType().Name + ": " + cause.Message);
                        return 1;
                    }
                }
                host.AllLoaded();
                Console.WriteLine(Usage);
                string line;
                while ((line = Console.ReadLine()) != null) {
                    string[] argv = Split(line);
                    if (argv.Length == 0) {
                        continue;
                    }
                    if (argv[0] == "quit") {
                        break;
                    }
                    try
                    {
                        Console.WriteLine(Run(host, plugins, argv));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                }
            }
            return 0;
        }

        static string Run(Host host, List<PluginClass> plugins, string[] argv)
        {
            switch (argv[0])
            {
                case "list":
                    return string.Join(Environment.NewLine, host.List(argv.Length > 1 ? argv[1] : "*")
                        .Select(p => p.Name + " = " + p.getStringValue() + " (" + p.getQualityString() + ")"));
                case "set":
                    return host.Write(null, argv[1], Parse(string.Join(" ", argv.Skip(2))), PointQuality.GOOD, 0) ? "ok" : "failed";
                case "config":
                    PluginClass plugin = argv.Length > 1 ? plugins.First(p => p.GetType().FullName == argv[1] || p.m_PluginName == argv[1]) : plugins[0];
                    return host.OpenConfig(plugin) == null ? "no configuration" : "configuration open";
                case "command":
                    return host.Command(argv.Skip(1).ToArray());
                default:
                    return Usage;
            }
        }

        /// <summary>
        /// A number stays a number; anything else is a string.
        /// </summary>
        static object Parse(string text)
        {
            DataPoint point = new DataPoint("value");
            point.setValueFromString(text);
            return point.Value;
        }

        /// <summary>
        /// Splits on blanks; double quotes hold blanks inside one word.
        /// </summary>
        public static string[] Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char c in line) {
                if (c == '"') {
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted) {
                    if (word != null) {
                        words.Add(word.ToString());
                    }
                    word = null;
                }
                else {
                    (word = word ?? new StringBuilder()).Append(c);
                }
            }
            if (word != null) {
                words.Add(word.ToString());
            }
            return words.ToArray();
        }
    }
}
