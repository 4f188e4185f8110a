/*
 * Edits the security feature's users, groups and group permissions in a WPF control whose layout
 * is bound to the shared UiFeatureConfig. List selections are stored on UiFeatureConfig. Changing
 * the selected user or a membership checkbox recomputes that user's effective permissions from the
 * groups it belongs to. Adding a user gives it a membership row for each existing group. Adding a
 * group gives it an unchecked copy of each defined permission and adds a membership row to each
 * existing user. The reset buttons call the remote API and then copy the freshly fetched
 * configuration into the existing Config object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using RemoteConfig.Xlate;
using RestSharp;

namespace RemoteConfig.Security
{
    /// <summary>
    /// Interaction logic for SecurityConfigControl.xaml
    /// </summary>
    public partial class SecurityConfigControl : ConfigControlBase<SecurityApiWrapper, SecurityConfiguration, UiSecurityConfig>
    {
        public override string FeatureName
        {
            get { return "Security"; }
        }

        public override string TranslationDomain
        {
            get
            {
                return "security";
            }
        }

        public SecurityConfigControl()
        {
            InitializeComponent();

            // Handlers below change properties on this same UiFeatureConfig instance, so the
            // layout's bindings follow them.
            LayoutRoot.DataContext = UiFeatureConfig;
        }
        
        private void BApply_Click(object sender, RoutedEventArgs e)
        {
        }

        private void LVUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is kept. A cleared selection stores null, so the effective
            // permission list empties on the next recompute.
            if (e.AddedItems.Count > 0)
                UiFeatureConfig.SelectedUser = e.AddedItems[0] as SecurityUser;
            else
                UiFeatureConfig.SelectedUser = null;

            ComputeEffectivePermissions();
        }

        private void UserGroupSelection_Checked(object sender, RoutedEventArgs e)
        {
            // A membership checkbox decides whether a group counts, so the effective permissions
            // depend on it.
            ComputeEffectivePermissions();
        }

        /// <summary>
        /// Builds the union of checked permissions across the selected user's checked groups, in
        /// membership order. The first permission seen per PermissionID wins. Example: groups A
        /// (P1, P2) and B (P2, P3) both checked gives P1, P2 from A and P3 from B.
        /// </summary>
        void ComputeEffectivePermissions()
        {
            // Compute the effective permissions for the selected user
            var byPermId = new Dictionary<string, SecurityGroupPermission>();
            // A new collection is built each time and assigned whole, rather than editing the one
            // currently shown.
            var all = new ObservableCollection<SecurityGroupPermission>();

            if (UiFeatureConfig.SelectedUser != null)
            {
                foreach (var group in UiFeatureConfig.SelectedUser.Groups)
                {
                    if (group.IsSelected.Value)
                    {
                        // Memberships are matched to groups by ID. A membership whose group no
                        // longer exists contributes nothing.
                        var g = UiFeatureConfig.Config.Groups.FirstOrDefault(t => t.ID == group.GroupID);
                        if (g != null)
                        {
                            foreach (var p in g.Permissions)
                            {
                                if (p.IsSelected.Value)
                                {
                                    // A permission granted by several groups is listed once.
                                    if (!byPermId.ContainsKey(p.PermissionID))
                                    {
                                        byPermId.Add(p.PermissionID, p);
                                        all.Add(p);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            UiFeatureConfig.SelectedPermissions = all;
        }


        private void GroupPermissionSelection_Checked(object sender, RoutedEventArgs e)
        {

        }


        private void LVGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                UiFeatureConfig.SelectedGroup = e.AddedItems[0] as SecurityGroup;
            else
                UiFeatureConfig.SelectedGroup = null;
        }

        private void BRemoveUser_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedUser != null)
            {
               UiFeatureConfig.Config.Users.Remove(UiFeatureConfig.SelectedUser);
            }
        }

        /// <summary>
        /// Returns the MD5 hash as lowercase hex, two characters per byte, so always 32 characters;
        /// for example, byte 0x0A becomes "0a".
        /// </summary>
        string ToMd5(string s)
        {
            var bytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));

            StringBuilder sb = new StringBuilder();
            foreach (var b in bytes)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        /// <summary>
        /// Edits the user's name and, when a password is entered, sets its MD5 hash as the user's
        /// password. True on OK.
        /// </summary>
        bool EditUser(SecurityUser user, string windowTitle)
        {
            var d = new NewUserDialog(windowTitle);
            d.DataContext = user;
            if (d.ShowDialog() != true)
            {
                return false;
            }
            // An empty password field leaves the stored hash unchanged, so editing only the name
            // keeps the old password.
            if (!string.IsNullOrEmpty(d.Password))
            {
                user.Password = ToMd5(d.Password);
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the group dialog closes with OK.
        /// </summary>
        bool EditGroup(SecurityGroup group, string windowTitle)
        {
            var d = new NewGroupDialog(windowTitle);
            var ret = false;

            d.DataContext = group;
            if (d.ShowDialog().Value)
            {
                ret = true;
            }

            return ret;
        }

        private void BAddUser_Click(object sender, RoutedEventArgs e)
        {
            // The ID "-1" is a placeholder until the server assigns one.
            var newUser = new SecurityUser()
            {
                UserName = "",
                LoginCount = 0,
                Password = "",
                ID = "-1",
            };

            // On cancel the new user is discarded and nothing is added.
            if (EditUser(newUser, _("Add User")))
            {
                // Create new per-group permissions
                var groups = UiFeatureConfig.Config.Groups.Select(g => new SecurityUserGroupMembership(g.GroupName, g.ID, null, false));

                // One unchecked membership per existing group. These carry a null user ID, whereas
                // memberships added for existing users carry the user's ID.
                newUser.Groups = new ObservableCollection<SecurityUserGroupMembership>();
                foreach (var g in groups)
                    newUser.Groups.Add(g);

                UiFeatureConfig.Config.Users.Add(newUser);
            }
        }

        private void BRemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedGroup != null)
            {
                UiFeatureConfig.Config.Groups.Remove(UiFeatureConfig.SelectedGroup);
            }
        }

        private void BAddGroup_Click(object sender, RoutedEventArgs e)
        {
            var newGroup = new SecurityGroup()
            {
                GroupName = "",
                ID = "-1",
            };

            // On cancel the new group is discarded.
            if (EditGroup(newGroup, _("Add Group")))
            {
                // A group whose name is already in use is dropped without any message.
                if (!UiFeatureConfig.Config.Groups.Any(g => g.GroupName == newGroup.GroupName))
                {
                    // Create a clone of each permission, ignore ID
                    var newPermissions = UiFeatureConfig.Config.Permissions.Select(p =>  new SecurityGroupPermission("-1", p.PermName, p.CatName, p.ID, p.CategoryID, false, p.CombineType, p.DataType, null, p.Description));

                    // The cloned permissions all start unchecked.
                    newGroup.Permissions = new ObservableCollection<SecurityGroupPermission>();
                    foreach (var p in newPermissions)
                        newGroup.Permissions.Add(p);                 

                    // Save group
                    UiFeatureConfig.Config.Groups.Add(newGroup);

                    // Insert membership of this group to all existing users
                    foreach (var u in UiFeatureConfig.Config.Users)
                    {
                        // Each new membership uses newGroup.ID, which is still the placeholder
                        // "-1".
                        u.Groups.Add(new SecurityUserGroupMembership(newGroup.GroupName, newGroup.ID, u.ID, false));
                    }


                }
            }
        }

        private void BEditUser_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedUser != null)
            {
                // Whether the dialog was confirmed does not matter here, because nothing follows
                // the edit.
                EditUser(UiFeatureConfig.SelectedUser, _("Edit User"));
            }
        }

        private void BEditGroup_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedGroup != null)
            {
                // The name is captured before the dialog can change it, so memberships can be
                // found by their old copy.
                var oldName = UiFeatureConfig.SelectedGroup.GroupName;

                EditGroup(UiFeatureConfig.SelectedGroup, _("Edit Group"));

                // Make sure group name displays properly
                foreach (var u in UiFeatureConfig.Config.Users)
                {
                    // Membership rows hold a copy of the group name, so a rename must be pushed to
                    // them by ID and previous name.
                    var s = u.Groups.FirstOrDefault(g => g.GroupID == UiFeatureConfig.SelectedGroup.ID && g.GroupName == oldName);
                    // Matching on the old name as well as the ID keeps apart new groups that share
                    // the placeholder ID "-1". Example: group "7" renamed from "Ops" to "Admins"
                    // updates each user's membership with ID "7" and name "Ops".
                    if (s != null)
                    {
                        s.GroupName = UiFeatureConfig.SelectedGroup.GroupName;
                    }
                }

            }
        }

        /// <summary>
        /// After confirmation, the server resets its defaults first, then the configuration is
        /// fetched. CopyFrom fills the existing Config instance, so UiFeatureConfig keeps the same
        /// object.
        /// </summary>
        private async void BResetUsers_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(_("Resetting the defaults will re-create default users and groups, \nbut will not delete groups and users that you have created.\n\nAre you sure you want to do this?"), _("Reset Default Users and Groups"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                await UiConfig.MakeApiCall(() => FeatureApi.ResetDefaultsAsync());
                var c = await UiConfig.MakeApiCall(() => FeatureApi.GetConfigurationAsync());
                UiFeatureConfig.Config.CopyFrom(c);
            }
        }


        private async void BResetDatabase_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(_("Resetting the database will delete all of the changes you have made\nand return the security database to the newly installed condition.\n\nAre you sure you want to do this?"), _("Reset All Users and Groups"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The reset must finish before the fetch, or the fetched configuration could
                // predate it.
                await UiConfig.MakeApiCall(() => FeatureApi.ResetDatabaseAsync());

                var c = await UiConfig.MakeApiCall(() => FeatureApi.GetConfigurationAsync());
                UiFeatureConfig.Config.CopyFrom(c);

            }
        }

        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            TranslateMenu(sender);
        }

        private void TCUsersGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Translation is queued on the dispatcher at Xlate's priority instead of running
            // inside the selection change.
            Dispatcher.BeginInvoke(new Action(() => TranslateControls()), Xlate.Xlate.AsyncPriority);
        }
    }
}
