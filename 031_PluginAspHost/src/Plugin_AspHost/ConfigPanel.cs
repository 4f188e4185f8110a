/*
 * Shows an AspHostConfig as an editable list. SetConfig fills the list view, the buttons and
 * checkboxes change rows in place, and ReadConfig builds a new AspHostConfig from the rows. Each
 * row keeps its AspUrl in Tag, and the IsInternal flag there decides whether the row may be
 * edited, removed, re-checked or saved back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Plugin_AspHost {
    public partial class ConfigPanel: Valrotia.ConfigurationHostControl {
        /// <summary>
        /// SetConfig stores this so the show-internal handler can add internal rows again later.
        /// That handler also writes ShowInternalUrls back onto this same object.
        /// </summary>
        private AspHostConfig Config;

        public ConfigPanel() {
            InitializeComponent();
        }

        public void SetConfig(AspHostConfig config) {
            ClearUrlList();
            // Config is assigned before the checkbox is set below, because changing
            // CBShowInternal.Checked raises CBShowInternal_CheckedChanged, which reads Config.
            Config = config;

            // Add all urls that are not internally handled
            foreach ( AspUrl u in config.Urls ) {
                AddUrlToList(u);
            }

            // Add urls that are handled internally
            if ( config.ShowInternalUrls ) {
                foreach ( AspUrl u in config.InternalUrls ) {
                    AddUrlToList(u);
                }
            }

            // Update the checkbox for showing/hiding internal urls
            CBShowInternal.Checked = config.ShowInternalUrls;
        }

        private void ClearUrlList() {
            this.LUrls.Items.Clear();
        }

        private void AddUrlToList(AspUrl url) {
            // Sub-items 0, 1 and 2 hold the URL, file and class, which match the column order and
            // the indexes that ReadConfig and BEdit_Click read. Checked is set before Tag, so
            // LUrls_ItemCheck can see a null Tag, and its null test allows for this.
            ListViewItem lvi = LUrls.Items.Add(url.Url);
            lvi.SubItems.Add(url.Filename);
            lvi.SubItems.Add(url.Classname);
            lvi.Checked = url.Active;
            lvi.Tag = url;
        }

        public AspHostConfig ReadConfig() {
            var config = new AspHostConfig();

            // Add only the urls that are not internally handled
            foreach ( ListViewItem lvi in this.LUrls.Items ) {
                // The values come from the row texts and check state, not from the Tag, so the
                // text edits made by BEdit_Click are saved.
                if ((lvi.Tag as AspUrl).IsInternal == false)
                    config.AddUrl(lvi.SubItems[0].Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text, lvi.Checked, false);
            }

            config.ShowInternalUrls = CBShowInternal.Checked;

            return config;
        }

        private void BAdd_Click(object sender, EventArgs e) {
            var url = new UrlEditor();
            if ( url.ShowDialog() == DialogResult.OK ) {
                AddUrlToList(new AspUrl(url.Url, url.Filename, url.Classname, true, false));
            }
        }

        private void BEdit_Click(object sender, EventArgs e) {
            if ( LUrls.SelectedItems.Count > 0 ) {
                var lvi = LUrls.SelectedItems[0];
                // Internal rows can't be edited. The dialog opens with the row's current texts,
                // and Cancel leaves them unchanged.
                if ( (lvi.Tag as AspUrl).IsInternal == false) {
                    var url = new UrlEditor();
                    url.SetUrl(lvi.SubItems[0].Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text);
                    if ( url.ShowDialog() == DialogResult.OK ) {
                        lvi.SubItems[0].Text = url.Url;
                        lvi.SubItems[1].Text = url.Filename;
                        lvi.SubItems[2].Text = url.Classname;
                    }
                }
            }
        }

        private void LUrls_DoubleClick(object sender, EventArgs e) {
            if ( LUrls.SelectedItems.Count > 0 ) {
                var lvi = LUrls.SelectedItems[0];
                // The toggle also passes through LUrls_ItemCheck, which undoes it on internal
                // rows.
                lvi.Checked = ! lvi.Checked;
                BEdit_Click(sender, e);
            }
        }

        private void BRemove_Click(object sender, EventArgs e) {
            if ( LUrls.SelectedItems.Count > 0 ) {
                var lvi = LUrls.SelectedItems[0];
                if ((lvi.Tag as AspUrl).IsInternal == false)
                    LUrls.Items.Remove(lvi);
            }
        }

        private void BLoad_Click(object sender, EventArgs e) {

        }

        private void BUnload_Click(object sender, EventArgs e) {

        }

        private void CBShowInternal_CheckedChanged(object sender, EventArgs e) {
            // Only the internal items are removed and added again from Config, so the other
            // current list items stay as they are.
            Config.ShowInternalUrls = (sender as CheckBox).Checked;
            // Working from the end means RemoveAt never shifts rows that have not been visited
            // yet.
            for ( int i = LUrls.Items.Count - 1; i >= 0; i-- ) {
                if ( (LUrls.Items[i].Tag as AspUrl).IsInternal )
                    LUrls.Items.RemoveAt(i);
            }
            if ( Config.ShowInternalUrls ) {
                foreach ( AspUrl u in Config.InternalUrls ) {
                    AddUrlToList(u);
                }
            }
        }

        private void LUrls_ItemCheck(object sender, ItemCheckEventArgs e) {
            var url = LUrls.Items[e.Index].Tag as AspUrl;
            if ( url != null && url.IsInternal ) {
                // This locks internal rows to their Active value. For example, unchecking one
                // whose Active is true sets NewValue back to Checked.
                e.NewValue = url.Active ? CheckState.Checked : CheckState.Unchecked;
            }
        }
    }
}
