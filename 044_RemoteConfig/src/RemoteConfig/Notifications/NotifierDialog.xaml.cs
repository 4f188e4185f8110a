/*
 * Modal dialog that edits one Notifier and lets the user switch its type. SetNotifier binds the
 * window to the notifier and selects the matching entry of Config.NotifierTypes. Picking another
 * type replaces ThisNotifier with a copy of that type's template, keeping the name. OK publishes
 * ThisNotifier as ResultNotifier before closing, so the caller reads it after ShowDialog returns
 * true.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Notifications
{
    /// <summary>
    /// Interaction logic for NotifierDialog.xaml
    /// </summary>
    public partial class NotifierDialog : PersistentWindow
    {
        Notifier _resultNotifier;
        Notifier _thisNotifier;
        HistorianPluginType _selectedNotifier;
        NotificationConfiguration _config;
        ObservableCollection<HistorianPluginType> _notifierTypes;

        public Notifier ResultNotifier
        {
            get => _resultNotifier;
            private set
            {
                if (Equals(_resultNotifier, value)) return;
                _resultNotifier = value;
                OnPropertyChanged();
            }
        }

        public Notifier ThisNotifier
        {
            get => _thisNotifier;
            set
            {
                if (Equals(_thisNotifier, value)) return;
                _thisNotifier = value;
                OnPropertyChanged();
            }
        }

        public HistorianPluginType SelectedNotifier
        {
            get => _selectedNotifier;
            set
            {
                if (Equals(_selectedNotifier, value)) return;
                _selectedNotifier = value;
                OnPropertyChanged();
            }
        }

        public NotificationConfiguration Config
        {
            get => _config;
            set
            {
                if (Equals(_config, value)) return;
                _config = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<HistorianPluginType> NotifierTypes
        {
            get => _notifierTypes;
            set
            {
                if (Equals(_notifierTypes, value)) return;
                _notifierTypes = value;
                OnPropertyChanged();
            }
        }

        public NotifierDialog ( NotificationConfiguration config )
        {
            Config = config;
            InitializeComponent();
            NotifierTypes = Config.NotifierTypes;
            SetWindowConfiguration("NotifierDialog");
        }

        public void SetNotifier ( Notifier notifier )
        {
            ThisNotifier = notifier;
            DataContext = notifier;
            // SelectedNotifier is the type whose Id equals the notifier's NotifierType, or null if
            // none matches.
            SelectedNotifier = NotifierTypes.FirstOrDefault(x => x.Id == notifier.NotifierType);
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // ResultNotifier is set before DialogResult, which closes the dialog. It may be a
            // different object from the one passed to SetNotifier if the type was switched.
            ResultNotifier = ThisNotifier;
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CBNotifierTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Notifier newNotifier = null;
            // Acts only when the chosen type differs from the current notifier's type; selecting
            // the same type again keeps the edits.
            if ( SelectedNotifier != null && SelectedNotifier.Id != ThisNotifier.NotifierType )
            {
                // changed the notifier type in the dialog
                newNotifier = Config.NotifierTemplates.SingleOrDefault(x => x.NotifierType == SelectedNotifier.Id)?.Copy();
                // Without a template for the chosen type, the current notifier stays as it is.
                if ( newNotifier == null ) return;
                newNotifier.Name = ThisNotifier?.Name;
                // Rebinding replaces ThisNotifier, so values edited under the old type, other than
                // Name, are dropped. Setting SelectedNotifier again to the same type is skipped by
                // its Equals check.
                SetNotifier(newNotifier);
            }
        }
    }
}
