using System.Windows.Input;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// The main window's menu commands (its Connect menu); MainWindow binds each to its handler.
    /// </summary>
    public static class AppCommands
    {
        public static readonly RoutedUICommand NewConnect = new RoutedUICommand("New Connection", "NewConnect", typeof(AppCommands));
        public static readonly RoutedUICommand EditConnect = new RoutedUICommand("Edit Connection Settings", "EditConnect", typeof(AppCommands));
        public static readonly RoutedUICommand ViewConnects = new RoutedUICommand("Connections", "ViewConnects", typeof(AppCommands));
        public static readonly RoutedUICommand ViewMessages = new RoutedUICommand("Messages", "ViewMessages", typeof(AppCommands));
        public static readonly RoutedUICommand ViewResetWindows = new RoutedUICommand("Window Locations", "ViewResetWindows", typeof(AppCommands));
        public static readonly RoutedUICommand ViewResetLists = new RoutedUICommand("List Column Widths", "ViewResetLists", typeof(AppCommands));
        public static readonly RoutedUICommand ViewResetSplitters = new RoutedUICommand("Splitter Positions", "ViewResetSplitters", typeof(AppCommands));
    }
}
