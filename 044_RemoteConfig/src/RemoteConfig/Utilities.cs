using System.IO;
using System.Windows;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;

namespace RemoteConfig
{
    /// <summary>
    /// Helpers shared by the panes and dialogs.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Asks for a file (an open dialog when load is set, else a save dialog) or, with
        /// folderPicker, a folder, starting at initialPath. filter is a ';'-separated list of
        /// patterns shown under filterName. Returns the path chosen, or null when cancelled.
        /// </summary>
        public static string PromptForFileOrFolder(string title, string initialPath, string filterName, string filter, bool folderPicker = false, bool load = false)
        {
            return PromptForFileOrFolder(null, title, initialPath, filterName, filter, folderPicker, load, false);
        }

        /// <summary>
        /// Asks for a file to open (which must exist with fileMustExist), owned by the owner's
        /// window. Returns the path chosen, or null when cancelled.
        /// </summary>
        public static string PromptForFileOrFolder(DependencyObject owner, string title, string initialPath, string filterName, string filter, bool multiSelect = false, bool fileMustExist = false)
        {
            return PromptForFileOrFolder(owner, title, initialPath, filterName, filter, false, true, fileMustExist);
        }

        private static string PromptForFileOrFolder(DependencyObject owner, string title, string initialPath, string filterName, string filter, bool folderPicker, bool load, bool fileMustExist)
        {
            Window window = owner == null ? null : Window.GetWindow(owner);
            if (folderPicker)
            {
                var folderDialog = new VistaFolderBrowserDialog { SelectedPath = initialPath };
                return folderDialog.ShowDialog() == true ? folderDialog.SelectedPath : null;
            }
            FileDialog dialog = load ? (FileDialog)new OpenFileDialog { CheckFileExists = fileMustExist } : new SaveFileDialog();
            dialog.Title = title;
            if (!string.IsNullOrEmpty(filter))
            {
                dialog.Filter = (string.IsNullOrEmpty(filterName) ? filter : filterName) + "|" + filter;
            }
            if (!string.IsNullOrEmpty(initialPath))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(initialPath));
                dialog.FileName = Path.GetFileName(initialPath);
            }
            return dialog.ShowDialog(window) == true ? dialog.FileName : null;
        }
    }
}
