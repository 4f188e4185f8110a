/*
 * Exposes the permission system's current user profile for data binding: when
 * PermissionsChangedHandler runs, it copies PermissionManagement.UserProfile and raises
 * PropertyChanged for "UserProfile" so bound views read the new value.
 */
using Valrotia.DataHub.Serialization;
using System.ComponentModel;

namespace Valrotia.DataHubWebView
{
    public class CurrentUserProfile : UserProfile, INotifyPropertyChanged
    {
        public UserProfile UserProfile
        {
            get { return m_UserProfile; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private UserProfile m_UserProfile;

        private void PermissionsChangedHandler(object sender, System.EventArgs e) {
            m_UserProfile = PermissionManagement.UserProfile;
            // With no subscribers the event is null, so notification is skipped.
            if (null != PropertyChanged) {
                PropertyChanged(this, new PropertyChangedEventArgs("UserProfile"));
            }
        }

    }
}
