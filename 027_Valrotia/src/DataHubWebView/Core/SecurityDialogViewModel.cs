/*
 * Carries the fields of a security dialog: a user name, the current password, a new password and a
 * second entry of the new password. It is the model type that IUIManager.ShowSecurityDialog takes.
 * Each setter stores the value and raises a property-change notification only when the string
 * differs ordinally, so null and empty count as different values.
 */
namespace DataHubWebView.Core
{
    public class SecurityDialogViewModel : BaseDialogViewModel
    {
        private string username;
        private string currentPassword;
        private string newPassword;
        private string retypeNewPassword;
        
        public string Username
        {
            get { return this.username; }
            set
            {
                if (string.Equals(this.username, value)) return;
                this.username = value;

                this.OnPropertyChanged(nameof(Username));
            }
        }

        public string CurrentPassword
        {
            get { return this.currentPassword; }
            set
            {
                if (string.Equals(this.currentPassword, value)) return;
                this.currentPassword = value;

                this.OnPropertyChanged(nameof(CurrentPassword));
            }
        }

        public string NewPassword
        {
            get { return this.newPassword; }
            set
            {
                if (string.Equals(this.newPassword, value)) return;
                this.newPassword = value;

                this.OnPropertyChanged(nameof(NewPassword));
            }
        }

        /// <summary>
        /// This property only stores the second entry; this class never compares it with
        /// NewPassword.
        /// </summary>
        public string RetypeNewPassword
        {
            get { return this.retypeNewPassword; }
            set
            {
                if (string.Equals(this.retypeNewPassword, value)) return;
                this.retypeNewPassword = value;

                this.OnPropertyChanged(nameof(RetypeNewPassword));
            }
        }
    }
}
