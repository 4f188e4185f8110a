/*
 * Holds the user, group and permission list currently selected in a security configuration UI, and
 * raises a property change notification when any of them is given a different value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Valrotia.NancyApi.Model;
using System.Collections.ObjectModel;

namespace RemoteConfig.Security
{
    public class UiSecurityConfig : UiFeatureConfig<SecurityConfiguration>, INotifyPropertyChanged
    {
        private SecurityUser _selectedUser;
        private SecurityGroup _selectedGroup;
        private ObservableCollection<SecurityGroupPermission> _selectedPermissions;
        public SecurityUser SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                // Equal values, including both being null, return before anything is stored, so
                // listeners hear only real changes.
                if (Equals(_selectedUser, value))
                    return;
                _selectedUser = value;
                OnPropertyChanged("SelectedUser");
            }
        }
        public SecurityGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (Equals(_selectedGroup, value))
                    return;

                _selectedGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
        }
        /// <summary>
        /// Assigning a new collection raises a notification, but adding or removing items is
        /// reported only through the collection's own events.
        /// </summary>
        public ObservableCollection<SecurityGroupPermission> SelectedPermissions
        {
            get { return _selectedPermissions; }
            set
            {
                if (Equals(_selectedPermissions, value))
                    return;
                _selectedPermissions = value;
                OnPropertyChanged("SelectedPermissions");
            }
        }

        public UiSecurityConfig(){
            // Starts as an empty list, so readers get an empty collection rather than null before
            // any assignment.
            SelectedPermissions=new ObservableCollection<SecurityGroupPermission>();
        }
    }
}
