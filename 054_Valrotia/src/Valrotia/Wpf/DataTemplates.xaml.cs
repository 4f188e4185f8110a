/*
 * Code-behind for shared data templates: the button handler opens a modal script editor on the
 * SettingsProperty bound to the clicked button and writes the edited text back to the property
 * only when the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Ookii.Dialogs.Wpf;
using System.ServiceProcess;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Http;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Interaction logic for DataTemplates.xaml
    /// </summary>
    public partial class DataTemplates : UserControl
    {
        public DataTemplates()
        {
            InitializeComponent();
        }

        private void BOpenEditor_Click(object sender, RoutedEventArgs e)
        {
            SettingsProperty prop = (sender as Button).DataContext as SettingsProperty;
            AspPropertyData data = prop.Data as AspPropertyData;
            DocumentEditorDialog editor = new DocumentEditorDialog(data);
            editor.DataContext = prop;
            editor.SEditor.ScriptText = prop.Value;
            // Setting Owner ties the dialog to the window that holds the button, so ShowDialog
            // blocks that window.
            editor.Owner = Window.GetWindow(sender as Button);

            bool? result = editor.ShowDialog();
            if (result == true)
            {
                prop.Value = editor.SEditor.ScriptText;
            }
        }
    }
}
