using System.ComponentModel;
using System.Windows.Forms;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// Settings dialog for the plugin: a double-click list view and text input inside two group
    /// boxes.
    /// </summary>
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

        /// <summary>
        /// The dialog reads and writes this object. The setter accepts any value, including null,
        /// without checks.
        /// </summary>
        public FieldgateSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public FieldgateConfig()
        {
        }

        /// <summary>
        /// The container may never have been created, so it is checked for null. The base class
        /// must still dispose the form's own handle and controls.
        /// </summary>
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
