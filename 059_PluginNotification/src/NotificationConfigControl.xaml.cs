/*
 * Hosts the plugin's configuration page, which edits a copy of the notification settings that it
 * binds as its data source. Buttons add, edit and remove action definitions and notifiers. Each
 * edit goes through a dialog that works on a copy and writes back only when the dialog returns
 * true. The Selected properties and the other setters raise PropertyChanged so the XAML bindings
 * follow them.
 */
namespace Plugin_Notification
{
#region Framework
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Newtonsoft.Json;
    using Valrotia;
using Scripting;
using Valrotia.Wpf;
using Plugin_Notification.Notifiers;
using System.Windows.Interop;
#endregion

    /// <summary>
    /// Interaction logic for NotificationConfigControl.xaml
    /// </summary>
    public partial class NotificationConfigControl : UserControl, INotifyPropertyChanged
    {
        private HwndSource _ParentContainer;
        private NotificationMain _Owner;
        private NotificationConfig _Config;
        private ActionDefinition _SelectedAction;
        private INotifier _SelectedNotifier;

        /// <summary>
        /// Raised through OnPropertyChanged by each property setter below, and only when the new
        /// value differs by Object.Equals, so assigning the same value does not refresh bindings.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public HwndSource ParentContainer
        {
            get { return _ParentContainer; }
            set
            {
                if (Object.Equals(_ParentContainer, value))
                    return;
                _ParentContainer = value;
                OnPropertyChanged(nameof(ParentContainer));
            }
        }

        public NotificationMain Owner
        {
            get { return _Owner; }
            // Owner and Config are assigned only by the constructor; the private setters still
            // notify bindings.
            private set
            {
                if (Object.Equals(_Owner, value))
                    return;
                _Owner = value;
                OnPropertyChanged(nameof(Owner));
            }
        }

        public NotificationConfig Config
        {
            get { return _Config; }
            private set
            {
                if (Object.Equals(_Config, value))
                    return;
                _Config = value;
                OnPropertyChanged(nameof(Config));
            }
        }

        /// <summary>
        /// Holds the action picked in the page; adding an action selects it, and the edit and
        /// remove handlers act on whatever is held here.
        /// </summary>
        public ActionDefinition SelectedAction
        {
            get { return _SelectedAction; }
            set
            {
                if (Object.Equals(_SelectedAction, value))
                    return;
                _SelectedAction = value;
                OnPropertyChanged(nameof(SelectedAction));
            }
        }

        public INotifier SelectedNotifier
        {
            get { return _SelectedNotifier; }
            set
            {
                if (Object.Equals(_SelectedNotifier, value))
                    return;
                _SelectedNotifier = value;
                OnPropertyChanged(nameof(SelectedNotifier));
            }
        }


        /// <summary>
        /// Script settings open in the templates of DataTemplates. Registered with the page and not
        /// on activation, so the plugin runs where WPF is missing.
        /// </summary>
        static NotificationConfigControl()
        {
            // A static constructor runs once, before the first instance is built, so the template
            // key is registered before any page loads its XAML.
            PropertyItemTemplateSelector.Add(Plugin_Notification.Constants.ScriptDefinitionTemplate, typeof(DataTemplates));
        }

        public NotificationConfigControl(NotificationMain owner, NotificationConfig config)
        {
            Owner = owner;
            // Config is the copy built in the owner's OnInitConfig, so edits made here do not
            // reach the live configuration until they are applied.
            Config = config;
            InitializeComponent();
            this.DataContext = Config;

            // Translation waits for Loaded, so it runs once the visual tree built by
            // InitializeComponent is in place.
            Loaded += new RoutedEventHandler(NotificationConfigControl_Loaded);
        }

        private void NotificationConfigControl_Loaded(object sender, RoutedEventArgs e)
        {
            Owner.TranslateXamlText(this);
        }

