/*
 * Hosts one ModbusConfigControl and forwards Settings, Plugin and two operations to it.
 * GetCurrentConfiguration discards the returned object, but the checkbox states are still written
 * into the shared Settings.
 */
using System;
using System.Windows.Forms;

namespace Plugin_Modbus
{    
    public partial class ModbusConfigWindow : UserControl
    {
        public ModbusSettings Settings                        { get { return ConfigControl.Settings; } set { ConfigControl.Settings = value; } }
        public ModbusMain Plugin                              { get { return ConfigControl.Plugin; }   set { ConfigControl.Plugin = value; } }

        ModbusConfigControl ConfigControl;

        public ModbusConfigWindow()
        {
            InitializeComponent();
            // Created after InitializeComponent and anchored on all four sides so that it resizes
            // with this control.
            ConfigControl = new ModbusConfigControl();
            ConfigControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;            
            this.Controls.Add(ConfigControl);
        }

        public void GetCurrentConfiguration()  { ConfigControl.GetCurrentConfiguration();  }
        public void SetClientStatus(Guid clientId, string status)  { ConfigControl.SetClientStatus(clientId, status);  }
    }
}
