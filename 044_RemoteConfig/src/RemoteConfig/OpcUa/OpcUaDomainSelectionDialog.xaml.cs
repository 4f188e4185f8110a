/*
 * Two WPF value converters turn a bound value into a visibility by comparing its text with the
 * converter parameter: one shows the element on a match, the other hides it. The dialog exposes a
 * change-notifying UiConfig property and closes with a true or false DialogResult.
 */
using System.Windows;

namespace RemoteConfig.OpcUa
{
    public class TokenTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var p = parameter as string;
            var v = value?.ToString();
            // The comparison ignores case, so value "Abc" with parameter "abc" gives Visible. If
            // the value or the parameter is null or empty, the method returns UnsetValue, so the
            // binding falls back to its FallbackValue or the property's default.
            if (!string.IsNullOrEmpty(p) && !string.IsNullOrEmpty(v))
            {
                return p.Equals(v, System.StringComparison.InvariantCultureIgnoreCase) ? Visibility.Visible : Visibility.Collapsed;
            }
            return System.Windows.DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way, so a two-way binding through this converter throws.
            throw new System.NotSupportedException();
        }
    }
    public class TokenTypeToInvisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var p = parameter as string;
            var v = value?.ToString();
            if (!string.IsNullOrEmpty(p) && !string.IsNullOrEmpty(v))
            {
                // The result is inverted: a match collapses the element and any other non-empty
                // value shows it.
                return p.Equals(v, System.StringComparison.InvariantCultureIgnoreCase) ? Visibility.Collapsed : Visibility.Visible;
            }
            return System.Windows.DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Interaction logic for OpcUaDomainSelectionDialog.xaml
    /// </summary>
    public partial class OpcUaDomainSelectionDialog : PersistentWindow
    {
        private UiConfig app = null;
        /// <summary>
        /// Assigning an equal instance (by Equals) raises no PropertyChanged.
        /// </summary>
        public UiConfig UiConfig { get => app; set { if (Equals(app, value)) return; app = value; OnPropertyChanged(); } }

        public override string TranslationDomain => "opcua";

        public OpcUaDomainSelectionDialog()
        {
            InitializeComponent();
            SetWindowConfiguration("OpcUaDomainSelectionDialogPosition");
        }


        #region Action Handlers


        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns true.
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
