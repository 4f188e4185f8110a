/*
 * Code-behind for a persistent dialog that exposes a configuration directory and an installation
 * directory as bindable dependency properties, and closes with an accept or cancel result. The
 * constructor loads the XAML and then applies the window settings stored under the dialog's key.
 * The OK and Cancel handlers only set DialogResult, which closes the window when it was shown
 * modally.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace RemoteConfig.InfluxDB
{
    /// <summary>
    /// Interaction logic for InfluxServerDialog.xaml
    /// </summary>
    public partial class InfluxServerDialog : PersistentWindow
    {
        #region Properties

        /// <summary>
        /// These are the translation domains the base window reads, and a new array is built on
        /// each read.
        /// </summary>
        public override IEnumerable<string> TranslationDomains
        {
            get { return new [] { "generalhistorian", "datahubgui" }; }
        }

        public static readonly DependencyProperty ConfigDirProperty = DependencyProperty.Register("ConfigDir", typeof(string), typeof(InfluxServerDialog), null);
        public string ConfigDir
        {
            get { return (string)GetValue(ConfigDirProperty); }
            set
            {
                // An ordinal comparison skips redundant writes, so PropertyChanged fires only on a
                // real change. Setting null over null is skipped as well.
                if (string.Equals(ConfigDir, value, StringComparison.Ordinal))
                    return;
                SetValue(ConfigDirProperty, value);
                OnPropertyChanged("ConfigDir");
            }
        }

        public static readonly DependencyProperty InstallDirProperty = DependencyProperty.Register("InstallDir", typeof(string), typeof(InfluxServerDialog), null);
        public string InstallDir
        {
            get { return (string)GetValue(InstallDirProperty); }
            set
            {
                if (string.Equals(InstallDir, value, StringComparison.Ordinal))
                    return;
                SetValue(InstallDirProperty, value);
                OnPropertyChanged("InstallDir");
            }
        }

        #endregion

        #region Construction

        public InfluxServerDialog()
        {
            InitializeComponent();
            SetWindowConfiguration("InfluxServerDialog");
        }
        #endregion

        #region UI Event Handlers
        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
