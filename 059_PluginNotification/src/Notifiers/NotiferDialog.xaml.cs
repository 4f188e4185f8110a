/*
 * Code-behind for a WPF dialog that chooses a notifier type and edits its settings. The
 * constructor lists the plugin types carrying NotifierAttribute and restores the saved window
 * layout. SetNotifier has to run before the type combo changes, because the selection handler
 * reads ThisNotifier. It binds the notifier as DataContext and selects its type by Id. Picking a
 * different type builds a fresh notifier of that type, keeps the old name, and rebinds it through
 * SetNotifier. OK publishes the edited notifier as ResultNotifier; Cancel leaves it unset.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Valrotia;
using Valrotia.Historian;

using Valrotia.Wpf;

namespace Plugin_Notification.Notifiers
{
    /// <summary>
    /// Interaction logic for NotifierDialog.xaml
    /// </summary>
    public partial class NotifierDialog : PersistentWindow, INotifyPropertyChanged
    {
       #region Properties

       #region ResultNotifier Property
      /// <summary>
      /// Set only by the OK handler, so it stays null when the dialog is cancelled.
      /// </summary>
      public INotifier ResultNotifier
      {
         get => resultNotifier;
          private set
         {
            if (object.Equals(resultNotifier,value)) return;
            resultNotifier = value;
            this.OnPropertyChanged(nameof(ResultNotifier));
         }
      }
      #endregion

      #region ThisNotifier Property
      public INotifier ThisNotifier
      {
         get => thisNotifier;
          set
         {
            if (object.Equals(thisNotifier,value)) return;
            thisNotifier = value;
            this.OnPropertyChanged(nameof(ThisNotifier));
         }
      }
      #endregion

      #region SelectedNotifier Property
      public HistorianPluginType SelectedNotifier
      {
         get => selectedNotifier;
          set
         {
            if (object.Equals(selectedNotifier,value)) return;
            selectedNotifier = value;
            this.OnPropertyChanged(nameof(SelectedNotifier));
         }
      }
      #endregion

      #region NotifierTypes Property
      public ObservableCollection<HistorianPluginType> NotifierTypes
      {
         get => notifierTypes;
          set
         {
            if (object.Equals(notifierTypes,value)) return;
            notifierTypes = value;
            this.OnPropertyChanged(nameof(NotifierTypes));
         }
      }
		#endregion

		#endregion

		#region Constructors
		public NotifierDialog(NotificationMain owner)
        {
            // Owner here is the hiding field declared at the bottom, not Window.Owner; the Loaded
            // handler uses it to translate the XAML texts.
            Owner = owner;

            InitializeComponent();

            this.Loaded += NotifierDialog_Loaded;

            var pluginTypes = Valrotia.Historian.Historian.GetHistorianTypes(typeof(NotifierAttribute), false);
            this.NotifierTypes = new ObservableCollection<HistorianPluginType>(pluginTypes);

            this.SetWindowConfiguration(NotificationMain.Current.Config.WindowSettings, "NotifierDialog");
        }
        #endregion
        #region Event Handlers

        private void NotifierDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Owner.TranslateXamlText(this);
        }
        #endregion

        #region Public Methods

        public void SetNotifier(INotifier notifier)
        {
            this.ThisNotifier = notifier;
            DataContext = notifier;
            // Matched by Id against NotifierType; if there is no match, the selection becomes
            // null.
            this.SelectedNotifier = this.NotifierTypes.FirstOrDefault(x => x.Id == notifier.NotifierType);
        }
        #endregion

        #region Private Methods

        #region Event Handlers

        private void BOk_Click(object sender, RoutedEventArgs e) {
	        this.ResultNotifier = this.ThisNotifier;
	        this.DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CBNotifierTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Notifier item = null;

			// The Id check ignores the selection that SetNotifier itself makes, so rebinding does
			// not create yet another instance.
			if (this.SelectedNotifier is object && this.SelectedNotifier.Id != this.ThisNotifier.NotifierType)
            {
                item = Activator.CreateInstance(this.SelectedNotifier.Type) as Notifier;
                // Initialized with a null owner thread.
                item.Initialize(null);

                // Keeps the previous name when the current notifier is a Notifier, otherwise null.
                item.Name = this.ThisNotifier as Notifier is object ? (this.ThisNotifier as Notifier).Name : null;
                this.SetNotifier(item);
            }
        }
        #endregion

        #endregion

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copied to a local so that a handler removed after the null check is not invoked
			// through a null field.
			var e = PropertyChanged;
			if (e is object) e(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Fields
		private INotifier resultNotifier;
		private INotifier thisNotifier;
		private HistorianPluginType selectedNotifier;
		private ObservableCollection<HistorianPluginType> notifierTypes;
		/// <summary>
		/// The new modifier hides Window.Owner with the concrete NotificationMain type.
		/// </summary>
		private new NotificationMain Owner;
		#endregion
	}
}
