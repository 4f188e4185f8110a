/*
 * WPF control that lists settings properties for editing, where file, folder and password values
 * are entered through dialogs and a password box. Each button or box handler finds its
 * SettingsProperty through the element's Tag and writes the chosen text back to its Value. Paths
 * are stored with {config} and {install} placeholders: RewritePlaceholders expands them for the
 * dialogs, and InsertPlaceholders turns the directories back into placeholders. Both use ConfigDir
 * and InstallDir, which Loaded reads from the About feature's configuration. The directories and
 * the enable flags are dependency properties whose wrappers also raise PropertyChanged.
 */
using Valrotia.NancyApi.Model;
using Valrotia.Wpf;
using Ookii.Dialogs.Wpf;
using RemoteConfig.Extras;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Interaction logic for SettingsEditor.xaml
    /// </summary>
    public partial class SettingsEditor : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty UserDataProperty =
            DependencyProperty.Register("UserData", typeof(Object), typeof(SettingsEditor), null);

        public static readonly DependencyProperty ConfigDirProperty =
            DependencyProperty.Register("ConfigDir", typeof(String), typeof(SettingsEditor), null);

        public static readonly DependencyProperty InstallDirProperty =
            DependencyProperty.Register("InstallDir", typeof(String), typeof(SettingsEditor), null);

        /// <summary>
        /// These defaults must stay above the Register calls: static fields initialize in textual
        /// order, so moving them below would register false for all three.
        /// </summary>
        private static bool IsContentEnabled_Default = true;
        private static bool IsPasswordContentEnabled_Default = true;
        /// <summary>
        /// This is read once, when the type initializes, and is false when no current UiConfig
        /// exists, so later changes to UiConfig.Current leave the default as it was.
        /// </summary>
        private static bool IsFilePathContentEnabled_Default = RemoteConfig.UiConfig.Current?.IsLocalHost ?? false;


        public static readonly DependencyProperty IsContentEnabledProperty =
            DependencyProperty.Register("IsContentEnabled", typeof(bool),
                typeof(SettingsEditor), new PropertyMetadata(IsContentEnabled_Default));

        public static readonly DependencyProperty IsFilePathContentEnabledProperty =
            DependencyProperty.Register("IsFilePathContentEnabled", typeof(bool), typeof(SettingsEditor),
            new PropertyMetadata(IsFilePathContentEnabled_Default));

        public static readonly DependencyProperty IsPasswordContentEnabledProperty =
            DependencyProperty.Register("IsPasswordContentEnabled", typeof(bool), typeof(SettingsEditor),
            new PropertyMetadata(IsPasswordContentEnabled_Default));

        private double lastColumnWidth;

        public event PropertyChangedEventHandler PropertyChanged;

        public double LastColumnWidth
        {
            get { return lastColumnWidth; }
            // Equal values return early, so PropertyChanged fires only on a real change.
            set { if (lastColumnWidth == value) return; lastColumnWidth = value; OnPropertyChanged("LastColumnWidth"); }
        }

        public RemoteConfig.UiConfig UiConfig => RemoteConfig.UiConfig.Current;

        public Object UserData
        {
            get { return (object)GetValue(UserDataProperty); }
            // The wrapper raises PropertyChanged after SetValue, but a binding that sets the
            // dependency property directly skips the wrapper and raises no PropertyChanged.
            set { if (object.Equals(this.UserData, value)) return; SetValue(UserDataProperty, value); OnPropertyChanged("UserData"); }
        }

        public String ConfigDir
        {
            get { return (string)GetValue(ConfigDirProperty); }
            // String.Equals treats two nulls as equal, so setting null on an already null
            // directory raises nothing.
            set { if (String.Equals(this.ConfigDir, value)) return; SetValue(ConfigDirProperty, value); OnPropertyChanged("ConfigDir"); }
        }

        public String InstallDir
        {
            get { return (string)GetValue(InstallDirProperty); }
            set { if (String.Equals(this.InstallDir, value)) return; SetValue(InstallDirProperty, value); OnPropertyChanged("InstallDir"); }
        }

        public bool IsContentEnabled
        {
            get { return (bool)GetValue(IsContentEnabledProperty); }
            set { if (this.IsContentEnabled == value) return; SetValue(IsContentEnabledProperty, value); OnPropertyChanged("IsContentEnabled"); }
        }

        public bool IsFilePathContentEnabled
        {
            get { return (bool)GetValue(IsFilePathContentEnabledProperty); }
            set { if (this.IsFilePathContentEnabled == value) return; SetValue(IsFilePathContentEnabledProperty, value); OnPropertyChanged("IsFilePathContentEnabled"); }
        }

        public bool IsPasswordContentEnabled
        {
            get { return (bool)GetValue(IsPasswordContentEnabledProperty); }
            set { if (this.IsPasswordContentEnabled == value) return; SetValue(IsPasswordContentEnabledProperty, value); OnPropertyChanged("IsPasswordContentEnabled"); }
        }

        public SettingsEditor()
        {
            InitializeComponent();
            // The handlers are attached after InitializeComponent, so PropertyGrid and
            // PropertyList already exist when they run.
            DataContextChanged += SettingsEditor_DataContextChanged;
            Loaded += SettingsEditor_Loaded;
        }

        private void SettingsEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // This is dynamic access: if the About feature or its configuration is missing, the
            // null-conditional chain yields null and both directories become null.
            dynamic apiConfig = UiConfig?.GetFeatureInstance("About")?.DataHubConfiguration;
            ConfigDir = apiConfig?.ConfigDir;
            InstallDir = apiConfig?.InstallDir;
        }

        private void SettingsEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast gives null if the first column's header is not a GridViewColumnHeader.
            GridViewColumnHeader header = PropertyGrid.Columns[0].Header as GridViewColumnHeader;
            // The items are sorted again by SortOrder, ascending, on every DataContext change, so
            // a new set of settings shows in its defined order.
            GridViewSort.ApplySort(PropertyList.Items, "SortOrder", PropertyList, header, System.ComponentModel.ListSortDirection.Ascending);
        }

        private void ContentPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ContentPresenter).HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            (sender as ContentPresenter).Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
            // Translates the presenter's content once it has loaded.
            RemoteConfig.PersistentWindow.TranslateControls(sender as ContentPresenter, false);
        }

        private void BSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the SettingsProperty that it edits.
            SettingsProperty p = (sender as FrameworkElement).Tag as SettingsProperty;
            var dlg = new VistaFolderBrowserDialog();
            if (!String.IsNullOrEmpty(p.Value))
            {
                // The dialog starts at the stored path with its placeholders expanded, e.g.
                // {config}\logs becomes ConfigDir followed by \logs.
                dlg.SelectedPath = RewritePlaceholders(p.Value);
            }

            if (dlg.ShowDialog() == true)
            {
                // Only an accepted dialog writes back, and the path is stored with the known
                // directories turned back into placeholders.
                p.Value = InsertPlaceholders(dlg.SelectedPath);
            }
        }

        private void BSelectFile_Click(object sender, RoutedEventArgs e)
        {
            SettingsProperty p = (sender as FrameworkElement).Tag as SettingsProperty;

            var dlg = new VistaOpenFileDialog();
            if (!String.IsNullOrEmpty(p.Data?.TemplateFolderName))
            {
                // TemplateFolderName is used as the dialog's filter string when it is set.
                dlg.Filter = p.Data.TemplateFolderName;
                dlg.AddExtension = true;
            }

            if (!String.IsNullOrEmpty(p.Value))
            {
                var path = RewritePlaceholders(p.Value);
                // Only the directory is used, so the dialog opens in the folder of the current
                // file.
                dlg.InitialDirectory = Path.GetDirectoryName(path);
            }

            // Single selection keeps FileName to one path.
            dlg.Multiselect = false;

            if (dlg.ShowDialog() == true)
            {
                p.Value = InsertPlaceholders(dlg.FileName);
            }
        }

        private void PBPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SettingsProperty p = (sender as FrameworkElement).Tag as SettingsProperty;
            // Each change writes the full password text to the property.
            p.Value = (sender as PasswordBox).Password;
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so the box is
        /// filled from the property when it loads.
        /// </summary>
        private void PBPassword_Loaded(object sender, RoutedEventArgs e)
        {
            SettingsProperty p = (sender as FrameworkElement).Tag as SettingsProperty;
            (sender as PasswordBox).Password = p.Value;
        }

        /// <summary>
        /// Returns null or empty input unchanged. With ConfigDir set to C:\Data, {config}\x.pem
        /// becomes C:\Data\x.pem. If a directory is null, String.Replace removes its placeholder
        /// instead.
        /// </summary>
        private string RewritePlaceholders(string value)
        {
            string result = value;
            if (!String.IsNullOrEmpty(result))
            {
                result = result.Replace("{config}", ConfigDir);
                result = result.Replace("{install}", InstallDir);
            }
            return result;
        }


        /// <summary>
        /// Empty directories are skipped because String.Replace throws on an empty search string.
        /// Matching is ordinal and case-sensitive, so a path that differs from ConfigDir only in
        /// letter case stays absolute. ConfigDir is replaced first: with ConfigDir C:\App\cfg and
        /// InstallDir C:\App, the path C:\App\cfg\a becomes {config}\a and not {install}\cfg\a.
        /// </summary>
        private string InsertPlaceholders(string value)
        {
            string result = value;
            if (!String.IsNullOrEmpty(result))
            {
                if (!String.IsNullOrEmpty(ConfigDir))
                    result = result.Replace(ConfigDir, "{config}");
                if (!String.IsNullOrEmpty(InstallDir))
                    result = result.Replace(InstallDir, "{install}");
            }
            return result;
        }

        /// <summary>
        /// Raises PropertyChanged for the given name when there are subscribers; each wrapper
        /// setter above calls it after a real change.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
