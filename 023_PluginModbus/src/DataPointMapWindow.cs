/*
 * Edits one Modbus point or range map in a modal dialog. Load fills the I/O type and target type
 * lists, then copies either the prototype (with its address advanced past its own items) or the
 * point itself into the controls. The radio button and checkbox handlers show, hide, enable and
 * disable groups of controls to suit the chosen I/O block, number type, width and transform mode.
 * OK copies every control back into Point through GetCurrentConfiguration and then checks the
 * result with ValidateCurrentConfiguration. Programmatic updates run inside UpdateSuppression
 * scopes that raise IsUpdating. SetAddressFlags must be called before the form loads, because Load
 * formats the address with those flags.
 */
namespace Plugin_Modbus
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Linq;
    using C = Cet.IO.Protocols.Modbus;

    public partial class DataPointMapWindow : Form
    {
        /// <summary>
        /// True iff edit address controls are being updated programatically
        /// </summary>
        private bool IsUpdating = false;

        /// <summary>
        /// I/O types that are valid for selection
        /// </summary>
        private class IoTypeDefinition
        {
            /// <summary>
            /// Text shown in the I/O type drop-down, because Load sets DisplayMember to this
            /// property name.
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// Input blocks cannot be written, so selecting one hides and clears the allow-write
            /// checkbox.
            /// </summary>
            public bool IsInput { get; set; }
            /// <summary>
            /// Discrete blocks hold single bits, which forces the integer type and the "b" type
            /// code.
            /// </summary>
            public bool IsDiscrete { get; set; }
            /// <summary>
            /// Its enum name is stored in Point.Block when the configuration is read back.
            /// </summary>
            public ModbusIoBlockType IoType { get; set; }
            /// <summary>
            /// These four shared instances are the ones added to the combo box, so
            /// UpdateAllControlsByPointType can select an entry by assigning one of them to
            /// SelectedItem. The class defines no Equals, so matching falls back to reference
            /// identity.
            /// </summary>
            public static IoTypeDefinition DigitalOutput = new IoTypeDefinition(ModbusIoBlockType.MB_DO, "0: Digital Output (coil)", false, true);
            public static IoTypeDefinition DigitalInput = new IoTypeDefinition(ModbusIoBlockType.MB_DI, "1: Digital Input (discrete)", true, true);
            public static IoTypeDefinition AnalogInput = new IoTypeDefinition(ModbusIoBlockType.MB_AI, "3: Analog Input (input register)", true, false);
            public static IoTypeDefinition AnalogOutput = new IoTypeDefinition(ModbusIoBlockType.MB_AO, "4: Analog Output (holding register)", false, false);
            /// <summary>
            /// The parameter order (block, description, isInput, isDiscrete) differs from the
            /// property order above, so keep the two booleans in the right places when adding a
            /// definition.
            /// </summary>
            public IoTypeDefinition(ModbusIoBlockType ioType, string description, bool isInput, bool isDiscrete)
            {
                Description = description;
                IsInput = isInput;
                IsDiscrete = isDiscrete;
                IoType = ioType;
            }
        }

        /// <summary>
        /// UpdateSuppression - automatically restore IsUpdating when disposed
        /// </summary>
        private class UpdateSuppression : IDisposable
        {
            /// <summary>
            /// Value of IsUpdating before this scope began, so a nested scope restores the outer
            /// scope's true rather than resetting it to false.
            /// </summary>
            private bool Updating;
            /// <summary>
            /// Window whose flag is raised now and put back on Dispose.
            /// </summary>
            private DataPointMapWindow Window;
            public UpdateSuppression(DataPointMapWindow window)
            {
                this.Window = window;
                // Captures the old flag before it is overwritten on the next line.
                this.Updating = window.IsUpdating;
                // Stays raised until Dispose runs, which the using blocks guarantee even when an
                // exception is thrown.
                window.IsUpdating = true;
            }
            public void Dispose()
            {
                // Puts back the saved value rather than false, so nesting such as
                // RBInteger_CheckedChanged inside UpdateAllControlsByPoint keeps the outer
                // suppression in force.
                this.Window.IsUpdating = this.Updating;
            }
        }

        /// <summary>
        /// Modbus point to update or add
        /// </summary>
        public ModbusPointOrRangeMap Point { get; private set; }

        /// <summary>
        /// Prototype point for defaults
        /// </summary>
        public ModbusPointOrRangeMap Prototype { get; private set; }

        /// <summary>
        /// Existing points in current address for method - for duplicate address error check
        /// </summary>
        private IEnumerable<ModbusPointOrRangeMap> ExistingPoints;

        /// <summary>
        /// Both one-based flags are passed to every ParseAddress and AddressString call. All three
        /// flags stay false unless SetAddressFlags is called before Load.
        /// </summary>
        private bool OneBasedAddressing;
        /// <summary>
        /// Passed along with OneBasedAddressing whenever an address is parsed or formatted.
        /// </summary>
        private bool OneBasedBitAddressing;
        /// <summary>
        /// Stored by SetAddressFlags with the other two flags.
        /// </summary>
        private bool BitOrderReversed;

        /// <summary>
        /// Constructor - set up the form and remember the point map reference
        /// </summary>
        /// <param name="point">Point map to be configed</param>
        /// <param name="prototype">Optional prototype point to pull properties from</param>
        /// <param name="existingPoints">All points in current Modbus address for method</param>
        public DataPointMapWindow(ModbusPointOrRangeMap point, ModbusPointOrRangeMap prototype, IEnumerable<ModbusPointOrRangeMap> existingPoints)
        {
            // Load fills the controls, Shown refocuses the name box, and FormClosing saves the
            // window geometry. All three are subscribed before InitializeComponent, but none fires
            // until the form is displayed.
            this.Load += DataPointMapWindow_Load;
            this.Shown += DataPointMapWindow_Shown;
            this.FormClosing += DataPointMapWindow_FormClosing;
            // The caller's map object is edited in place; the dialog result only tells the caller
            // whether the final values passed validation.
            this.Point = point;
            this.ExistingPoints = existingPoints;
            // May be null. When set, its settings seed the controls in place of Point's.
            this.Prototype = prototype;
            // Creates the controls. Their designer-wired event handlers depend on the fields
            // assigned above.
            this.InitializeComponent();
        }

        /// <summary>
        /// Set address interpretation flags
        /// </summary>
        /// <param name="oneBasedAddressing"></param>
        /// <param name="oneBasedBitAddressing"></param>
        /// <param name="bitOrderReversed"></param>
        public void SetAddressFlags(bool oneBasedAddressing, bool oneBasedBitAddressing, bool bitOrderReversed)
        {
            // Call before ShowDialog. Load formats the initial address with these values, and
            // parsing on OK uses them as well.
            this.OneBasedAddressing = oneBasedAddressing;
            this.OneBasedBitAddressing = oneBasedBitAddressing;
            this.BitOrderReversed = bitOrderReversed;
        }

        /// <summary>
        /// Save window size and position when closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPointMapWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether the result is OK or Cancel. Load restores the geometry
            // under the same key.
            ModbusMain.SaveWindowSize(this, "modbus_point_window");
        }

        /// <summary>
        /// Set focus and select all text on initial display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPointMapWindow_Shown(object sender, EventArgs e)
        {
            // Load has already focused the name box, but the form was not yet visible then. This
            // repeats it once the form is shown, and skips it when the name is empty.
            if (this.TBPointName.Text != "")
            {
                // Focusing and selecting the whole name lets the user overwrite a
                // prototype-derived name by typing straight away.
                this.TBPointName.Focus();
                this.TBPointName.SelectAll();
            }
        }

        /// <summary>
        /// Initialize form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPointMapWindow_Load(object sender, EventArgs e)
        {
            // Hide range controls for a single point
            if (this.Point is ModbusPointMap)
            {
                // A single point has no count or numbering start, so these four controls stay
                // hidden for the whole session.
                this.TBPointNumberOffset.Visible = false;
                this.TBItemCount.Visible = false;
                this.LPointNumberOffset.Visible = false;
                this.LItemCount.Visible = false;
            }

            // Item types in display order
            this.CBIoType.Items.Add(IoTypeDefinition.AnalogOutput);
            this.CBIoType.Items.Add(IoTypeDefinition.AnalogInput);
            this.CBIoType.Items.Add(IoTypeDefinition.DigitalOutput);
            this.CBIoType.Items.Add(IoTypeDefinition.DigitalInput);
            // Makes the combo box show each definition's Description text rather than the result
            // of ToString.
            this.CBIoType.DisplayMember = "Description";

            // Types in increasing width and name order
            this.CBTargetType.Items.Add(ModbusType.Int8);
            // CBTargetType holds boxed ModbusType values. GetCurrentTransform casts SelectedItem
            // back to ModbusType, so only ModbusType values may be added here.
            this.CBTargetType.Items.Add(ModbusType.Int16);
            this.CBTargetType.Items.Add(ModbusType.Int32);
            this.CBTargetType.Items.Add(ModbusType.Int64);
            this.CBTargetType.Items.Add(ModbusType.UInt8);
            this.CBTargetType.Items.Add(ModbusType.UInt16);
            this.CBTargetType.Items.Add(ModbusType.UInt32);
            this.CBTargetType.Items.Add(ModbusType.UInt64);
            this.CBTargetType.Items.Add(ModbusType.Float);
            // Last entry. A stored PointType that is not in this list cannot be matched when
            // UpdateTransformByPoint assigns SelectedItem.
            this.CBTargetType.Items.Add(ModbusType.Double);

            // Restored before the controls are filled, so the layout is settled before focus is
            // set.
            ModbusMain.RestoreWindowSize(this, "modbus_point_window", true);

            // Initialize controls to point values
            this.InitCurrentConfiguration();
        }

        /// <summary>
        /// Set up the GUI with current transform configuration
        /// </summary>
        private void InitCurrentConfiguration()
        {
            // A prototype wins over the point. Its settings are copied and the address is moved
            // past the prototype's own item(s), which suits adding the next point after an
            // existing one.
            if (this.Prototype != null)
            {
                // With true, the displayed address is the prototype's address plus the size of its
                // item(s), and any range count multiplier applies.
                this.UpdateAllControlsByPoint(this.Prototype, true);
            }
            else
            {
                // Editing an existing point: false shows the point's own address unchanged.
                this.UpdateAllControlsByPoint(this.Point, false);
            }
        }

        /// <summary>
        /// Get the GUI configuration and update the point
        /// Doesn't check for valid configuration
        /// </summary>
        private bool GetCurrentConfiguration()
        {
            // Filled by ParseAddress but not read here, because the result of that parse is
            // ignored.
            string addrType = null;
            // A single point always uses an array length of 1. A range replaces it with its item
            // count.
            int arrayLength = 1;

            if (this.Point is ModbusRangeMap)
            {
                // Both TryParse calls write straight into the range map's fields. Text that does
                // not parse stores 0 there, so a blank count box makes Count 0 and the address is
                // then parsed with an array length of 0.
                int.TryParse(this.TBItemCount.Text, out ((ModbusRangeMap)this.Point).Count);
                int.TryParse(this.TBPointNumberOffset.Text, out ((ModbusRangeMap)this.Point).NameOffset);
                // Uses the count just parsed, not the one held before this call.
                arrayLength = ((ModbusRangeMap)this.Point).Count;
            }

            //
            // Update point type string

            IoTypeDefinition ioTypeDef = this.CBIoType.SelectedItem as IoTypeDefinition;
            // Built up as a type code: a letter, the byte count, a dot, then option letters.
            string ioType = null;
            // Bytes per item. It becomes the digit after the type letter and decides which swap
            // letters may be added.
            int numBytes = 0;

            // With no I/O type selected nothing is written to Point and the method still returns
            // true, so validation has to catch a missing type.
            if (ioTypeDef != null)
            {
                // Integer maps to "i" for registers and "b" for coil or discrete blocks. Float
                // maps to "r" and string to "s".
                if (this.RBInteger.Checked)
                {
                    // On discrete blocks the integer button means a single bit, so the letter
                    // becomes "b".
                    if (ioTypeDef.IsDiscrete)
                        ioType = "b";
                    else
                        ioType = "i";
                }
                else if (this.RBFloat.Checked)
                {
                    // Float registers use "r". The sign option never applies to them, because the
                    // "-" below is added only for integers.
                    ioType = "r";
                }
                else if (this.RBString.Checked)
                {
                    // Strings use "s". Their byte count comes from the encoding, not from the
                    // bit-depth buttons.
                    ioType = "s";
                }
                else
                {
                    // Reported through the label and a false result, so BOk_Click stops before
                    // validation.
                    this.LErrorMessage.Text = "No data type selected";
                    // Point already holds the range count and name offset parsed above, but none
                    // of the type, address or name fields.
                    return false;
                }

                // Always true at this point, because each branch above either set a letter or
                // returned.
                if (string.IsNullOrEmpty(ioType) == false)
                {
                    // Bits count as 1 byte. ASCII and UTF-8 strings use 1 byte per character,
                    // UTF-16 uses 2, and numbers use 2, 4 or 8 bytes for 16, 32 or 64 bits.
                    if (ioType == "b")
                        numBytes = 1;
                    else if (ioType == "s")
                    {
                        // Only these two 1-byte encodings leave numBytes at 1. UTF-16, or no
                        // encoding selected, gives 2.
                        if (this.RBAscii.Checked || this.RBUtf8.Checked)
                            numBytes = 1;
                        else
                            numBytes = 2;
                    }
                    else if (this.RB16Bit.Checked)
                        numBytes = 2;
                    else if (this.RB32Bit.Checked)
                        numBytes = 4;
                    else if (this.RB64Bit.Checked)
                        numBytes = 8;
                    else
                    {
                        // Only reached for register integers and floats with no width button
                        // checked.
                        this.LErrorMessage.Text = "No data size selected";
                        return false;
                    }

                    // For example a 32-bit signed integer with word swap yields "i4.w-", and a
                    // UTF-8 string with byte swap yields "s1.bu".
                    ioType += numBytes.ToString();
                    // The dot separates size from options, so a code always has a dot even with no
                    // options set, as in "b1.".
                    ioType += ".";

                    // Byte swap needs at least two bytes. Strings are the exception and accept it
                    // even at 1 byte per character.
                    if (CBSwapBytes.Checked)
                    {
                        // For a bit ("b1.") the checkbox is ignored even when it is checked.
                        if (numBytes >= 2 || this.RBString.Checked)
                            ioType += "b";
                    }

                    // Word swap needs at least 32 bits. A stale checked box on a 16-bit value adds
                    // nothing.
                    if (this.CBSwapWords.Checked && numBytes >= 4)
                        ioType += "w";

                    // Dword swap is meaningful only for 64-bit values.
                    if (this.CBSwapDwords.Checked && numBytes >= 8)
                        ioType += "d";

                    // RBSigned can remain checked after switching to float or string. Testing
                    // RBInteger too keeps "-" off non-integer codes.
                    if (this.RBSigned.Checked && this.RBInteger.Checked)
                        ioType += "-";

                    // "u" marks UTF-8. ASCII and UTF-16 are told apart by their byte digit, 1 or
                    // 2.
                    if (this.RBString.Checked && this.RBUtf8.Checked)
                        ioType += "u";

                    // Point.DataType is read later when validating. Whether it follows this string
                    // depends on the map class.
                    this.Point.Type = ioType;

                    // Stored as the enum's name, for example the text of ModbusIoBlockType.MB_AO.
                    this.Point.Block = ioTypeDef.IoType.ToString();

                    // The success flag is ignored here. ValidateCurrentConfiguration and
                    // TBAddress_Validating parse again and report failures.
                    this.Point.ParseAddress(this.TBAddress.Text, arrayLength, this.OneBasedAddressing, this.OneBasedBitAddressing, out addrType);

                    // Stored as typed. Name checks are left to validation.
                    this.Point.PointName = this.TBPointName.Text;

                    // Allow writes

                    this.Point.AllowWrite = this.CBAllowWrite.Checked;

                    // Deadband

                    double.TryParse(this.TBDeadband.Text, out this.Point.Deadband);

                    //
                    // Get transform info

                    GetCurrentTransform(this.Point.Transform);
                }
            }

            // True means only that a type and size were chosen. It says nothing about the address,
            // name or transform.
            return true;
        }

        /// <summary>
        /// Update transform options to point
        /// </summary>
        /// <param name="transform"></param>
        private void GetCurrentTransform(ModbusTransform transform)
        {
            // When nothing is selected, the transform keeps its previous PointType.
            if (this.CBTargetType.SelectedItem != null)
                transform.PointType = (ModbusType)this.CBTargetType.SelectedItem;

            // Stored even when the target combo box is disabled because the checkbox is clear.
            transform.ConvertType = this.CBConvertType.Checked;

            // In range mode the multiply and add boxes are first rewritten from the four range
            // boxes, so the parses below store coefficients that match the range.
            if (this.RBLinearRangeMap.Checked)
                this.ComputeLinearFromRange();

            // Any field that does not parse is stored as 0, including fields for modes that are
            // not selected.
            double.TryParse(this.TBMaxModbus.Text, out transform.ModbusMax);
            double.TryParse(this.TBMinModbus.Text, out transform.ModbusMin);
            double.TryParse(this.TBMaxPoint.Text, out transform.PointMax);
            double.TryParse(this.TBMinPoint.Text, out transform.PointMin);
            // Read after the possible recompute above, so in range mode this is the derived slope
            // rather than the value typed earlier.
            double.TryParse(this.TBMultiply.Text, out transform.Multiply);
            double.TryParse(this.TBAdd.Text, out transform.Add);

            // The clamp flags are copied whatever the mode, even though their checkboxes are only
            // enabled for range mapping.
            transform.ClampMax = this.CBClampMax.Checked;
            transform.ClampMin = this.CBClampMin.Checked;

            // When none of the three mode buttons is checked, Mode keeps its previous value.
            if (this.RBDirectCopy.Checked)
                transform.Mode = ModbusTransformType.Direct;
            else if (this.RBLinearTransform.Checked)
                transform.Mode = ModbusTransformType.Linear;
            else if (this.RBLinearRangeMap.Checked)
                transform.Mode = ModbusTransformType.Range;
        }

        /// <summary>
        /// Enable or disable controls
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="controls"></param>
        private void EnableControls(bool enabled, params Control[] controls)
        {
            // Sets Enabled on every control passed. Visibility is handled separately by the
            // Enable...Controls methods.
            foreach (Control c in controls)
                c.Enabled = enabled;
        }

        /// <summary>
        /// Cancel dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BCancel_Click(object sender, EventArgs e)
        {
            // Also set by the designer's DialogResult on the button. Point may already have been
            // changed by an earlier OK attempt or address validation.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Closing raises FormClosing, which saves the window size.
            this.Close();
        }

        /// <summary>
        /// Check, update, and close dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BOk_Click(object sender, EventArgs e)
        {
            // Get current zettings and check for validity
            if (this.GetCurrentConfiguration() && this.ValidateCurrentConfiguration())
            {
                // Reached only when both steps succeed. Because GetCurrentConfiguration writes
                // first, a failed validation leaves the dialog open with Point already changed.
                DialogResult = System.Windows.Forms.DialogResult.OK;
                // Ends ShowDialog with OK after the values have been copied into Point.
                Close();
            }
        }

        /// <summary>
        /// Suppress updates
        /// </summary>
        /// <returns></returns>
        private UpdateSuppression SuppressUpdates()
        {
            // Use only in a using statement, because the flag is put back when the returned object
            // is disposed.
            return new UpdateSuppression(this);
        }

        /// <summary>
        /// Update the GUI to match the point config
        /// </summary>
        /// <param name="point"></param>
        /// <param name="incrementAddress">If true then increment the address and ignore the range index</param>
        private void UpdateAllControlsByPoint(ModbusPointOrRangeMap point, bool incrementAddress)
        {
            // A null DataType leaves the type controls and the address box as they are, while
            // write, name, deadband and transform are still copied.
            ModbusDataType targetType = point.DataType;

            // Every control set below raises change handlers. This scope keeps IsUpdating raised
            // while they run.
            using (this.SuppressUpdates())
            {
                if (targetType != null)
                {
                    // Update controls to specified type
                    this.UpdateAllControlsByPointType(targetType);

                    // Size of single item - for computing increment
                    int itemAddrCount = point.GetSingleItemAddrCount(targetType);

                    // Update count controls for range type
                    if (point is ModbusRangeMap)
                    {
                        // Source of the count and name-offset boxes.
                        ModbusRangeMap pointRange = point as ModbusRangeMap;

                        // Correct for packed bit arrays
                        if (point.BitStart < 0 || point.BitEnd > point.BitStart)
                        {
                            // When a bit selection or packed bit range is present, the item size
                            // is multiplied by Count. For example an item size of 1 with Count 16
                            // moves the next address on by 16.
                            itemAddrCount *= pointRange.Count;
                        }

                        // Shown as the map's current count, even when the map came from a
                        // prototype.
                        this.TBItemCount.Text = pointRange.Count.ToString();
                        // Name numbering start, copied unchanged. It is not advanced for a
                        // prototype.
                        this.TBPointNumberOffset.Text = pointRange.NameOffset.ToString();
                    }

                    // Editing in place shows the point's own address. Only a prototype moves the
                    // address forward.
                    if (incrementAddress == false)
                        itemAddrCount = 0;

                    // Display Modbus address

                    this.TBAddress.Text = point.AddressString(point.Address + itemAddrCount, point.ArrayLength, point.BitStart, point.BitEnd, OneBasedAddressing, OneBasedBitAddressing);
                }

                // Update write allowed checkbox
                this.CBAllowWrite.Checked = point.AllowWrite;
                // Set after UpdateAllControlsByPointType, whose I/O type selection forces the
                // checkbox on or off, so the source's own setting wins. It is also written
                // straight into Point, so a prototype's setting is copied before OK.
                this.Point.AllowWrite = point.AllowWrite;

                // Update point name
                this.TBPointName.Text = point.PointName;

                // Update deadband
                this.TBDeadband.Text = point.Deadband.ToString();

                // Copies transform mode, coefficients, clamps and target type into the right-hand
                // group.
                this.UpdateTransformByPoint(point);
            }

            // Has no effect while the form is not yet visible during Load, which is why Shown
            // repeats it.
            this.TBPointName.Focus();
            // Selecting the whole name lets typing replace it.
            this.TBPointName.SelectAll();
        }

        /// <summary>
        /// Update transform controls from point transform
        /// </summary>
        /// <param name="point"></param>
        private void UpdateTransformByPoint(ModbusPointOrRangeMap point)
        {
            // Read from the source point, which may be the prototype rather than Point.
            ModbusTransform transform = point.Transform;

            // Set mode
            switch (transform.Mode)
            {
                // Checking a mode button fires its handler, which enables the matching input
                // boxes.
                case ModbusTransformType.Direct:
                    RBDirectCopy.Checked = true;
                    break;
                // Enables only the multiply and add boxes.
                case ModbusTransformType.Linear:
                    RBLinearTransform.Checked = true;
                    break;
                // Enables the min, max and clamp controls.
                case ModbusTransformType.Range:
                    RBLinearRangeMap.Checked = true;
                    // Any other mode leaves all three mode buttons as they were.
                    break;
            }

            // Set numbers
            this.TBMaxModbus.Text = transform.ModbusMax.ToString();
            // Each range box change runs ComputeLinearFromRange and may overwrite the multiply and
            // add boxes with derived values.
            this.TBMinModbus.Text = transform.ModbusMin.ToString();
            // Fires the same recompute as the other range boxes.
            this.TBMaxPoint.Text = transform.PointMax.ToString();
            // Last of the four range boxes. A recompute may overwrite the coefficient boxes here.
            this.TBMinPoint.Text = transform.PointMin.ToString();
            // Set after the four range boxes, so the stored multiplier replaces any value the
            // recompute above wrote.
            this.TBMultiply.Text = transform.Multiply.ToString();
            // The clamp checkboxes have no change handlers, so they only hold state until OK.
            this.CBClampMax.Checked = transform.ClampMax;
            // Read back on OK into transform.ClampMin.
            this.CBClampMin.Checked = transform.ClampMin;
            // Also set after the range boxes, so the stored offset wins over a derived one.
            this.TBAdd.Text = transform.Add.ToString();

            // Type conversion

            this.CBConvertType.Checked = transform.ConvertType;
            // Boxed enum values compare by value, so this selects the matching list entry when
            // PointType is one of the ten values added in Load.
            this.CBTargetType.SelectedItem = transform.PointType;
        }

        /// <summary>
        /// Update from controls that may have been affected by point address change
        /// Updates self-colliding controls if typed
        /// Does not update controls that can be typed
        /// </summary>
        /// <param name="targetType"></param>
        private void UpdateAllControlsByPointType(ModbusDataType targetType)
        {
            // Nested inside UpdateAllControlsByPoint's scope. The saved value restores the outer
            // true when this scope ends.
            using (this.SuppressUpdates())
            {
                // Repeats the caller's null check, since this method can also be called on its
                // own.
                if (targetType != null)
                {
                    // Number type
                    if (targetType.IsFloat)
                        this.RBFloat.Checked = true;
                    else if (targetType.IsString)
                        this.RBString.Checked = true;
                    else if (!targetType.IsDiscrete)
                        this.RBInteger.Checked = true;
                    else
                        this.RBFloat.Checked = this.RBInteger.Checked = this.RBString.Checked = false;

                    // I/O block
                    if (targetType.IsInput)
                    {
                        // Selecting a definition fires CBIoType_SelectedIndexChanged, which forces
                        // the allow-write state and shows or hides whole groups of controls.
                        if (targetType.IsDiscrete)
                            this.CBIoType.SelectedItem = IoTypeDefinition.DigitalInput;
                        else
                            this.CBIoType.SelectedItem = IoTypeDefinition.AnalogInput;
                    }
                    else if (targetType.IsDiscrete)
                        this.CBIoType.SelectedItem = IoTypeDefinition.DigitalOutput;
                    else
                        this.CBIoType.SelectedItem = IoTypeDefinition.AnalogOutput;

                    // Bit depth
                    if (!targetType.IsDiscrete)
                    {
                        // Registers are 16-bit words, so 1, 2 and 4 words select 16, 32 and 64
                        // bits.
                        switch (targetType.NumWords)
                        {
                            case 1:
                                this.RB16Bit.Checked = true;
                                break;
                            case 2:
                                this.RB32Bit.Checked = true;
                                break;
                            case 4:
                                this.RB64Bit.Checked = true;
                                break;
                            default:
                                // For any other word count all three width buttons are cleared,
                                // and GetCurrentConfiguration then reports a missing size for
                                // non-string register types.
                                this.RB16Bit.Checked = this.RB32Bit.Checked = this.RB64Bit.Checked = false;
                                break;
                        }
                    }

                    // String encoding
                    if (targetType.IsString)
                    {
                        // Sets the encoding button. UTF-8 adds the "u" option when the type code
                        // is rebuilt.
                        switch (targetType.StringType)
                        {
                            case ModbusStringType.ASCII:
                                this.RBAscii.Checked = true;
                                break;
                            case ModbusStringType.UTF8:
                                this.RBUtf8.Checked = true;
                                break;
                            case ModbusStringType.UTF16:
                                this.RBUtf16.Checked = true;
                                break;
                            // Unknown encodings fall back to ASCII.
                            default:
                                // Same choice RBString_CheckedChanged makes when no encoding is
                                // checked.
                                this.RBAscii.Checked = true;
                                break;
                        }
                    }

                    // Byte order
                    this.CBSwapBytes.Checked = targetType.SwapBytes;
                    // The swap boxes are copied as stored. Whether they are enabled depends on the
                    // width chosen above.
                    this.CBSwapWords.Checked = targetType.SwapWords;
                    // Dword swap only affects 64-bit values.
                    this.CBSwapDwords.Checked = targetType.SwapDwords;

                    // Sign
                    if (targetType.IsSigned)
                        this.RBSigned.Checked = true;
                    else
                        this.RBUnsigned.Checked = true;
                }
            }
        }

        /// <summary>
        /// Common check for an integer number control
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool IsInvalidNumberCheck(TextBox tb, int min, int max, string message)
        {
            // Holds the parsed value for the range test.
            int result;

            // Returns true when the text is NOT a valid number within min..max inclusive. For
            // example "0" with min 1, or "70000" with max 65535, both return true and set the
            // message.
            if (int.TryParse(tb.Text, out result) == false || result < min || result > max)
            {
                // The message is left in place. Callers clear the label themselves on success.
                this.LErrorMessage.Text = message;
                // True means invalid, so callers negate it to get an ok value.
                return true;
            }

            // Valid input leaves the error label untouched.
            return false;
        }

        /// <summary>
        /// Common check for an empty string
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool IsEmptyStringCheck(TextBox tb, string message, bool allowColon)
        {
            // Only an exactly empty string counts. A name of spaces passes this check.
            if (tb.Text == "")
            {
                // Shown in the label under the buttons.
                this.LErrorMessage.Text = message;
                return true;
            }
            else if (allowColon == false && tb.Text.Contains(':'))
            {
                // With allowColon false, any colon anywhere in the text fails the check.
                this.LErrorMessage.Text = "Domain and point names may not contain a colon character";
                // Invalid again, so callers negate this result too.
                return true;
            }

            // False means the text passed both checks.
            return false;
        }

        /// <summary>
        /// Validate address when focus changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copies every control into Point as a side effect, so leaving the address box already
            // updates the caller's object. e.Cancel is never set, so focus moves on even on error.
            bool error = !this.GetCurrentConfiguration();

            if (error == false)
            {
                // Receives ParseAddress's message, which is shown on failure.
                string addrType;
                // A single point is parsed as one item. A range uses the count that
                // GetCurrentConfiguration just stored.
                int arrayLength = 1;

                if (this.Point is ModbusRangeMap)
                {
                    // Already parsed from the count box by the call above.
                    arrayLength = ((ModbusRangeMap)this.Point).Count;
                }

                // A second parse, this time with its result checked. On failure the out text is
                // shown as the error message.
                if (this.Point.ParseAddress(this.TBAddress.Text, arrayLength, this.OneBasedAddressing, this.OneBasedBitAddressing, out addrType) == false)
                {
                    error = true;
                    // The out text from ParseAddress is shown as the error.
                    this.LErrorMessage.Text = addrType;
                }
            }

            if (error == false)
            {
                // Clears any earlier message, including ones left by other fields.
                this.LErrorMessage.Text = "";
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBAddress_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validate point name when focus changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBPointName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set by the checks below. The label is cleared only when it stays false.
            bool error = false;

            if (this.Point is ModbusRangeMap)
            {
                // A range name needs "{0" followed by any non-brace characters and then "}".
                // "Tank{0:D3}" and "Tank{0}" match, but "Tank{1}" or "Tank" do not.
                if (Regex.IsMatch(this.TBPointName.Text, @".*{0[^}]*}") == false)
                {
                    error = true;
                    // Shown only in the label. Focus is not held.
                    this.LErrorMessage.Text = "Point name must contain {0} specifier";
                }
                else
                {
                    // Removes the specifiers before the colon test, so the format colon in
                    // "{0:D3}" is allowed while "Area:Tank{0}" (stripped to "Area:Tank") is
                    // rejected.
                    string stripped = Regex.Replace(this.TBPointName.Text, @"{0[^}]*}", "");

                    // Any colon left after stripping belongs to the name itself.
                    if (stripped.Contains(':'))
                    {
                        error = true;
                        // Same wording as IsEmptyStringCheck's colon message.
                        this.LErrorMessage.Text = "Domain and point names may not contain a colon character";
                    }
                }
            }
            else
            {
                // Single points must be non-empty and free of colons. Ranges are not checked for
                // emptiness here, but the regex above already requires a specifier.
                error = IsEmptyStringCheck(this.TBPointName, "Point name cannot be empty", false);
            }

            if (error == false)
            {
                // Clears only on success. A message from another field is lost too.
                this.LErrorMessage.Text = "";
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBPointName_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validate item count
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBItemCount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only range dialogs show this box. Values 1 through 65535 pass.
            if (this.IsInvalidNumberCheck(this.TBItemCount, 1, 65535, "Item count must be a number between 1 and 65535") == false)
            {
                // Clears the label after a valid count.
                this.LErrorMessage.Text = "";
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBItemCount_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validate point name start number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBPointNumerOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Zero up to int.MaxValue passes. Text that does not parse or is negative fails.
            if (this.IsInvalidNumberCheck(this.TBPointNumberOffset, 0, int.MaxValue, "Point name start number must be zero or greater") == false)
            {
                // Clears the label after a valid start number.
                this.LErrorMessage.Text = "";
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBPointNumerOffset_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validate all controls and values and set error message
        /// </summary>
        /// <returns></returns>
        private bool ValidateCurrentConfiguration()
        {
            // Each later block runs only while ok is still true, except where noted, so the label
            // shows the first failure found.
            bool ok = true;

            // Check for empty point name

            if (ok)
            {
                // Colons are allowed here only for ranges. Range names are colon-checked below
                // after their {0} specifiers are stripped. A single point's name is colon-checked
                // here.
                ok = !this.IsEmptyStringCheck(this.TBPointName, "Point name cannot be empty", this.Point is ModbusPointMap == false);
            }

            // Check for type selected

            if (this.Point.DataType == null)
            {
                // Not guarded by ok, so this message replaces an empty-name message when both
                // apply.
                ok = false;
                // Shown when Point has no DataType after GetCurrentConfiguration ran.
                this.LErrorMessage.Text = "Please select a data type";
            }

            // Check address validity and set selected point address

            if (ok)
            {
                // Holds ParseAddress's message, shown on failure.
                string addrType;
                // Default for single points. Ranges use their count.
                int arrayLength = 1;

                if (this.Point is ModbusRangeMap)
                {
                    // The count as stored by GetCurrentConfiguration. Text that did not parse gave
                    // 0.
                    arrayLength = ((ModbusRangeMap)this.Point).Count;
                }

                // Final parse. It also sets the address on Point, so Point's address reflects the
                // text when OK succeeds.
                if (this.Point.ParseAddress(this.TBAddress.Text, arrayLength, this.OneBasedAddressing, this.OneBasedBitAddressing, out addrType) == false)
                {
                    ok = false;
                    // The message from ParseAddress is shown as the error.
                    this.LErrorMessage.Text = addrType;
                }
            }

            // Check range-related elements if range mapping

            if (ok && this.Point is ModbusPointMap == false)
            {
                // Always true here, because the enclosing condition required ok.
                if (ok)
                {
                    // Same bounds as TBItemCount_Validating, with slightly different wording.
                    ok = !this.IsInvalidNumberCheck(this.TBItemCount, 1, 65535, "Item count must be in the range 1 - 65535");
                }

                // Skipped when the count already failed.
                if (ok)
                {
                    // Same rule as TBPointNumerOffset_Validating.
                    ok = !this.IsInvalidNumberCheck(this.TBPointNumberOffset, 0, int.MaxValue, "Point name start number must be zero or greater");
                }

                // Runs even when a count or start number check just failed, so a name error can
                // replace their message.
                if (Regex.IsMatch(this.TBPointName.Text, @".*{0[^}]*}") == false)
                {
                    ok = false;
                    // Range names need a {0} specifier.
                    this.LErrorMessage.Text = "Point name must contain {0} specifier";
                }
                else
                {
                    // Same specifier stripping as TBPointName_Validating, so the two checks stay
                    // consistent.
                    string stripped = Regex.Replace(this.TBPointName.Text, @"{0[^}]*}", "");

                    if (stripped.Contains(':'))
                    {
                        ok = false;
                        // A colon remains outside the specifiers.
                        this.LErrorMessage.Text = "Domain and point names may not contain a colon character";
                    }
                }
            }

            // Check math problems

            if (ok)
            {
                // Only the selected mode is checked. Direct copy has no arithmetic to test.
                if (this.RBLinearRangeMap.Checked)
                {
                    // Also refreshes the multiply and add boxes. It returns false for any
                    // unparsable range field as well as for a zero or infinite slope, and all of
                    // these get the division message.
                    ok = this.ComputeLinearFromRange();

                    if (!ok) // Set error up
                        this.LErrorMessage.Text = "Range transform produces division by zero";
                }
                else if (this.RBLinearTransform.Checked)
                {
                    double mult;

                    // Text that does not parse is reported the same way as a zero multiplier.
                    if (!double.TryParse(this.TBMultiply.Text, out mult) || mult == 0.0)
                    {
                        this.LErrorMessage.Text = "Linear transform multiplier cannot be zero";
                        ok = false;
                    }
                }
            }

            // The caller sets DialogResult only when this and GetCurrentConfiguration are both
            // true.
            return ok;
        }

        /// <summary>
        /// Respond to data type changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBIoType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every control change below runs with IsUpdating raised, and the caller's value comes
            // back afterwards.
            using (this.SuppressUpdates())
            {
                // Items hold only IoTypeDefinition instances, so the cast yields the selected
                // definition.
                IoTypeDefinition ioTypeDef = this.CBIoType.SelectedItem as IoTypeDefinition;

                // Choosing an input block hides and clears the write checkbox. Choosing an output
                // shows and checks it, replacing the user's choice.
                this.AllowWrite(ioTypeDef.IsInput == false);

                // Coils and discrete inputs carry one bit, so every type, size, sign, encoding and
                // deadband control is hidden.
                if (ioTypeDef.IsDiscrete)
                {
                    // Force boolean

                    this.RBInteger.Checked = true;
                    // Runs after RBInteger has been checked. The integer handler fired by that
                    // check turned its controls on, and these calls turn them all off again.
                    this.EnableFloatControls(false);
                    this.EnableIntControls(false);
                    this.EnableStringControls(false);
                    this.EnableTypeControls(false);
                    this.EnableEncodingControls(false);
                    // Deadband is hidden for bits.
                    this.EnableDeadband(false);
                }
                else
                {
                    // Register blocks show deadband and the number-type row again.
                    this.EnableDeadband(true);
                    // Brings back the integer, float and string buttons.
                    this.EnableTypeControls(true);

                    // Turn on the ones that are turned on

                    if (this.RBInteger.Checked)
                        RBInteger_CheckedChanged(RBInteger, null);
                    else if (this.RBFloat.Checked)
                        RBFloat_CheckedChanged(RBFloat, null);
                    else if (this.RBString.Checked)
                        RBString_CheckedChanged(RBString, null);

                    // Recomputes which swap checkboxes are enabled for the current width or string
                    // type.
                    this.EnableEncodingControls(true);
                }
            }
        }

        /// <summary>
        /// Enable/disable allow-write checkbox
        /// </summary>
        /// <param name="enabled"></param>
        private void AllowWrite(bool enabled)
        {
            // Visible and Checked change together, so an input block can never keep a hidden
            // checked box.
            this.CBAllowWrite.Visible = enabled;
            // Checked whenever the box is shown, so output blocks default to writable.
            this.CBAllowWrite.Checked = enabled;
        }

        /// <summary>
        /// Enable bit swap controls for selected width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RB16Bit_CheckedChanged(object sender, EventArgs e)
        {
            // Fires for both the button being checked and the one being cleared. Each call redoes
            // the swap enable state from the width now checked.
            this.EnableEncodingControls(true);
        }

        /// <summary>
        /// Enable bit swap controls for selected width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RB32Bit_CheckedChanged(object sender, EventArgs e)
        {
            // Enables byte and word swap and disables dword swap.
            this.EnableEncodingControls(true);
        }

        /// <summary>
        /// Enable bit swap controls for selected width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RB64Bit_CheckedChanged(object sender, EventArgs e)
        {
            // Enables all three swap options.
            this.EnableEncodingControls(true);
        }

        private void RBSigned_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void RBUnsigned_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void RBUtf16_CheckedChanged(object sender, EventArgs e)
        {
            // Refreshes the swap controls. For a string only byte swap stays enabled.
            this.EnableEncodingControls(true);
        }

        private void RBUtf8_CheckedChanged(object sender, EventArgs e)
        {
            // Refreshes the swap controls for the new encoding.
            this.EnableEncodingControls(true);
        }

        private void RBAscii_CheckedChanged(object sender, EventArgs e)
        {
            // Refreshes the swap controls for the new encoding.
            this.EnableEncodingControls(true);
        }

        private void EnableTypeControls(bool enabled)
        {
            // Hidden for discrete blocks, shown for registers.
            this.LNumberType.Visible = enabled;
            // Panel holding the integer, float and string buttons.
            this.PNumberType.Visible = enabled;
        }

        private void EnableEncodingControls(bool enabled)
        {
            // Sets only visibility. The swap checkboxes' Enabled state is set below from the
            // current type.
            this.LEncoding.Visible = enabled;
            this.PBitDepth.Visible = enabled;

            // String is tested before width, because a string's width buttons may still hold an
            // old numeric selection.
            if (this.RBString.Checked)
            {
                // Can't swap words or dwords for a string
                EnableControls(false, CBSwapWords, CBSwapDwords);
                // Strings may swap bytes. GetCurrentConfiguration adds "b" for them even at 1 byte
                // per character.
                EnableControls(true, CBSwapBytes);
            }
            else if (this.RB16Bit.Checked)
            {
                // Just do byte order
                EnableControls(true, CBSwapBytes);
                // 16-bit values only have two bytes, so word and dword swaps are disabled.
                EnableControls(false, CBSwapWords, CBSwapDwords);
            }
            else if (this.RB32Bit.Checked)
            {
                // Just do byte and word order
                EnableControls(true, CBSwapBytes, CBSwapWords);
                // 32-bit values can swap bytes and words but have no dwords.
                EnableControls(false, CBSwapDwords);
            }
            else if (this.RB64Bit.Checked)
            {
                // Byte, word and dword order
                EnableControls(true, CBSwapBytes, CBSwapWords, CBSwapDwords);
            }
        }

        private void EnableDeadband(bool enabled)
        {
            // Label and box are shown or hidden together.
            this.LDeadband.Visible = enabled;
            // The box's text is still parsed into Point.Deadband on OK even when hidden.
            this.TBDeadband.Visible = enabled;
        }

        private void EnableStringControls(bool enabled)
        {
            // The encoding buttons and the swap row are shown for strings.
            this.PStringEncoding.Visible = enabled;
            this.PIntByteOrder.Visible = enabled;
            // Shown when the string controls are hidden, hidden when they are shown.
            this.PBitDepth.Visible = !enabled;
            // The swap label follows the swap panel.
            this.LSwap.Visible = enabled;

            // Enables or disables the three encoding buttons and RBUnsigned together.
            this.EnableControls(enabled, RBAscii, RBUtf16, RBUtf8, RBUnsigned);

            // Refreshes width visibility and swap enabling.
            this.EnableEncodingControls(enabled);
            // Deadband is hidden on both calls. A later EnableIntControls or EnableFloatControls
            // call shows it again for numbers.
            this.EnableDeadband(false);
        }

        private void EnableFloatControls(bool enabled)
        {
            // The swap row and width panel are shown for floats.
            this.PIntByteOrder.Visible = enabled;
            this.LSwap.Visible = enabled;
            this.PBitDepth.Visible = enabled;
            // Opposite of the other panels: the encoding panel shows when float controls are
            // hidden.
            this.PStringEncoding.Visible = !enabled;

            // RB16Bit is not enabled here. The EnableIntControls(false) call made first by
            // RBFloat_CheckedChanged leaves it disabled for floats.
            this.EnableControls(enabled, RB32Bit, RB64Bit, RBSigned);

            // Refreshes swap enabling for the current width.
            this.EnableEncodingControls(enabled);
            // Shown whatever the argument, so the handler for the chosen type decides by calling
            // last.
            this.EnableDeadband(true);
        }

        private void EnableIntControls(bool enabled)
        {
            // Integers use the swap row, width and sign panels.
            this.PIntByteOrder.Visible = enabled;
            this.LSwap.Visible = enabled;
            this.PBitDepth.Visible = enabled;
            // The encoding panel shows when integer controls are hidden.
            this.PStringEncoding.Visible = !enabled;
            // The sign row exists only for integers, so float and string selections hide it.
            this.PSign.Visible = enabled;
            // Sign label follows its panel.
            this.LSign.Visible = enabled;

            // Enables all three widths and both sign buttons.
            this.EnableControls(enabled, RB16Bit, RB32Bit, RB64Bit, RBSigned, RBUnsigned);

            // Refreshes swap enabling for the current width.
            this.EnableEncodingControls(enabled);
            // Shown for integers. A following EnableStringControls call may hide it again.
            this.EnableDeadband(true);
        }

        private void RBInteger_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing a radio button also raises CheckedChanged, so only the newly checked button
            // acts.
            if ((sender as RadioButton).Checked)
            {
                using (this.SuppressUpdates())
                {
                    // Order matters: the other two groups are hidden first so the integer call,
                    // made last, decides the final visibility and the deadband.
                    this.EnableStringControls(false);
                    this.EnableFloatControls(false);
                    // Called last so its settings are the ones that remain.
                    this.EnableIntControls(true);
                }
            }
        }

        private void RBFloat_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                using (this.SuppressUpdates())
                {
                    // Same order rule: the float settings applied last are the ones that remain
                    // visible and enabled.
                    EnableIntControls(false);
                    EnableStringControls(false);
                    // Shows swap and width controls and enables 32 and 64 bits.
                    EnableFloatControls(true);

                    // Force 16-bit off for a float since 32-bit is likely

                    if (RB16Bit.Checked || (!RB32Bit.Checked && !RB64Bit.Checked))
                        RB32Bit.Checked = true;
                }
            }
        }

        private void RBString_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                using (this.SuppressUpdates())
                {
                    // The string settings come last, so their hidden deadband and visible encoding
                    // panel remain.
                    EnableIntControls(false);
                    EnableFloatControls(false);
                    // Shows encoding buttons and swap row and hides deadband.
                    EnableStringControls(true);

                    // A string always gets an encoding, ASCII by default, so
                    // GetCurrentConfiguration never falls back to 2 bytes for lack of one.
                    if (!RBAscii.Checked && !RBUtf16.Checked && !RBUtf8.Checked)
                        RBAscii.Checked = true;
                }
            }
        }

        private void RBDirectCopy_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                // Direct copy uses no coefficients, ranges or clamps, so all are disabled. Their
                // text is still parsed into the transform on OK.
                EnableControls(false, TBAdd, TBMultiply, TBMinPoint, TBMaxPoint, TBMinModbus, TBMaxModbus, CBClampMin, CBClampMax);
            }
        }

        private void RBLinearTransform_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                // Range and clamp inputs are disabled, though their values are still stored.
                EnableControls(false, TBMinPoint, TBMaxPoint, TBMinModbus, TBMaxModbus, CBClampMin, CBClampMax);
                // Only the multiply and add boxes can be edited in linear mode.
                EnableControls(true, TBAdd, TBMultiply);
            }
        }

        private void RBLinearRangeMap_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                // In range mode the coefficients are derived from the four range boxes, so they
                // are read-only.
                EnableControls(false, TBAdd, TBMultiply);
                // Enables the range inputs and both clamp boxes.
                EnableControls(true, TBMinPoint, TBMaxPoint, TBMinModbus, TBMaxModbus, CBClampMin, CBClampMax);
            }
        }

        private void CBConvertType_CheckedChanged(object sender, EventArgs e)
        {
            // The target type can be chosen only while conversion is on. Its selection is still
            // stored when it is disabled.
            EnableControls((sender as CheckBox).Checked, CBTargetType);
        }

        private void TBMultiply_TextChanged(object sender, EventArgs e)
        {
        }

        private void TBAdd_TextChanged(object sender, EventArgs e)
        {
        }

        private void TBMinModbus_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke and on programmatic sets, whatever the mode. Text that does
            // not parse leaves the multiply and add boxes unchanged.
            ComputeLinearFromRange();
        }

        private void TBMinPoint_TextChanged(object sender, EventArgs e)
        {
            // Same recompute when the point minimum changes.
            ComputeLinearFromRange();
        }

        private void TBMaxModbus_TextChanged(object sender, EventArgs e)
        {
            // Same recompute when the Modbus maximum changes.
            ComputeLinearFromRange();
        }

        private void TBMaxPoint_TextChanged(object sender, EventArgs e)
        {
            // Same recompute when the point maximum changes.
            ComputeLinearFromRange();
        }

        private bool ComputeLinearFromRange()
        {
            // Hold the four parsed range values.
            double minReg, maxReg, minPoint, maxPoint;
            // Stays false unless all four fields parse and the slope is usable.
            bool converted = false;

            // All four must parse. One bad field stops the computation and leaves the coefficient
            // boxes as they were.
            if (double.TryParse(TBMinModbus.Text, out minReg) && double.TryParse(TBMaxModbus.Text, out maxReg) && double.TryParse(TBMinPoint.Text, out minPoint) && double.TryParse(TBMaxPoint.Text, out maxPoint))
            {
                try
                {
                    // Slope of the line through (minReg, minPoint) and (maxReg, maxPoint). For
                    // registers 4..20 mapped to 0..100 it is 100 / 16 = 6.25.
                    double mult = (maxPoint - minPoint) / (maxReg - minReg);
                    // Offset that maps minReg onto minPoint: 0 - 4 × 6.25 = -25, so 20 maps to 20
                    // × 6.25 - 25 = 100.
                    double sum = minPoint - minReg * mult;

                    // Equal register bounds give an infinite or NaN slope from double division,
                    // and equal point bounds give 0. All are rejected, leaving the coefficient
                    // boxes unchanged.
                    if (mult != 0 && !double.IsInfinity(mult) && !double.IsNaN(mult))
                    {
                        // Setting these texts fires their TextChanged handlers, which do nothing,
                        // so there is no recursion.
                        TBMultiply.Text = mult.ToString();
                        TBAdd.Text = sum.ToString();
                        // Reported to validation as success.
                        converted = true;
                    }
                }
                catch
                {
                    // throw it away
                }
            }

            // False means the coefficient boxes were not rewritten.
            return converted;
        }

        private void TBAddress_MouseEnter(object sender, EventArgs e)
        {
            // Address syntax help, shown while the mouse is over the address box.
            string tooltip =
                "Enter the address as an offset from the start of the selected I/O block.\r\n" +
                "If you have selected one-based addressing then the address will be in the \r\n" +
                "range of 1-65536 instead of 0-65535.\r\n\r\n" +
                "Addresses can be modified as follows:\r\n" +
                "Digital:\r\n" +
                "    address-address - Pack digital bits into a single integer\r\n" +
                "    address[N] - Create an array of N digital values\r\n" +
                "Analog:\r\n" +
                "    address.bit - Select a single bit from an integer\r\n" +
                "    address.bit-bit - Select a range of bits from an integer\r\n" +
                "    address[N] - Create an array of N integers\r\n" +
                "String:\r\n" +
                "    address[N] - A string spanning N sequential analog (16-bit) registers\r\n";

            // Reset on each entry because TBPointName_MouseEnter changes the title of the same
            // shared tooltip.
            TTAddress.ToolTipTitle = "Modbus Address (offset)";
            // Shown programmatically on mouse entry rather than through SetToolTip, so the text
            // can be built when it is needed.
            TTAddress.Show(tooltip, sender as Control, 0);
        }

        private void TBAddress_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip when the mouse leaves.
            TTAddress.Hide(sender as Control);
        }

        private void TBPointName_MouseEnter(object sender, EventArgs e)
        {
            // Changes the title of the shared tooltip. The address handler sets its own title
            // back.
            TTAddress.ToolTipTitle = "Data Point Name";
            string tooltip =
                "Enter the point name, with no preceding data domain name.\r\n" +
                "It the point name contains a '.' character branches in the data\r\n" +
                "hierarchy will be automatically created.\r\n";

            // Ranges add help on the numbering specifier that TBPointName_Validating requires.
            if (this.Point is ModbusRangeMap)
            {
                tooltip += "\r\nRange names must include a replacement specifier as {0} or {0:Dn}\r\n" +
                "where n is a number of digits.  The specifier will be replaced by\r\n" +
                "a sequentially increasing counter starting at the value in the\r\n" +
                "'Start Number' field, increasing by one for each point in the range.";
            }

            // Shown for the name box with the same call the address box uses.
            TTAddress.Show(tooltip, sender as Control, 0);
        }

        private void TBPointName_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip when the mouse leaves.
            TTAddress.Hide(sender as Control);
        }
    }
}
