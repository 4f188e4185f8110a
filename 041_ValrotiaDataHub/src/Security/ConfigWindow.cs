/*
 * Hosts three buttons that each start a SecurityThread through the owning Plugin: one opens the
 * permission editor, and the other two reset either the default users and groups or the whole
 * permission database. Plugin must be assigned before any button is clicked, since every handler
 * and every translated message reads it. Both resets first check that no editor is open and then
 * ask the user to confirm with OK.
 */
using System;
using System.Windows.Forms;

namespace Valrotia.DataHub.Security
{
    public partial class ConfigWindow : UserControl
    {
        public SecurityMain Plugin;

        public ConfigWindow()
        {
            InitializeComponent();
        }
        #region Language Support
        /// <summary>
        /// Routes each message and caption through the plugin's translation method, so the text
        /// shown depends on Plugin's language support.
        /// </summary>
        string _(string x)
        {
            return Plugin._(x);
        }
        #endregion

        private void BConfigure_Click(object sender, EventArgs e)
        {
            // A click while an editor thread is already set does nothing, so at most one editor is
            // started from this button at a time.
            if (Plugin.ConfigThread == null)
            {
                var f = Plugin.InstantiateThread(typeof(SecurityThread), new SecurityThreadArg(Plugin, false, SecurityInitializeType.None)) as SecurityThread;
                Plugin.SetConfigurationThread(f);
            }
        }

        /// <summary>
        /// Returns true when an editor is open, after telling the user so; callers go ahead with a
        /// reset only on false.
        /// </summary>
        bool CheckForExistingEditor()
        {
            if (Plugin.ConfigThread != null)
            {
                MessageBox.Show(_("Please close the existing configuration window first."), _("Reset cannot proceed"), MessageBoxButtons.OK);
            }
            return Plugin.ConfigThread != null;
        }

        private void BResetDefaults_Click(object sender, EventArgs e)
        {
            if (!CheckForExistingEditor())
            {
                if (MessageBox.Show(_("Resetting the defaults will re-create default users and groups, \nbut will not delete groups and users that you have created.\n\nAre you sure you want to do this?"), _("Reset Default Users and Groups"), MessageBoxButtons.OKCancel)
                == DialogResult.OK)
                {
                    Plugin.InstantiateThread(typeof(SecurityThread),new SecurityThreadArg(Plugin, true, SecurityInitializeType.ResetDefaultUsersAndGroups));
                }
            }
        }

        private void BResetDatabase_Click(object sender, EventArgs e)
        {
            if (!CheckForExistingEditor())
            {
                if (MessageBox.Show(_("Resetting the database will delete all of the changes you have made\nand return the security database to the newly installed condition.\n\nAre you sure you want to do this?"), _("Reset All Users and Groups"), MessageBoxButtons.OKCancel)
                == DialogResult.OK)
                {
                    Plugin.InstantiateThread(typeof(SecurityThread), new SecurityThreadArg(Plugin, true, SecurityInitializeType.ResetEntirePermissionDatabase));
                }
            }
        }
    }

}
