using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Loads the login form (DataHubConnection.xaml) into the element fields of DataHubConnection.cs and
    /// attaches its events, as the XAML compiler's code does (its own copy would declare the fields again).
    /// </summary>
    public partial class DataHubConnection : IComponentConnector
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/Valrotia;component/001_valrotia/src/valrotia/datahubwebview/datahubconnection.xaml", UriKind.Relative));
        }

        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    LayoutBorder = (Border)target;
                    return;
                case 2:
                    LayoutRoot = (Grid)target;
                    LayoutRoot.KeyDown += LayoutRoot_KeyDown;
                    return;
                case 3:
                    lblOrganization = (TextBlock)target;
                    return;
                case 4:
                    tbOrganization = (TextBox)target;
                    tbOrganization.GotFocus += tbOrganization_GotFocus;
                    tbOrganization.TextChanged += Credentials_TextChanged;
                    return;
                case 5:
                    lblUsername = (TextBlock)target;
                    return;
                case 6:
                    tbUsername = (TextBox)target;
                    tbUsername.GotFocus += tbUsername_GotFocus;
                    tbUsername.TextChanged += Credentials_TextChanged;
                    return;
                case 7:
                    lblPassword = (TextBlock)target;
                    return;
                case 8:
                    tbPassword = (PasswordBox)target;
                    tbPassword.GotFocus += tbPassword_GotFocus;
                    return;
                case 9:
                    ApplyButton = (Button)target;
                    ApplyButton.Click += ApplyButton_Click;
                    return;
            }
            _contentLoaded = true;
        }
    }
}
