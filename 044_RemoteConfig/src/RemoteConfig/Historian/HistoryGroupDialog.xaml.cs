/*
 * A dialog for editing one history group. The caller binds its layout root to that group before
 * showing it. OK and Cancel set DialogResult, which in WPF closes the window and becomes the
 * return value of ShowDialog. The folder button writes the chosen directory straight into the
 * bound group.
 */
using Valrotia.NancyApi.Model;
using Ookii.Dialogs.Wpf;
using RemoteConfig.Extras;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Historian
{
    /// <summary>
    /// Interaction logic for HistoryGroupDialog.xaml
    /// </summary>
    public partial class HistoryGroupDialog : PersistentWindow
    {
        public override string TranslationDomain
        {
            get
            {
                return "historian";
            }
        }
        public HistoryGroupDialog()
        {
            InitializeComponent();
            SetWindowConfiguration("HistoryGroupDialogPosition");
        }
        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void BBaseDirectory_Click(object sender, RoutedEventArgs e)
        {
            var model = this.LayoutRoot.DataContext as HistoryGroup;
            // The prompt starts at the group's current directory. An empty result leaves Directory
            // unchanged.
            string selected = Utilities.PromptForFileOrFolder(_("History Folder"), model.Directory, "", "", true, true);
            if( !string.IsNullOrEmpty(selected) )
            {
                model.Directory = selected;
            }
        }
    }
}
