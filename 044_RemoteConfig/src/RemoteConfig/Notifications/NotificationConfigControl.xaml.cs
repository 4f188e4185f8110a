/*
 * Edits the notification feature's configuration, which holds a list of action definitions and a
 * list of notifiers. Each item is changed through a modal dialog that works on a copy. The add,
 * edit and remove handlers act on SelectedAction or SelectedNotifier and change Config's
 * collections directly. An edit reaches the original only when the dialog returns true. Actions
 * are copied back into the original. Notifiers are copied back when the type is unchanged, or
 * replaced in the list by a new object when the type was switched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Valrotia.Wpf;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Notifications
{
    /// <summary>
    /// Interaction logic for NotificationConfigControl.xaml
    /// </summary>
    public partial class NotificationConfigControl : ConfigControlBase<NotificationsApiWrapper, Valrotia.NancyApi.Model.NotificationConfiguration, UiNotificationsConfig>
    {
        ActionDefinition _selectedAction;
        Notifier _selectedNotifier;

        public override string FeatureName => "Notifications";
        public override string TranslationDomain => "notification";

        public override void ResetConfiguration ( )
        {
            base.ResetConfiguration();

            // set the data context _after_ the reset
            LayoutRoot.DataContext = UiFeatureConfig.Config;
        }

        public override async Task<bool> RefreshConfiguration()
        {
            var result = await base.RefreshConfiguration();

            //set the data context _after_ the refresh
            LayoutRoot.DataContext = UiFeatureConfig.Config;

            return result;
        }

        public NotificationConfiguration Config => UiFeatureConfig.Config;


        public ActionDefinition SelectedAction
        {
            get => _selectedAction;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (Equals(_selectedAction, value)) return;
                _selectedAction = value;
                OnPropertyChanged();
            }
        }

        public Notifier SelectedNotifier
        {
            get => _selectedNotifier;
            set
            {
                if (Equals(_selectedNotifier, value)) return;
                _selectedNotifier = value;
                OnPropertyChanged();
            }
        }

        public NotificationConfigControl ( )
        {
            InitializeComponent();
            // Add custom property template for ScriptDefinitions
            PropertyItemTemplateSelector.Add("ScriptDefinition", typeof(DataTemplates));
            // Registers ScriptDefinition as a property type: a custom item template from
            // DataTemplates, plus converters where a value becomes text through ToString (null
            // stays null) and text becomes a new ScriptDefinition holding it as ScriptText.
            SettingType.Add("ScriptDefinition",
                (prop, value ) => value?.ToString(),
                ( prop, value ) => new ScriptDefinition() { ScriptText = value });
        }

        /// <summary>
        /// Runs ScriptActionDialog on a copy and copies the result back only when the dialog
        /// returns true, so cancelling leaves the action untouched. A null action returns false
        /// without showing anything, so BEdit_Click with no selection does nothing.
        /// </summary>
        async Task<bool> EditAction ( ActionDefinition action )
        {
            var result = false;
            if (action != null)
            {
                var dlg = new ScriptActionDialog(Config);
                var tmpAction = action.Copy();
                // The directory comes from the About feature's DataHubConfiguration; when that is
                // null, ConfigDir is null.
                dlg.ConfigDir = UiConfig.GetFeatureInstance("About").DataHubConfiguration?.ConfigDir;
                dlg.SetAction(tmpAction, this.UiConfig, FeatureApi);
                var tmpRes = await dlg.ShowDialog(this);
                if (tmpRes == true)
                {
                    action.CopyFrom(tmpAction);
                    result = true;
                }
            }
            return result;
        }

        private async void BAdd_Click ( object sender, RoutedEventArgs e )
        {
            // The new action starts with empty collections and a fresh Guid Id. It is added to
            // Config only when the dialog is confirmed, so cancelling discards it.
            var newAction = new ActionDefinition()
            {
                Name = "NewAction",
                PointDefinitions = new ObservableCollection<PointDefinition>(),
                ActionBindings = new ObservableCollection<ActionBinding>(),
                ActionStates = new ObservableCollection<ActionState>(),
                ExamplePointBindings = new ObservableCollection<PointBinding>(),
                Properties = new ObservableCollection<SettingsProperty>(),
                IsEnabled = true,
                Id = Guid.NewGuid().ToString(),
                ActionType = "Stateless"
            };

            if (await EditAction(newAction))
            {
                Config.ActionDefinitions.Add(newAction);
                SelectedAction = newAction;
            }
        }

        private async void BEdit_Click ( object sender, RoutedEventArgs e )
        {
            await EditAction(SelectedAction);
        }

        private void BRemove_Click ( object sender, RoutedEventArgs e )
        {
            if (SelectedAction != null)
            {
                Config.ActionDefinitions.Remove(SelectedAction);
            }
        }

        /// <summary>
        /// Returns null on cancel or for a null notifier. On OK with the type unchanged, the edits
        /// are copied into the passed object and that same object is returned. If the dialog
        /// switched the type, the dialog's new object is returned instead, and callers tell the two
        /// cases apart by reference.
        /// </summary>
        private Notifier EditNotifier ( Notifier notifier )
        {
            if (notifier != null)
            {
                var dlg = new NotifierDialog(Config);
                var tmpNotifier = notifier.Copy();
                dlg.SetNotifier(tmpNotifier);
                var res = dlg.ShowDialog();
                if (res == true)
                {
                    tmpNotifier = dlg.ResultNotifier;
                    if ( tmpNotifier.NotifierType == notifier.NotifierType )
                    {
                        notifier.CopyFrom(tmpNotifier);
                    }
                    else
                    {
                        notifier = tmpNotifier;
                    }
                }
                else
                {
                    // cancel, so return null
                    notifier = null;
                }
            }
            return notifier;
        }

        private void BAddNotifier_Click(object sender, RoutedEventArgs e)
        {
            // New notifiers start from a copy of the Email template. With no such template,
            // EditNotifier gets null and nothing is added; SingleOrDefault throws if more than one
            // Email template exists.
            var template = Config.NotifierTemplates.SingleOrDefault(x => x.NotifierType == "Email");
            var newNotifier = EditNotifier(template?.Copy());
            if (newNotifier != null)
            {
                Config.Notifiers.Add(newNotifier);
                SelectedNotifier = newNotifier;
            }
        }

        private void BEditNotifier_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNotifier != null)
            {
                var newNotifier = EditNotifier(SelectedNotifier);
                // A different reference means the type was switched, so the old entry is replaced,
                // and the replacement is appended at the end of Notifiers. Same-type edits were
                // already written into SelectedNotifier.
                if ( newNotifier != null && newNotifier != SelectedNotifier )
                {
                    Config.Notifiers.Remove(SelectedNotifier);
                    Config.Notifiers.Add(newNotifier);
                }
            }
        }

        private void BRemoveNotifier_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNotifier != null)
            {
                Config.Notifiers.Remove(SelectedNotifier);
            }
        }
    }

    public class NotificationsApiWrapper : NotificationsApi, IFeatureApi<NotificationConfiguration>
    {
        /// <summary>
        /// Lets NotificationsApi serve as the feature API type of the base control; it is built
        /// with a null Configuration.
        /// </summary>
        public NotificationsApiWrapper() : base( (Configuration)null ) { }
    }

}
