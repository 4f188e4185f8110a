using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RemoteConfig.Security
{
    /// <summary>
    /// Edits a security group's name (its DataContext, a SecurityGroup) or, with a password box, a
    /// user's name and password (NewUserDialog). OK closes it with true.
    /// </summary>
    public class NewGroupDialog : PersistentWindow
    {
        protected readonly StackPanel Fields = new StackPanel { Margin = new Thickness(8) };

        public override string TranslationDomain => "security";

        public NewGroupDialog(string title) : this(title, "Group name:", "GroupName")
        {
        }

        protected NewGroupDialog(string title, string nameLabel, string namePath)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 320;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var name = new TextBox { Margin = new Thickness(4) };
            name.SetBinding(TextBox.TextProperty, new Binding(namePath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Fields.Children.Add(new Label { Content = nameLabel });
            Fields.Children.Add(name);
            var panel = new DockPanel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) });
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(Fields);
            Content = panel;
        }
    }

    /// <summary>
    /// Edits a security user's name (its DataContext, a SecurityUser) and asks for a new password;
    /// Password is the one entered (empty: unchanged).
    /// </summary>
    public class NewUserDialog : NewGroupDialog
    {
        private readonly PasswordBox PBPassword = new PasswordBox { Margin = new Thickness(4) };

        public string Password => PBPassword.Password;

        public NewUserDialog(string title) : base(title, "User name:", "UserName")
        {
            Fields.Children.Add(new Label { Content = "Password:" });
            Fields.Children.Add(PBPassword);
        }
    }
}
