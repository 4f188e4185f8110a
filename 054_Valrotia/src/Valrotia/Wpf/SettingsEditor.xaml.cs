/*
 * Hosts a list of settings properties with a bindable UserData value. Each time the data context
 * changes, it queues an ascending sort of the list by SortOrder. The folder, file and password
 * handlers read the SettingsProperty stored in the sender's Tag and write the user's choice back
 * into its Value. Paths are expanded with RewritePlaceholders before a dialog opens and converted
 * back with InsertPlaceholders before they are stored.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Threading;
using Ookii.Dialogs.Wpf;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Cleaner implementation of the SettingsEditor than the one from OPC Data Hub's setup, and adding password editing
    /// </summary>
    public partial class SettingsEditor : INotifyPropertyChanged
    {
        #region Properties

        // Backing store
        private double lastColumnWidth;

        // PropertyChanged event handler
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// User data to display in the properties
        /// </summary>
        public object UserData
        {
            get { return GetValue(UserDataProperty); }
            set
            {
                // Skipping equal values, compared with object.Equals, stops listeners from being
                // told about a change that did not happen.
                if (Equals(UserData, value))
                    return;
                SetValue(UserDataProperty, value);
                OnPropertyChanged("UserData");
            }
        }

        /// <summary>
        ///     Gets or sets the last column width.
        /// </summary>
        /// <value>The last column width.</value>
        public double LastColumnWidth
        {
            get { return lastColumnWidth; }
            set
            {
                // This is exact double equality, so setting NaN always counts as a change, because
                // NaN never equals itself.
                if (lastColumnWidth == value)
                    return;
                lastColumnWidth = value;
                OnPropertyChanged("LastColumnWidth");
            }
        }

        #endregion

        /// <summary>
        /// Constructs a SettingsEditor
        /// </summary>
        public SettingsEditor()
        {
            InitializeComponent();

            // The handlers are attached after InitializeComponent, so the named controls they use
            // already exist.
            DataContextChanged += SettingsEditor_DataContextChanged;
            Loaded             += SettingsEditor_Loaded;
        }

        private void SettingsEditor_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Event Handlers

        private void SettingsEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The first column's header is read now and captured by the deferred sort below.
            GridViewColumnHeader header = PropertyGrid.Columns[0].Header as GridViewColumnHeader;
            // MVVM - IsVisible is not ready yet, so to get sorting functions - we have to postpone it a little bit
            this.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  // Because this runs through BeginInvoke, the sort happens after the current
                  // dispatcher work, once the list can be sorted.
                  GridViewSort.ApplySort(PropertyList.Items, "SortOrder", PropertyList, header, ListSortDirection.Ascending);
              }));
        }

        private void ContentPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            // Content control stretches along its content then
            (sender as ContentPresenter).HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch; //this helps expanding a custom editor horizontally .. beeing strected by default in the wpf control
            (sender as ContentPresenter).Margin = new Thickness(0, 0, 0, 0);

            // Translation runs after the alignment and margin are set, on the presenter's visual
            // tree.
            PluginClass.TranslateXamlTextByTree(sender as ContentPresenter);
        }

        private void BSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            // The row's SettingsProperty is carried in the button's Tag, so one handler serves
            // every folder row.
            SettingsProperty sproperty = (sender as FrameworkElement).Tag as SettingsProperty;
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
            if (!string.IsNullOrEmpty(sproperty.Value))
            {
                // A stored value may hold placeholders, so it is expanded into a real path before
                // the dialog opens.
                dialog.SelectedPath = PluginClass.RewritePlaceholders(sproperty.Value);
            }

            if (dialog.ShowDialog() == true)
            {
                // The chosen path is turned back into placeholder form, so the stored value keeps
                // its placeholders instead of the expanded path.
                sproperty.Value = PluginClass.InsertPlaceholders(dialog.SelectedPath);
            }
        }

        private void BSelectFile_Click(object sender, RoutedEventArgs e)
        {
            SettingsProperty sproperty = (sender as FrameworkElement).Tag as SettingsProperty;
            VistaOpenFileDialog dialog = new VistaOpenFileDialog();
            if (sproperty.Data != null)
            {
                // The filter is used only when Data is a FilePropertyData. With any other type the
                // conditional access gives a null filter.
                dialog.Filter = (sproperty.Data as FilePropertyData)?.Filter;
                dialog.AddExtension = true;
            }
            if (!string.IsNullOrEmpty(sproperty.Value))
            {
                string path = PluginClass.RewritePlaceholders(sproperty.Value);
                // The dialog opens in the folder of the current file, taken from the expanded
                // path.
                dialog.InitialDirectory = Path.GetDirectoryName(path);
            }
            dialog.Multiselect = false;

            if (dialog.ShowDialog() == true)
            {
                sproperty.Value = PluginClass.InsertPlaceholders(dialog.FileName);
            }
        }

        private void PBPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SettingsProperty sproperty = (sender as FrameworkElement).Tag as SettingsProperty;
            // Every edit copies the box's plain password text into the property's Value.
            sproperty.Value = (sender as PasswordBox).Password;
        }

        private void PBPassword_Loaded(object sender, RoutedEventArgs e)
        {
            // Seeding the box from the stored value on load also raises PasswordChanged, which
            // writes the same value back.
            SettingsProperty sproperty = (sender as FrameworkElement).Tag as SettingsProperty;
            (sender as PasswordBox).Password = sproperty.Value;
        }
        
        #endregion

        /// <summary>
        /// Notifies property changed
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