        /// <summary>
        /// The dialog edits a copy, and changes are copied into the original only when the dialog
        /// returns true. A null action or a cancelled dialog returns false and leaves the original
        /// untouched.
        /// </summary>
        private async Task<bool> EditAction(ActionDefinition action)
        {
            bool result = false;
            if (action != null)
            {
                ScriptActionDialog dlg = new ScriptActionDialog(this.Owner);
                ActionDefinition tmpAction = action.Copy();
                dlg.SetAction(tmpAction);

                // The page sits in an ElementHost, whose visual root is no Control: the page's own
                // HwndSource owns the dialog.
                bool? dlgres = await dlg.ShowDialog(this, (HwndSource)PresentationSource.FromVisual(this));
                if (dlgres == true)
                {
                    action.CopyFrom(tmpAction);
                    result = true;
                }
            }
            return result;
        }


        private async void BAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new action joins the list only if its first edit is confirmed; cancelling
            // discards it.
            ActionDefinition newAction = new ActionDefinition() { Name = "NewAction" };
            if (await EditAction(newAction))
            {
                Config.ActionDefinitions.Add(newAction);
                this.SelectedAction = newAction;
            }
        }

        private async void BEdit_Click(object sender, RoutedEventArgs e)
        {
            // The result is not needed because a confirmed edit has already been copied into the
            // selected action in place; a null selection does nothing.
            await EditAction(SelectedAction);
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedAction != null)
            {
                Config.ActionDefinitions.Remove(this.SelectedAction);
            }
        }

        /// <summary>
        /// Returns the original notifier updated in place when the dialog keeps its type, the
        /// dialog's own object when the type was changed, and null when the dialog is cancelled.
        /// Callers tell a replacement from an in-place edit by comparing the result with the input.
        /// </summary>
        private INotifier EditNotifier(INotifier notifier)
        {
            if (notifier != null)
            {
                Notifiers.NotifierDialog dlg = new Notifiers.NotifierDialog(Owner);
                INotifier workNotifier = notifier.Copy();
                dlg.SetNotifier(workNotifier);

                bool? dlgres = dlg.ShowDialog();
                if (dlgres == true)
                {
                    workNotifier = dlg.ResultNotifier;
                    // With the same type, the fields are copied back so the object already in
                    // Config.Notifiers keeps its identity. With another type, the dialog's object
                    // is returned in its place.
                    if (workNotifier.NotifierType == notifier.NotifierType)
                    {
                        notifier.CopyFrom(workNotifier);
                    }
                    else
                    {
                        notifier = workNotifier;
                    }
                }
                else
                {
                    // Null signals a cancellation to both callers.
                    notifier = null;
                }
            }
            return notifier;
        }

        private void BAddNotifier_Click(object sender, RoutedEventArgs e)
        {
            // Every new notifier starts as an email notifier; if the dialog switches its type,
            // EditNotifier returns the dialog's object instead of this one.
            Notifiers.EmailNotifier notifier = new Notifiers.EmailNotifier();
            notifier.Initialize(null);
            INotifier workNotifier = EditNotifier(notifier);
            if (workNotifier != null)
            {
                Config.Notifiers.Add(workNotifier as Notifier);
                this.SelectedNotifier = workNotifier;
            }
        }

        private void BEditNotifier_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNotifier != null)
            {
                INotifier newNotifier = EditNotifier(SelectedNotifier);
                // A different object means the type was changed, so the old entry is swapped out.
                // The replacement is appended at the end and so moves position in the list. An
                // in-place edit or a cancel leaves the list as it was.
                if ((newNotifier != null) && (newNotifier != SelectedNotifier))
                {
                    Config.Notifiers.Remove(SelectedNotifier as Notifier);
                    Config.Notifiers.Add(newNotifier as Notifier);
                }
            }
        }

        private void BRemoveNotifier_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedNotifier != null)
            {
                Config.Notifiers.Remove(this.SelectedNotifier as Notifier);
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot make the invocation hit null.
            var tmp = PropertyChanged;
            if (tmp != null)
            {
                tmp(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
