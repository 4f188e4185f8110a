/*
 * Opens the script editor for an action's script from a button inside the notification templates.
 * The button's Tag supplies the text box that holds the script, and the hosting ScriptActionDialog
 * supplies the action and the configuration. The script documentation tree for the action's
 * processor type is fetched from the app API and converted to the WPF doc item type. It is cached
 * in DocItems, with ProcessorId naming the processor it was fetched for. An edited script is
 * written back to the text box only when the editor closes with OK.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Valrotia;
using Valrotia.Wpf;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Notifications
{
    /// <summary>
    /// Interaction logic for DataTemplates.xaml
    /// </summary>
    public partial class DataTemplates : UserControl
    {
        /// <summary>
        /// Converted documentation tree, reused as long as ProcessorId still matches the action
        /// type being edited.
        /// </summary>
        public Valrotia.Wpf.ScriptDocItem DocItems;
        public string ProcessorId;

        public DataTemplates()
        {
            InitializeComponent();
        }

        private void BEditScript_Click(object sender, RoutedEventArgs e)
        {
            var parentWindow = (ScriptActionDialog)System.Windows.Window.GetWindow(sender as DependencyObject);
            var ioTextBox = ((sender as Button).Tag as IOTextBox);
            var action = parentWindow.DataContext as ActionDefinition;
            // Throws if more than one template shares the action type. When none matches, the
            // script is not opened for editing.
            var processor = parentWindow.Config.ProcessorTemplates.SingleOrDefault(x => x.ProcessorType.Id == action.ActionType);
            if (processor == null)
                return;

            // Only get new DocItems when needed
            bool refreshDocItems = false;
            // The template was found by its id equalling ActionType, so after this ProcessorId
            // equals ActionType. Editing two actions of the same type therefore fetches the docs
            // once, and switching types fetches again.
            if (ProcessorId != action.ActionType)
            {
                ProcessorId = processor.ProcessorType.Id ;
                refreshDocItems = true;
            }

            GetDocItems(parentWindow, processor.ProcessorType.Id , ioTextBox, refreshDocItems);
        }

        /// <summary>
        /// Copies the API tree depth-first. Each child is constructed with the new item as its
        /// parent, and the top call passes null, so the root has no parent.
        /// </summary>
        private Valrotia.Wpf.ScriptDocItem ConvertDocItem(Valrotia.NancyApi.Model.ScriptDocItem itemRoot, Valrotia.Wpf.ScriptDocItem parent)
        {
            // Convert Nancy script to script doc item

            var myDocItem = new Valrotia.Wpf.ScriptDocItem(itemRoot.Name, itemRoot.Body, itemRoot.Description, parent);
            foreach (var child in itemRoot.Children)
            {
                ConvertDocItem(child, myDocItem);
            }

            return myDocItem;
        }

        async void GetDocItems(ScriptActionDialog parentWindow, string processorId, IOTextBox tb, bool refreshDocItems)
        {
            var dlg = new ScriptEditorDialog(parentWindow.DataContext, parentWindow.Config, parentWindow.uiConfig, parentWindow.NotificationFeatureApi);
            if (refreshDocItems)
            {
                var docItems = await parentWindow.uiConfig.MakeApiCall(() => parentWindow.uiConfig.AppApi.GetDocItemsAsync(processorId));
                DocItems = ConvertDocItem(docItems, null);
            }

            dlg.SetScript("Edit script", tb.Text, DocItems);
            bool? result = dlg.ShowDialog();
            // ShowDialog gives null or false when the editor is cancelled, and both leave the text
            // box unchanged.
            if (result == true)
                tb.Text = dlg.ScriptText;
        }
    }
}
