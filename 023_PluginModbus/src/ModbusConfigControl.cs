/*
 * A WinForms control that lists the master-side clients from ModbusSettings in a checked list view
 * and edits that settings object in place. Load fills the list, restores column widths, hooks the
 * column events and only then marks the control initialized; after that, assigning Settings
 * refills the list at once. Add and edit open a ClientConfigWindow semi-modally and apply their
 * changes inside the callback handed to it. Checkbox states reach Settings only when
 * GetCurrentConfiguration is called.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Plugin_Modbus
{
    public partial class ModbusConfigControl : UserControl
    {
        /// <summary>
        /// Stays false until Load finishes, so an earlier Settings assignment only stores the
        /// object and Load fills the list.
        /// </summary>
        bool _Initialized = false;
        ModbusSettings _Settings;
        public ModbusSettings Settings
        {
            get { return _Settings; }
            set 
            {
                _Settings = value;
                if (_Initialized)
                    InitCurrentConfiguration();
            }
        }

        public ModbusMain Plugin;

        public ModbusConfigControl()
        {
            InitializeComponent();
            this.Load += new EventHandler(ModbusConfigControl_Load);
        }

        /// <summary>
        /// Translation and form text go through Plugin, which must be set before Load runs.
        /// </summary>
        string _(string str)
        {
            return Plugin._(str);
        }

        void TranslateFormText(Control form)
        {
            Plugin.TranslateFormText(form);
        }
        private void LVSlaves_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            ModbusMain.SaveColumnWidths(LVSlaves, "modbus_slave_column");
        }
        private void LVSlaves_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            ModbusMain.SaveColumnWidths(LVSlaves, "modbus_slave_column");
        }

        private void ModbusConfigControl_Load(object sender, EventArgs e)
        {
            InitCurrentConfiguration();            
            
            // The column handlers are attached after this restore, so the restore itself does not
            // trigger saves.
            ModbusMain.RestoreColumnWidths(LVSlaves, "modbus_slave_column");
            LVSlaves.ColumnReordered  += new ColumnReorderedEventHandler(LVSlaves_ColumnReordered);
            LVSlaves.ColumnWidthChanged += new ColumnWidthChangedEventHandler(LVSlaves_ColumnWidthChanged);

            TranslateFormText(this);

            _Initialized = true;
        }

        /// <summary>
        /// Writes the checkbox states into the same Settings object and returns it; no copy is
        /// made.
        /// </summary>
        public ModbusSettings GetCurrentConfiguration()
        {
            Settings.ClientSettings.IsEnabled = CBEnableMaster.Checked;

            // Each row's Tag must be a ModbusClientSpec, or the as-cast yields null and this line
            // throws.
            foreach (ListViewItem lvi in LVSlaves.Items)
                (lvi.Tag as ModbusClientSpec).IsEnabled = lvi.Checked;

            return Settings;                   
        }

        public void InitCurrentConfiguration()
        {
            CBEnableMaster.Checked = Settings.ClientSettings.IsEnabled;            

            // Rows are rebuilt from scratch, one per entry in Clients, in list order.
            LVSlaves.Items.Clear();
            foreach (ModbusClientSpec spec in Settings.ClientSettings.Clients)
                UpdateClientSpec(spec);            

            foreach(ListViewItem item in LVSlaves.Items.Cast<ListViewItem>().Where(x=>!Settings.ClientSettings.Clients.Contains( x.Tag as ModbusClientSpec )))
                LVSlaves.Items.Remove(item);
        }

        /// <summary>
        /// Matches by reference, so an edited copy of a spec is not found; returns null when no row
        /// holds this spec.
        /// </summary>
        private ListViewItem FindListItem(ModbusClientSpec spec)
        {
            ListViewItem ret = null;
            foreach (ListViewItem item in LVSlaves.Items)
                if (item.Tag == spec)
                {
                    ret = item;
                    break;
                }
            return ret;
        }

        /// <summary>
        /// Creates the row when needed, then overwrites all six columns from the spec.
        /// </summary>
        void UpdateClientSpec(ModbusClientSpec spec)
        {
            ListViewItem item = FindListItem(spec);
            if (item==null)
            {
                item = new ListViewItem();
                item.Tag = spec;
                LVSlaves.Items.Add(item);
            }

            string host = spec.Host;            
            string pointCount = spec.PointCount.ToString();

            // A new row has only subitem 0 (its Text), so five subitems are added to make indexes
            // 1 to 5 valid for the assignments below.
            if (item.SubItems.Count<2)
            {
                item.SubItems.Add(host);                        
                item.SubItems.Add(spec.Port.ToString());
                item.SubItems.Add(pointCount);
                item.SubItems.Add(spec.DataDomain);
                item.SubItems.Add(spec.Status);
            }

            item.Text = spec.Name;                                
            item.SubItems[1].Text = host;            
            item.SubItems[2].Text = spec.Port.ToString();
            item.SubItems[3].Text = pointCount;
            item.SubItems[4].Text = spec.DataDomain;
            item.SubItems[5].Text = spec.Status;
            item.Checked          = spec.IsEnabled;
        }

        /// <summary>
        /// The changes are applied only when ShowDialogSemiModal invokes onOk.
        /// </summary>
        void ModifySlaveConfiguration(ModbusClientSpec spec, ExtensionMethods.Lambda onOk)
        {
            ClientConfigWindow window = new ClientConfigWindow(Settings);
            Plugin.SetWindowIcon(window);
            window.ClientSpec = spec;
            window.Plugin     = Plugin;
            window.ShowDialogSemiModal(this, onOk, null);
            TranslateFormText(window);
        }
        
        void BAddSlave_Click(object sender, EventArgs e)
        {            
            // A unique default name is generated before the dialog, but the spec joins Clients
            // only in the callback, so a cancelled dialog leaves Settings unchanged.
            ModbusClientSpec spec = new ModbusClientSpec();
            spec.Name             = Settings.GenerateUniqueName();
            ModifySlaveConfiguration(spec, () =>
            {                                
                Settings.ClientSettings.Clients.Add(spec);
                UpdateClientSpec(spec);
                Settings.InitializeUniqueNames();
            });            
        }
        
        void BEditSlave_Click(object sender, EventArgs e)
        {
            int idx = LVSlaves.SelectedIndices.Count>0 ? LVSlaves.SelectedIndices[0] : -1;
            if (idx!=-1)
            {
                ListViewItem item = LVSlaves.Items[idx];
                ModbusClientSpec spec = item.Tag as ModbusClientSpec;
                if (spec != null)
                {
                    // The dialog edits a copy; copying back into the original keeps its identity,
                    // so the row Tag and FindListItem still match it.
                    ModbusClientSpec newSpec = spec.Copy();
                    ModifySlaveConfiguration(newSpec, () =>
                    {                        
                        spec.Copy(newSpec);
                        UpdateClientSpec(spec);
                        Settings.InitializeUniqueNames();
                    });            
                }
            }
        }

        void BRemoveSlave_Click(object sender, EventArgs e)
        {            
            // After removal the same index is selected, or the last row if the removed one was
            // last: removing index 2 of 3 rows selects index 1.
            int idx = LVSlaves.SelectedIndices.Count>0 ? LVSlaves.SelectedIndices[0] : -1;
            if (idx!=-1)
            {
                Settings.ClientSettings.Clients.Remove(LVSlaves.Items[idx].Tag as ModbusClientSpec);                
                LVSlaves.Items.RemoveAt(idx);
                if (LVSlaves.Items.Count>0)
                    LVSlaves.SelectedIndices.Add(idx >= LVSlaves.Items.Count ? LVSlaves.Items.Count-1 : idx);
            }
        }
        /// <summary>
        /// Activating a row opens the same editor as the Edit button.
        /// </summary>
        private void LVSlaves_ItemActivate(object sender, EventArgs e)
        {
            BEditSlave_Click(sender, e);
        }

        /// <summary>
        /// The status is stored on the spec even when no row shows it; subitem 5 is the Status
        /// column.
        /// </summary>
        public void SetClientStatus(Guid clientId, string status)
        {
            var spec = Settings.ClientSettings.Clients.FirstOrDefault(x=>x.Id==clientId);
            if (spec != null)
            {
                var item = FindListItem(spec);
                spec.Status = status;
                if (item!=null)
                    item.SubItems[5].Text = status;
            }
        }

        /// <summary>
        /// Loading the chosen file is left entirely to Plugin.ReloadSettingsFile.
        /// </summary>
        private void BReloadConfig_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog()
            {
                CheckFileExists  = true,
                CheckPathExists  = true,
                DefaultExt       = ".cfg",
                FileName         = Path.GetFileName(Plugin.m_ConfigFile),
                InitialDirectory = Plugin.m_ConfigDir,
                Multiselect      = false,
                Title            = _("Import Modbus Configuration"),
                Filter           = _("Configuration Files|*.cfg|All Files|*.*"),
            };
            if (dlg.ShowDialog() == DialogResult.OK)
                Plugin.ReloadSettingsFile(dlg.FileName);
        }
    }
}
