// Stand-in for Ookii.Dialogs.Wpf, which no registry serves: the two dialogs the project opens,
// shown through the framework's own folder browser and open-file dialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Lets the user pick a folder; SelectedPath is the starting folder and the answer.
    /// </summary>
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = SelectedPath ?? "" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }

    /// <summary>
    /// Lets the user pick an existing file.
    /// </summary>
    public class VistaOpenFileDialog
    {
        public string Filter { get; set; }

        public bool AddExtension { get; set; }

        public string InitialDirectory { get; set; }

        public bool Multiselect { get; set; }

        public string FileName { get; set; }

        public bool? ShowDialog()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog {
                Filter = Filter ?? "",
                AddExtension = AddExtension,
                InitialDirectory = InitialDirectory ?? "",
                Multiselect = Multiselect,
                FileName = FileName ?? ""
            };
            bool? result = dialog.ShowDialog();
            if (result == true) {
                FileName = dialog.FileName;
            }
            return result;
        }
    }
}
