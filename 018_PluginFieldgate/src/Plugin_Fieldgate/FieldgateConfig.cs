/*
 * Lets the user edit a FieldgateSettings object in place: the refresh-rate box, the list's check
 * boxes, Add, Remove and the property grid write straight into it and its Servers list.
 * ShowSettings rebuilds the list from Servers after each such change. Each list item keeps its
 * FieldgateServerSpec in Tag, so EditSelected can hand that object to the grid. Add and Remove use
 * settings without a null check, so Settings must be assigned first.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Plugin_Modbus;

namespace Plugin_Fieldgate
{
    public class FieldgateConfig : Form
    {
        private FieldgateSettings settings;
        private IContainer components;
        private DoubleClickListView listView1;
        private Button button1;
        private GroupBox groupBox1;
        private Button button2;
        private Button button3;
        private GroupBox groupBox2;
        private TextBox textBox1;
        private Label label1;
        private Label label2;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private PropertyGrid serverGrid;

        public FieldgateSettings Settings
        {
            get
            {
                return settings;
            }
            // Assigning replaces the object the form edits and refills every control from it.
            set
            {
                settings = value;
                ShowSettings();
            }
        }

        public FieldgateConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The refresh rate at the top, then the server list with its buttons and, below it,
        /// the fields of the server being edited.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            groupBox2 = new GroupBox { Text = "Polling", Dock = DockStyle.Top, Height = 56 };
            label1 = new Label { Text = "Refresh rate:", Left = 10, Top = 24, AutoSize = true };
            textBox1 = new TextBox { Name = "RefreshRate", Left = 110, Top = 20, Width = 80 };
            label2 = new Label { Text = "seconds", Left = 200, Top = 24, AutoSize = true };
            groupBox2.Controls.AddRange(new Control[] { label1, textBox1, label2 });

            groupBox1 = new GroupBox { Text = "Servers", Dock = DockStyle.Fill };
            columnHeader1 = new ColumnHeader { Text = "Url", Width = 300 };
            columnHeader2 = new ColumnHeader { Text = "Domain", Width = 120 };
            columnHeader3 = new ColumnHeader { Text = "Branch", Width = 100 };
            listView1 = new DoubleClickListView { Name = "Servers", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, CheckBoxes = true };
            listView1.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3 });
            button1 = new Button { Text = "Add", Name = "Add" };
            button2 = new Button { Text = "Edit", Name = "Edit" };
            button3 = new Button { Text = "Remove", Name = "Remove" };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 90, FlowDirection = FlowDirection.TopDown };
            buttons.Controls.AddRange(new Control[] { button1, button2, button3 });
            serverGrid = new PropertyGrid { Name = "Server", Dock = DockStyle.Bottom, Height = 200, ToolbarVisible = false };
            groupBox1.Controls.AddRange(new Control[] { listView1, buttons, serverGrid });

            Controls.Add(groupBox1);
            Controls.Add(groupBox2);
            Text = "Fieldgate";
            ClientSize = new System.Drawing.Size(640, 480);

            textBox1.TextChanged += (s, e) => {
                double rate;
                if (settings != null && double.TryParse(textBox1.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out rate))
                    settings.RefreshRate = rate;
            };
            listView1.ItemChecked += (s, e) => ((FieldgateServerSpec)e.Item.Tag).Enabled = e.Item.Checked;
            listView1.ItemActivate += (s, e) => EditSelected();
            button1.Click += (s, e) => {
                FieldgateServerSpec spec = new FieldgateServerSpec("http://", "Fieldgate") { Enabled = true };
                settings.Servers.Add(spec);
                ShowSettings();
                listView1.Items[listView1.Items.Count - 1].Selected = true;
                EditSelected();
            };
            button2.Click += (s, e) => EditSelected();
            button3.Click += (s, e) => {
                if (listView1.SelectedItems.Count > 0)
                {
                    settings.Servers.Remove((FieldgateServerSpec)listView1.SelectedItems[0].Tag);
                    ShowSettings();
                }
            };
            serverGrid.PropertyValueChanged += (s, e) => ShowSettings();
        }

        void EditSelected()
        {
            // Null when nothing is selected, which empties the grid.
            serverGrid.SelectedObject = listView1.SelectedItems.Count > 0 ? listView1.SelectedItems[0].Tag : null;
        }

        void ShowSettings()
        {
            if (settings == null)
                return;
            // Writing the text fires TextChanged, which parses it back into RefreshRate with the
            // same culture.
            textBox1.Text = settings.RefreshRate.ToString(CultureInfo.CurrentCulture);
            // Kept before the list is cleared so the server being edited is reselected after the
            // rebuild.
            object editing = serverGrid.SelectedObject;
            listView1.Items.Clear();
            foreach (FieldgateServerSpec spec in settings.Servers)
            {
                ListViewItem item = new ListViewItem(new string[] { spec.Url, spec.Domain, spec.Branch }) { Tag = spec, Checked = spec.Enabled };
                item.Selected = spec == editing;
                listView1.Items.Add(item);
            }
            // Drops the grid's object once it is no longer in Servers, as after Remove of the
            // server being edited.
            serverGrid.SelectedObject = settings.Servers.Contains(editing as FieldgateServerSpec) ? editing : null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
