using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RemoteConfig.Extras;
using RemoteConfig.Logging;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Email
{
    /// <summary>
    /// The email dialog's action list (the email configuration's EmailActions) with its Create,
    /// Modify and Delete buttons, in the manner of the logging ActionSelector.
    /// </summary>
    public class EmailActionSelector : SelectorPane
    {
        public event EventHandler<EmailAction> ActionSelected;
        public event EventHandler ActionCreate;
        public event EventHandler ActionModify;
        public event EventHandler ActionDelete;

        private readonly ExListView LVActions = new ExListView();

        public EmailActionSelector()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(MakeButton("Create", (s, e) => ActionCreate?.Invoke(this, e)));
            buttons.Children.Add(MakeButton("Modify", (s, e) => ActionModify?.Invoke(this, e)));
            buttons.Children.Add(MakeButton("Delete", (s, e) => ActionDelete?.Invoke(this, e)));
            DockPanel.SetDock(buttons, Dock.Bottom);

            LVActions.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("EmailActions.EmailActions"));
            // A cleared selection raises no event, so listeners keep the last action.
            LVActions.SelectionChanged += (s, e) =>
            {
                if (e.AddedItems.Count > 0)
                    ActionSelected?.Invoke(this, e.AddedItems[0] as EmailAction);
            };

            var panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(LVActions);
            Content = panel;
        }

        private static Button MakeButton(string text, RoutedEventHandler click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Selects the action in the list (and so reports it through ActionSelected).
        /// </summary>
        public void SetSelectedAction(EmailAction action)
        {
            LVActions.SelectedItem = action;
        }
    }
}
