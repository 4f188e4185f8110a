using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The script debug window: lists the script debug messages (ScriptHelper.DebugMessages).
    /// </summary>
    public class ScriptLogControl : ListBox
    {
        public ScriptLogControl()
        {
            ItemsSource = ScriptHelper.DebugMessages;
            DisplayMemberPath = "Message";
        }
    }
}
