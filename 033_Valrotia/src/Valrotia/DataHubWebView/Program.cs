using System;
using System.Windows;
using DataHubWebView.Core;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The designer's start: its services, then the main window, which hosts the main view.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            IoC.Setup();
            new Application().Run(new MainWindow());
        }
    }
}
