/*
 * A Windows Forms dialog for editing one Modbus client connection, held in a ModbusClientSpec. On
 * Load, the spec's values are copied into the controls. While the user edits, each field's
 * Validating handler checks its own value and writes any problem to a shared error label. OK
 * parses and checks every field again, then writes all of them back into the same spec object.
 * Cancel turns validation off on every control so the dialog can close even while a field is
 * invalid. ClientSpec and Plugin must be set after construction and before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cet.IO.Protocols.Modbus;

namespace Plugin_Modbus
{
  public class ClientConfigWindow : Form
  {  
    /// <summary>
    /// Read in FillFromSpec when the form loads, so it must not be null by then. On OK, CopyToSpec
    /// assigns its fields directly rather than building a new spec.
    /// </summary>
    public ModbusClientSpec ClientSpec;
    /// <summary>
    /// Used only by TBName_Validating to check that a renamed connection stays unique.
    /// </summary>
    public ModbusSettings Settings;
    /// <summary>
    /// Handed to UCDataPoints at load time.
    /// </summary>
    public ModbusMain Plugin;
    private IContainer components;
    private Label label2;
    private GroupBox groupBox1;
    private TextBox TBPort;
    private Label label3;
    private TextBox TBHost;
    private TextBox TBRetryMs;
    private Label label4;
    private GroupBox groupBox2;
    private CheckBox CBCanWriteMultipleCoils;
    private CheckBox CBCanWriteSingleRegister;
    private CheckBox CBCanWriteMultipleRegisters;
    private CheckBox CBCanWriteSingleCoil;
    private GroupBox groupBox3;
    private Button BCancel;
    private Button BOk;
    private TextBox TBPollingRateMs;
    private Label label1;
    /// <summary>
    /// The one message area shared by all checks; each failing check overwrites it, and most
    /// Validated handlers clear it.
    /// </summary>
    private Label LErrorMessage;
    private TextBox TBDataDomain;
    private Label label5;
    private TextBox TBName;
    private Label label6;
    private CheckBox CBOneBasedBitAddressing;
    private CheckBox CBOneBasedAddressing;
    private CheckBox CBCanMaskWriteRegister;
    private GroupBox groupBox4;
    private CheckBox CBBitOrderReversed;
    /// <summary>
    /// Edits ClientSpec.UnitNumber; the label reads "Slave ID".
    /// </summary>
    private TextBox TBSlaveId;
    private Label label7;
    private PointMapConfigControl UCDataPoints;
    private TextBox TBMaxMessageLength;
    private Label label8;
    private TextBox TBTimeoutMs;
    private Label label9;
    /// <summary>
    /// Edits ClientSpec.IsShared.
    /// </summary>
    private CheckBox CBIsShared;
    /// <summary>
    /// Edits ClientSpec.SerializeTransactions.
    /// </summary>
    private CheckBox CBSerializeSocket;
    
    /// <summary>
    /// ClientSpec is not read here, so the caller can assign it between construction and showing
    /// the form.
    /// </summary>
    public ClientConfigWindow(ModbusSettings settings)
    {
      Settings = settings;
      InitializeComponent();

      this.Load += new EventHandler(this.ClientConfigWindow_Load);
      this.FormClosing += new FormClosingEventHandler(this.ClientConfigWindow_FormClosing);            
    }
    /// <summary>
    /// Uses the same keys that ClientConfigWindow_Load restores from; both places must change
    /// together.
    /// </summary>
    private void ClientConfigWindow_FormClosing(object sender, FormClosingEventArgs e)
    {
      ModbusMain.SaveWindowSize(this, "modbus_client_window");
      UCDataPoints.SaveColumnState("modbus_client_points");
    }
    
    
    /// <summary>
    /// FillFromSpec runs first, and it sets the address flags from the saved spec. Edit, add and
    /// add-range clicks all share one handler.
    /// </summary>
    private void ClientConfigWindow_Load(object sender, EventArgs e)
    {
      FillFromSpec();    
      UCDataPoints.Plugin = Plugin;        
      UCDataPoints.EditPointClicked += new System.EventHandler(UCDataPoints_AddPointClicked);                   
      UCDataPoints.AddPointClicked += new System.EventHandler(UCDataPoints_AddPointClicked);         
      UCDataPoints.AddRangeClicked += new System.EventHandler(UCDataPoints_AddPointClicked);
      ModbusMain.RestoreWindowSize(this, "modbus_client_window", false);
      UCDataPoints.RestoreColumnState("modbus_client_points");

    }

    /// <summary>
    /// Passes the live checkbox states, not ClientSpec's, so the point control sees addressing
    /// edits not yet saved. CBBitOrderReversed has no CheckedChanged handler, so a change to it
    /// reaches the control only through these clicks.
    /// </summary>
    private void UCDataPoints_AddPointClicked(object sender, EventArgs e)
    {
      UCDataPoints.SetAddressFlags
      (         
        CBOneBasedAddressing.Checked, 
        CBOneBasedBitAddressing.Checked, 
        CBBitOrderReversed.Checked
      );                
    }
    
    /// <summary>
    /// Numbers are shown as decimal text via ToString. The point list and address flags go to
    /// UCDataPoints last.
    /// </summary>
    private void FillFromSpec()
    {

      TBHost.Text = ClientSpec.Host;
      TBPort.Text = ClientSpec.Port.ToString();
      TBDataDomain.Text = ClientSpec.DataDomain;
      TBRetryMs.Text = ClientSpec.ConnectionRetryMs.ToString();
      TBTimeoutMs.Text = ClientSpec.ResponseTimeoutMs.ToString();
      TBPollingRateMs.Text = ClientSpec.PollingRateMs.ToString();      
      CBCanWriteMultipleCoils.Checked = ClientSpec.CanWriteMultipleCoils;
      CBCanWriteMultipleRegisters.Checked = ClientSpec.CanWriteMultipleRegisters;
      CBCanWriteSingleCoil.Checked = ClientSpec.CanWriteSingleCoil;
      CBCanWriteSingleRegister.Checked = ClientSpec.CanWriteSingleRegister;
      CBOneBasedAddressing.Checked = ClientSpec.OneBasedAddressing;
      CBOneBasedBitAddressing.Checked = ClientSpec.OneBasedBitAddressing;
      CBCanMaskWriteRegister.Checked = ClientSpec.CanMaskWriteRegister;
      CBBitOrderReversed.Checked = ClientSpec.BitOrderReversed;      
      TBName.Text = ClientSpec.Name;
      TBSlaveId.Text = ClientSpec.UnitNumber.ToString();  
      TBMaxMessageLength.Text = ClientSpec.MaxMessageLength.ToString();   
      CBIsShared.Checked = ClientSpec.IsShared;
      CBSerializeSocket.Checked = ClientSpec.SerializeTransactions;
      UCDataPoints.SetPoints(ClientSpec.Points);
      UCDataPoints.SetAddressFlags(ClientSpec.OneBasedAddressing, ClientSpec.OneBasedBitAddressing, ClientSpec.BitOrderReversed);
    }

    /// <summary>
    /// Each TryParse writes straight into a spec field, and a failed parse stores 0 there.
    /// BOk_Click runs its range checks before calling this. ReparentPoints is called after
    /// DataDomain already holds the new text.
    /// </summary>
    private void CopyToSpec()
    {            
      ClientSpec.Host = TBHost.Text;
      Int32.TryParse(TBPort.Text, out ClientSpec.Port);
      Int32.TryParse(TBRetryMs.Text, out ClientSpec.ConnectionRetryMs);
      Int32.TryParse(TBTimeoutMs.Text, out ClientSpec.ResponseTimeoutMs);
      Int32.TryParse(TBPollingRateMs.Text, out ClientSpec.PollingRateMs);      
      ClientSpec.CanWriteMultipleCoils = CBCanWriteMultipleCoils.Checked;
      ClientSpec.CanWriteMultipleRegisters = CBCanWriteMultipleRegisters.Checked;
      ClientSpec.CanWriteSingleCoil = CBCanWriteSingleCoil.Checked;
      ClientSpec.CanWriteSingleRegister = CBCanWriteSingleRegister.Checked;
      ClientSpec.DataDomain = TBDataDomain.Text;      
      ClientSpec.ReparentPoints();
      ClientSpec.Name = TBName.Text;
      ClientSpec.OneBasedAddressing = CBOneBasedAddressing.Checked;
      ClientSpec.OneBasedBitAddressing = CBOneBasedBitAddressing.Checked;
      ClientSpec.CanMaskWriteRegister = CBCanMaskWriteRegister.Checked;
      ClientSpec.BitOrderReversed = CBBitOrderReversed.Checked;            
      ClientSpec.IsShared = CBIsShared.Checked;
      ClientSpec.SerializeTransactions = CBSerializeSocket.Checked;
      Int32.TryParse(TBSlaveId.Text, out ClientSpec.UnitNumber);
      Int32.TryParse(TBMaxMessageLength.Text, out ClientSpec.MaxMessageLength);
    }

    /// <summary>
    /// Recurses through the whole control tree, so every nested text box inside the group boxes is
    /// covered too.
    /// </summary>
    private void DisableValidation(Control control)
    {
      control.CausesValidation = false;
      if (control.Controls != null)
      {
        foreach(Control child in control.Controls) 
        {
          DisableValidation(child);
        }
      }
    }

    /// <summary>
    /// Clearing CausesValidation on every control keeps a field whose Validating handler cancels
    /// from holding the form open while it closes.
    /// </summary>
    private void BCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      DisableValidation(this);
      this.Close();
    }
    
    /// <summary>
    /// The range checks read parsed copies of the fields, so CopyToSpec runs only once all pass.
    /// Checks stop at the first failure, show its message, and leave the form open.
    /// </summary>
    private void BOk_Click(object sender, EventArgs e)
    {
      bool ok = false;
      int unitNumber, port, retryMs, timeoutMs, pollMs, maxMessageLength;
      // A failed parse leaves 0. That falls below the port minimum of 1 and the length minimum of
      // 24, so blank text is rejected there. For slave ID, 0 is inside 0–255, so an empty slave ID
      // field is accepted as 0.
      Int32.TryParse(TBSlaveId.Text, out unitNumber);
      Int32.TryParse(TBPort.Text, out port);
      Int32.TryParse(TBRetryMs.Text, out retryMs);
      Int32.TryParse(TBTimeoutMs.Text, out timeoutMs);
      Int32.TryParse(TBPollingRateMs.Text, out pollMs);
      Int32.TryParse(TBMaxMessageLength.Text, out maxMessageLength);

      // Text checks run before the numeric ones, so order decides which message shows. For
      // example, with a blank host and port 0, only the host message appears.
      if (String.IsNullOrEmpty(TBHost.Text))
      {
        LErrorMessage.Text = "Host name cannot be blank";
        return;
      }                
      if (String.IsNullOrEmpty(TBDataDomain.Text))
      {
        LErrorMessage.Text = "Data domain name cannot be blank";
        return;
      }
      if (String.IsNullOrEmpty(TBName.Text))
      {
        LErrorMessage.Text = "Connection name cannot be blank";
        return;
      }
      // Matches IsEmptyStringCheck, which also rejects a colon in the data domain.
      if (TBDataDomain.Text.Contains(':'))
      {
        LErrorMessage.Text = "Data domain name cannot contain a colon character";
        return;
      }

      // 0xFF is 255, so any value that fits one byte passes.
      if (unitNumber < 0 || unitNumber > 0xFF)
      {
        LErrorMessage.Text = "Slave ID must be in the range of 0 - 255";
        return;
      }

      if (port < 1 || port > 65535)
      {
        LErrorMessage.Text = "Port number must be in the range 1 - 65535";
        return;
      }

      if (retryMs < ModbusClientSpec.MinimumRetryMs)
      {
        LErrorMessage.Text = string.Format("Retry delay must be {0} ms or more", ModbusClientSpec.MinimumRetryMs);
        return;
      }

      if (timeoutMs < ModbusClientSpec.MinimumResponseTimeout)
      {
        LErrorMessage.Text = string.Format("Response timeout must be {0} ms or more", ModbusClientSpec.MinimumResponseTimeout);
        return;
      }

      if (pollMs < ModbusClientSpec.MinimumPollMs)
      {
        LErrorMessage.Text = string.Format("Polling rate must be {0} ms or more", ModbusClientSpec.MinimumPollMs);
        return;
      }


      // Same inclusive bounds as TBMaxMessageLength_Validating: 260 passes and 261 fails. Keep the
      // two in step.
      if (maxMessageLength < 24 || maxMessageLength > 260)
      {
        LErrorMessage.Text = "Maximum message length must be in the range 24 - 260 bytes";
        return;
      }


      ok = true;
      
      if (ok)
      {        
        // Reached only after every check passes, so the spec is never partly updated by a rejected
        // form.
        CopyToSpec();
        DialogResult = DialogResult.OK;
        this.Close();
      }                         
    }

    /// <summary>
    /// Returns true when the value is invalid, so the result can go straight into e.Cancel. Both
    /// bounds are inclusive. For example, "70000" with the range 1–65535 fails the upper bound, and
    /// "abc" fails the parse.
    /// </summary>
    private bool IsInvalidNumberCheck(TextBox tb, int min, int max, string message)
    {
      int val;
      if (!Int32.TryParse(tb.Text, out val) || val < min || val > max)
      {
        LErrorMessage.Text = message;
        return true;
      }
      return false;
    }
    
    /// <summary>
    /// Returns true when the value is invalid. Only an exactly empty string counts as empty, so
    /// text of only spaces passes. The colon message is fixed and ignores the message argument.
    /// </summary>
    private bool IsEmptyStringCheck(TextBox tb, string message, bool allowColon)
    {
      if (tb.Text == "")
      {
        LErrorMessage.Text = message;        
        return true;
      }

      if (!allowColon && tb.Text.Contains(':'))
      {
        LErrorMessage.Text = "Domain and point names may not contain a colon character";
        return true;
      }

      return false;
    }



    /// <summary>
    /// Unlike the other Validated handlers, this one leaves LErrorMessage as it is.
    /// </summary>
    private void TBHost_Validated(object sender, EventArgs e)
    {
                  
    }

    /// <summary>
    /// Passes allowColon as true, so a colon is allowed in the host text.
    /// </summary>
    private void TBHost_Validating(object sender, CancelEventArgs e)
    {
      e.Cancel = IsEmptyStringCheck(TBHost, "Host name is a required field", true);
    }

    /// <summary>
    /// Validated fires only when Validating did not cancel, so the message clears once this field
    /// passes.
    /// </summary>
    private void TBRetryMs_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBRetryMs_Validating(object sender, CancelEventArgs e)
    {
      // Int32.MaxValue as the upper bound means only the minimum is enforced.
      e.Cancel = IsInvalidNumberCheck(TBRetryMs, ModbusClientSpec.MinimumRetryMs, Int32.MaxValue, 
        string.Format("Retry delay must be {0} ms or more", ModbusClientSpec.MinimumRetryMs));
    }

    private void TBTimeoutMs_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBTimeoutMs_Validating(object sender, CancelEventArgs e)
    {
      e.Cancel = IsInvalidNumberCheck(TBTimeoutMs, ModbusClientSpec.MinimumResponseTimeout, Int32.MaxValue, 
        string.Format("Timeout must be {0} ms or more", ModbusClientSpec.MinimumResponseTimeout));
    }


    private void TBPort_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBPort_Validating(object sender, CancelEventArgs e)
    {
      // Same 1–65535 bounds as the port check in BOk_Click.
      e.Cancel = IsInvalidNumberCheck(TBPort, 1, 65535, "Port number must be in the range of 1 to 65535");
    }

    private void TBPollingRateMs_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBPollingRateMs_Validating(object sender, CancelEventArgs e)
    {
      e.Cancel = IsInvalidNumberCheck(TBPollingRateMs, ModbusClientSpec.MinimumPollMs, Int32.MaxValue, 
        string.Format("Polling rate must be {0} ms or more", ModbusClientSpec.MinimumPollMs));
    }

    private void TBDataDomain_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBDataDomain_Validating(object sender, CancelEventArgs e)
    {
      // Passes allowColon as false, so a colon in the domain keeps focus in this box.
      e.Cancel = IsEmptyStringCheck(TBDataDomain, "Data domain is a required field", false);                              
    }

    private void TBSlaveId_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    /// <summary>
    /// When the text does not parse or lies outside 0–255, IsInvalidNumberCheck sets the message
    /// and returns true. Otherwise e.Cancel stays false.
    /// </summary>
    private void TBSlaveId_Validating(object sender, CancelEventArgs e)
    {
      int val;
      if (!Int32.TryParse(TBSlaveId.Text, out val) || val < 0 || val > 0xFF) {
        e.Cancel = IsInvalidNumberCheck(TBSlaveId, 0, 0xFF, "Slave ID must be in the range of 0 to 255");
      }
    }

    /// <summary>
    /// Passes both the current spec name and the new text to VerifyUniqueNameChange. TBName has no
    /// Validated handler, so this message stays until another field's Validated handler clears it.
    /// </summary>
    private void TBName_Validating(object sender, CancelEventArgs e)
    {
      if (!Settings.VerifyUniqueNameChange(ClientSpec.Name, TBName.Text))
      {
        LErrorMessage.Text = "Connection name must be unique";
        e.Cancel = true;
      }
    }

    private void TBMaxMessageLength_Validated(object sender, EventArgs e)
    {
      LErrorMessage.Text = "";
    }

    private void TBMaxMessageLength_Validating(object sender, CancelEventArgs e)
    {
      int val;
      if (!Int32.TryParse(TBMaxMessageLength.Text, out val) || val < 24 || val > 260) {
        LErrorMessage.Text = "Maximum message length must be between 24 and 260";
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Sends all three live flags, not just this one, so the control always holds a consistent set.
    /// </summary>
    private void CBOneBasedBitAddressing_CheckedChanged(object sender, EventArgs e)
    {
      UCDataPoints.SetAddressFlags
      (         
        CBOneBasedAddressing.Checked, 
        CBOneBasedBitAddressing.Checked, 
        CBBitOrderReversed.Checked
      );           
    }

    /// <summary>
    /// Same call as the bit-addressing handler, so toggling either checkbox refreshes the point
    /// control.
    /// </summary>
    private void CBOneBasedAddressing_CheckedChanged(object sender, EventArgs e)
    {
      UCDataPoints.SetAddressFlags
      (         
        CBOneBasedAddressing.Checked, 
        CBOneBasedBitAddressing.Checked, 
        CBBitOrderReversed.Checked
      );   
    }

    /// <summary>
    /// Disposes the designer component container, if one exists, before the base form's own
    /// cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls, places them in four group boxes and wires the Validating and Validated
    /// handlers. AcceptButton makes Enter run BOk_Click's checks, and CancelButton makes Escape
    /// take the cancel path. BCancel's CausesValidation is false, so clicking it does not first
    /// validate the focused field.
    /// </summary>
    private void InitializeComponent()
    {
      label2 = new Label();
      groupBox1 = new GroupBox();
      CBSerializeSocket = new CheckBox();
      CBIsShared = new CheckBox();
      TBName = new TextBox();
      TBHost = new TextBox();
      TBPort = new TextBox();
      TBRetryMs = new TextBox();
      label6 = new Label();
      label4 = new Label();
      label3 = new Label();
      groupBox2 = new GroupBox();
      TBTimeoutMs = new TextBox();
      label9 = new Label();
      CBCanWriteMultipleCoils = new CheckBox();
      CBCanWriteMultipleRegisters = new CheckBox();
      CBCanWriteSingleCoil = new CheckBox();
      CBCanWriteSingleRegister = new CheckBox();
      CBCanMaskWriteRegister = new CheckBox();
      TBPollingRateMs = new TextBox();
      TBSlaveId = new TextBox();
      TBMaxMessageLength = new TextBox();
      label7 = new Label();
      label8 = new Label();
      label1 = new Label();
      groupBox3 = new GroupBox();
      TBDataDomain = new TextBox();
      UCDataPoints = new PointMapConfigControl();
      label5 = new Label();
      BCancel = new Button();
      BOk = new Button();
      LErrorMessage = new Label();
      CBOneBasedAddressing = new CheckBox();
      CBOneBasedBitAddressing = new CheckBox();
      groupBox4 = new GroupBox();
      CBBitOrderReversed = new CheckBox();
      groupBox1.SuspendLayout();
      groupBox2.SuspendLayout();
      groupBox3.SuspendLayout();
      groupBox4.SuspendLayout();
      SuspendLayout();
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(6, 48);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(94, 13);
      label2.TabIndex = 1;
      label2.Text = "Host / IP Address:";
      // 
      // groupBox1
      // 
      groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      groupBox1.Controls.Add(CBSerializeSocket);
      groupBox1.Controls.Add(CBIsShared);
      groupBox1.Controls.Add(TBName);
      groupBox1.Controls.Add(TBHost);
      groupBox1.Controls.Add(TBPort);
      groupBox1.Controls.Add(TBRetryMs);
      groupBox1.Controls.Add(label6);
      groupBox1.Controls.Add(label4);
      groupBox1.Controls.Add(label3);
      groupBox1.Controls.Add(label2);
      groupBox1.Location = new System.Drawing.Point(12, 12);
      groupBox1.Name = "groupBox1";
      groupBox1.Size = new System.Drawing.Size(540, 152);
      groupBox1.TabIndex = 0;
      groupBox1.TabStop = false;
      groupBox1.Text = "Connection";
      // 
      // CBSerializeSocket
      // 
      CBSerializeSocket.AutoSize = true;
      CBSerializeSocket.Location = new System.Drawing.Point(30, 121);
      CBSerializeSocket.Name = "CBSerializeSocket";
      CBSerializeSocket.Size = new System.Drawing.Size(165, 17);
      CBSerializeSocket.TabIndex = 8;
      CBSerializeSocket.Text = "Serialize messages on socket";
      CBSerializeSocket.UseVisualStyleBackColor = true;
      // 
      // CBIsShared
      // 
      CBIsShared.AutoSize = true;
      CBIsShared.Location = new System.Drawing.Point(9, 98);
      CBIsShared.Name = "CBIsShared";
      CBIsShared.Size = new System.Drawing.Size(127, 17);
      CBIsShared.TabIndex = 4;
      CBIsShared.Text = "Share existing socket";
      CBIsShared.UseVisualStyleBackColor = true;
      // 
      // TBName
      // 
      TBName.Location = new System.Drawing.Point(160, 22);
      TBName.Name = "TBName";
      TBName.Size = new System.Drawing.Size(184, 20);
      TBName.TabIndex = 0;
      TBName.Validating += new CancelEventHandler(TBName_Validating);
      // 
      // TBHost
      // 
      TBHost.Location = new System.Drawing.Point(160, 45);
      TBHost.Name = "TBHost";
      TBHost.Size = new System.Drawing.Size(184, 20);
      TBHost.TabIndex = 1;
      TBHost.Validating += new CancelEventHandler(TBHost_Validating);
      TBHost.Validated += new EventHandler(TBHost_Validated);
      // 
      // TBPort
      // 
      TBPort.Location = new System.Drawing.Point(469, 45);
      TBPort.Name = "TBPort";
      TBPort.Size = new System.Drawing.Size(65, 20);
      TBPort.TabIndex = 2;
      TBPort.Validating += new CancelEventHandler(TBPort_Validating);
      TBPort.Validated += new EventHandler(TBPort_Validated);
      // 
      // TBRetryMs
      // 
      TBRetryMs.Location = new System.Drawing.Point(160, 68);
      TBRetryMs.Name = "TBRetryMs";
      TBRetryMs.Size = new System.Drawing.Size(74, 20);
      TBRetryMs.TabIndex = 3;
      TBRetryMs.Validating += new CancelEventHandler(TBRetryMs_Validating);
      TBRetryMs.Validated += new EventHandler(TBRetryMs_Validated);
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.Location = new System.Drawing.Point(6, 25);
      label6.Name = "label6";
      label6.Size = new System.Drawing.Size(38, 13);
      label6.TabIndex = 7;
      label6.Text = "Name:";
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new System.Drawing.Point(6, 71);
      label4.Name = "label4";
      label4.Size = new System.Drawing.Size(83, 13);
      label4.TabIndex = 5;
      label4.Text = "Retry Rate (ms):";
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(397, 48);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(29, 13);
      label3.TabIndex = 3;
      label3.Text = "Port:";

      groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      groupBox2.Controls.Add(TBTimeoutMs);
      groupBox2.Controls.Add(label9);
      groupBox2.Controls.Add(CBCanWriteMultipleCoils);
      groupBox2.Controls.Add(CBCanWriteMultipleRegisters);
      groupBox2.Controls.Add(CBCanWriteSingleCoil);
      groupBox2.Controls.Add(CBCanWriteSingleRegister);
      groupBox2.Controls.Add(CBCanMaskWriteRegister);
      groupBox2.Controls.Add(TBPollingRateMs);
      groupBox2.Controls.Add(TBSlaveId);
      groupBox2.Controls.Add(TBMaxMessageLength);
      groupBox2.Controls.Add(label7);
      groupBox2.Controls.Add(label8);
      groupBox2.Controls.Add(label1);
      groupBox2.Location = new System.Drawing.Point(12, 170);
      groupBox2.Name = "groupBox2";
      groupBox2.Size = new System.Drawing.Size(540, 150);
      groupBox2.TabIndex = 1;
      groupBox2.TabStop = false;
      groupBox2.Text = "Modbus Options";
      // 
      // TBTimeoutMs
      // 
      TBTimeoutMs.Location = new System.Drawing.Point(352, 122);
      TBTimeoutMs.Name = "TBTimeoutMs";
      TBTimeoutMs.Size = new System.Drawing.Size(74, 20);
      TBTimeoutMs.TabIndex = 9;
      TBTimeoutMs.Validating += new CancelEventHandler(TBTimeoutMs_Validating);
      TBTimeoutMs.Validated += new EventHandler(TBTimeoutMs_Validated);
      // 
      // label9
      // 
      label9.AutoSize = true;
      label9.Location = new System.Drawing.Point(266, 125);
      label9.Name = "label9";
      label9.Size = new System.Drawing.Size(70, 13);
      label9.TabIndex = 8;
      label9.Text = "Timeout (ms):";

      // 
      // CBCanWriteMultipleCoils
      // 
      CBCanWriteMultipleCoils.AutoSize = true;
      CBCanWriteMultipleCoils.Location = new System.Drawing.Point(9, 28);
      CBCanWriteMultipleCoils.Name = "CBCanWriteMultipleCoils";
      CBCanWriteMultipleCoils.Size = new System.Drawing.Size(194, 17);
      CBCanWriteMultipleCoils.TabIndex = 0;
      CBCanWriteMultipleCoils.Text = "Can write multiple coils (function 15)";
      CBCanWriteMultipleCoils.UseVisualStyleBackColor = true;
      // 
      // CBCanWriteMultipleRegisters
      // 
      CBCanWriteMultipleRegisters.AutoSize = true;
      CBCanWriteMultipleRegisters.Location = new System.Drawing.Point(269, 28);
      CBCanWriteMultipleRegisters.Name = "CBCanWriteMultipleRegisters";
      CBCanWriteMultipleRegisters.Size = new System.Drawing.Size(212, 17);
      CBCanWriteMultipleRegisters.TabIndex = 1;
      CBCanWriteMultipleRegisters.Text = "Can write multiple registers (function 16)";
      CBCanWriteMultipleRegisters.UseVisualStyleBackColor = true;
      // 
      // CBCanWriteSingleCoil
      // 
      CBCanWriteSingleCoil.AutoSize = true;
      CBCanWriteSingleCoil.Location = new System.Drawing.Point(9, 51);
      CBCanWriteSingleCoil.Name = "CBCanWriteSingleCoil";
      CBCanWriteSingleCoil.Size = new System.Drawing.Size(175, 17);
      CBCanWriteSingleCoil.TabIndex = 2;
      CBCanWriteSingleCoil.Text = "Can write single coil (function 5)";
      CBCanWriteSingleCoil.UseVisualStyleBackColor = true;
      // 
      // CBCanWriteSingleRegister
      // 
      CBCanWriteSingleRegister.AutoSize = true;
      CBCanWriteSingleRegister.Location = new System.Drawing.Point(269, 51);
      CBCanWriteSingleRegister.Name = "CBCanWriteSingleRegister";
      CBCanWriteSingleRegister.Size = new System.Drawing.Size(193, 17);
      CBCanWriteSingleRegister.TabIndex = 3;
      CBCanWriteSingleRegister.Text = "Can write single register (function 6)";
      CBCanWriteSingleRegister.UseVisualStyleBackColor = true;
      // 
      // CBCanMaskWriteRegister
      // 
      CBCanMaskWriteRegister.AutoSize = true;
      CBCanMaskWriteRegister.Location = new System.Drawing.Point(9, 74);
      CBCanMaskWriteRegister.Name = "CBCanMaskWriteRegister";
      CBCanMaskWriteRegister.Size = new System.Drawing.Size(197, 17);
      CBCanMaskWriteRegister.TabIndex = 4;
      CBCanMaskWriteRegister.Text = "Can mask write register (function 22)";
      CBCanMaskWriteRegister.UseVisualStyleBackColor = true;
      // 
      // TBPollingRateMs
      // 
      TBPollingRateMs.Location = new System.Drawing.Point(165, 98);
      TBPollingRateMs.Name = "TBPollingRateMs";
      TBPollingRateMs.Size = new System.Drawing.Size(74, 20);
      TBPollingRateMs.TabIndex = 5;
      TBPollingRateMs.Validating += new CancelEventHandler(TBPollingRateMs_Validating);
      TBPollingRateMs.Validated += new EventHandler(TBPollingRateMs_Validated);
      // 
      // TBSlaveId
      // 
      TBSlaveId.Location = new System.Drawing.Point(352, 98);
      TBSlaveId.Name = "TBSlaveId";
      TBSlaveId.Size = new System.Drawing.Size(74, 20);
      TBSlaveId.TabIndex = 6;
      TBSlaveId.Validating += new CancelEventHandler(TBSlaveId_Validating);
      TBSlaveId.Validated += new EventHandler(TBSlaveId_Validated);
      // 
      // TBMaxMessageLength
      // 
      TBMaxMessageLength.Location = new System.Drawing.Point(165, 122);
      TBMaxMessageLength.Name = "TBMaxMessageLength";
      TBMaxMessageLength.Size = new System.Drawing.Size(74, 20);
      TBMaxMessageLength.TabIndex = 7;
      TBMaxMessageLength.Validating += new CancelEventHandler(TBMaxMessageLength_Validating);
      TBMaxMessageLength.Validated += new EventHandler(TBMaxMessageLength_Validated);
      // 
      // label7
      // 
      label7.AutoSize = true;
      label7.Location = new System.Drawing.Point(266, 101);
      label7.Name = "label7";
      label7.Size = new System.Drawing.Size(51, 13);
      label7.TabIndex = 5;
      label7.Text = "Slave ID:";
      // 
      // label8
      // 
      label8.AutoSize = true;
      label8.Location = new System.Drawing.Point(6, 125);
      label8.Name = "label8";
      label8.Size = new System.Drawing.Size(141, 13);
      label8.TabIndex = 5;
      label8.Text = "Max message length (bytes):";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(6, 101);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(89, 13);
      label1.TabIndex = 5;
      label1.Text = "Polling Rate (ms):";
      // 
      // groupBox3
      // 
      groupBox3.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
      groupBox3.Controls.Add(TBDataDomain);
      groupBox3.Controls.Add(UCDataPoints);
      groupBox3.Controls.Add(label5);
      groupBox3.Location = new System.Drawing.Point(12, 402);
      groupBox3.Name = "groupBox3";
      groupBox3.Size = new System.Drawing.Size(540, 193);
      groupBox3.TabIndex = 3;
      groupBox3.TabStop = false;
      groupBox3.Text = "Data Points";
      // 
      // TBDataDomain
      // 
      TBDataDomain.Location = new System.Drawing.Point(160, 24);
      TBDataDomain.Name = "TBDataDomain";
      TBDataDomain.Size = new System.Drawing.Size(184, 20);
      TBDataDomain.TabIndex = 0;
      TBDataDomain.Validating += new CancelEventHandler(TBDataDomain_Validating);
      TBDataDomain.Validated += new EventHandler(TBDataDomain_Validated);
      // 
      // UCDataPoints
      // 
      UCDataPoints.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
      UCDataPoints.Location = new System.Drawing.Point(6, 50);
      UCDataPoints.Name = "UCDataPoints";
      UCDataPoints.Size = new System.Drawing.Size(528, 137);
      UCDataPoints.TabIndex = 2;
      
      // 
      // label5
      // 
      label5.AutoSize = true;
      label5.Location = new System.Drawing.Point(6, 27);
      label5.Name = "label5";
      label5.Size = new System.Drawing.Size(72, 13);
      label5.TabIndex = 7;
      label5.Text = "Data Domain:";
      // 
      // BCancel
      // 
      BCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
      BCancel.CausesValidation = false;
      BCancel.DialogResult = DialogResult.Cancel;
      BCancel.Location = new System.Drawing.Point(477, 601);
      BCancel.Name = "BCancel";
      BCancel.Size = new System.Drawing.Size(75, 23);
      BCancel.TabIndex = 5;
      BCancel.Text = "Cancel";
      BCancel.UseVisualStyleBackColor = true;
      BCancel.Click += new EventHandler(BCancel_Click);
      // 
      // BOk
      // 
      BOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
      BOk.Location = new System.Drawing.Point(396, 601);
      BOk.Name = "BOk";
      BOk.Size = new System.Drawing.Size(75, 23);
      BOk.TabIndex = 4;
      BOk.Text = "OK";
      BOk.UseVisualStyleBackColor = true;
      BOk.Click += new EventHandler(BOk_Click);
      // 
      // LErrorMessage
      // 
      LErrorMessage.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
      LErrorMessage.ForeColor = Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      LErrorMessage.Location = new System.Drawing.Point(18, 600);
      LErrorMessage.Name = "LErrorMessage";
      LErrorMessage.Size = new System.Drawing.Size(360, 33);
      LErrorMessage.TabIndex = 11;
      // 
      // CBOneBasedAddressing
      // 
      CBOneBasedAddressing.AutoSize = true;
      CBOneBasedAddressing.Location = new System.Drawing.Point(269, 19);
      CBOneBasedAddressing.Name = "CBOneBasedAddressing";
      CBOneBasedAddressing.Size = new System.Drawing.Size(177, 17);
      CBOneBasedAddressing.TabIndex = 1;
      CBOneBasedAddressing.Text = "Addresses start at 1 instead of 0";
      CBOneBasedAddressing.UseVisualStyleBackColor = true;      
      CBOneBasedAddressing.CheckedChanged += new EventHandler(CBOneBasedAddressing_CheckedChanged);

      // 
      // CBOneBasedBitAddressing
      // 
      CBOneBasedBitAddressing.AutoSize = true;
      CBOneBasedBitAddressing.Location = new System.Drawing.Point(9, 19);
      CBOneBasedBitAddressing.Name = "CBOneBasedBitAddressing";
      CBOneBasedBitAddressing.Size = new System.Drawing.Size(217, 17);
      CBOneBasedBitAddressing.TabIndex = 0;
      CBOneBasedBitAddressing.Text = "Bits within registers start at 1 instead of 0";
      CBOneBasedBitAddressing.UseVisualStyleBackColor = true;     
      CBOneBasedBitAddressing.CheckedChanged += new EventHandler(CBOneBasedBitAddressing_CheckedChanged);
      
      // groupBox4
      // 
      groupBox4.Controls.Add(CBOneBasedBitAddressing);
      groupBox4.Controls.Add(CBOneBasedAddressing);
      groupBox4.Controls.Add(CBBitOrderReversed);
      groupBox4.Location = new System.Drawing.Point(12, 326);
      groupBox4.Name = "groupBox4";
      groupBox4.Size = new System.Drawing.Size(534, 70);
      groupBox4.TabIndex = 2;
      groupBox4.TabStop = false;
      groupBox4.Text = "Addressing";
      // 
      // CBBitOrderReversed
      // 
      CBBitOrderReversed.AutoSize = true;
      CBBitOrderReversed.Location = new System.Drawing.Point(9, 42);
      CBBitOrderReversed.Name = "CBBitOrderReversed";
      CBBitOrderReversed.Size = new System.Drawing.Size(194, 17);
      CBBitOrderReversed.TabIndex = 2;
      CBBitOrderReversed.Text = "Bit 0 in register is most significant bit";
      CBBitOrderReversed.UseVisualStyleBackColor = true;
      // 
      // ClientConfigWindow
      // 
      AcceptButton = BOk;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = BCancel;
      ClientSize = new System.Drawing.Size(564, 636);
      Controls.Add(BOk);
      Controls.Add(BCancel);
      Controls.Add(groupBox4);
      Controls.Add(LErrorMessage);
      Controls.Add(groupBox3);
      Controls.Add(groupBox2);
      Controls.Add(groupBox1);
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(580, 621);
      Name = "ClientConfigWindow";
      ShowIcon = false;
      ShowInTaskbar = false;
      SizeGripStyle = SizeGripStyle.Hide;
      Text = "Connect to Modbus Slave";
      groupBox1.ResumeLayout(false);
      groupBox1.PerformLayout();
      groupBox2.ResumeLayout(false);
      groupBox2.PerformLayout();
      groupBox3.ResumeLayout(false);
      groupBox3.PerformLayout();
      groupBox4.ResumeLayout(false);
      groupBox4.PerformLayout();
      ResumeLayout(false);

    }
  }
}
