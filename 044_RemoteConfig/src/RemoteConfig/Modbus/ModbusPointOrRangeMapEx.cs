/*
 * Keeps a Modbus point's numeric address fields (Address, ArrayLength, BitStart, BitEnd) and its
 * editable text form AddressString in step, and builds Modbus data types from short type codes.
 * Changing a numeric field regenerates the text through ComputeAddressString and GetAddressString.
 * Assigning the text parses it back through ParseAddressString and ParseAddress. Both directions
 * read the one-based addressing flags from the client spec given to SetClient, and share the
 * IsComputingAddress flag so one direction's writes do not start the other. The static
 * GetPointType and CreateDataType turn a code such as "i4.-w" into a point type or a
 * ModbusDataTypeEx.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace RemoteConfig.Modbus
{
    public class ModbusPointOrRangeMapEx :
        Valrotia.NancyApi.Model.ModbusPointOrRangeMap,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Backing text for the address as the user sees it, using the client's one-based offsets,
        /// for example "101.4-8" or "40[10]".
        /// </summary>
        private string _AddressString;
        public string AddressString
        {
            get { return _AddressString; }
            set
            {
                // An ordinal equality check stops a write of the same text from raising a
                // notification, so identical text is never parsed again.
                if (string.Equals(_AddressString, value, StringComparison.Ordinal))
                    return;

                _AddressString = value;
                OnPropertyChanged("AddressString");
            }
        }

        /// <summary>
        /// Supplies OneBasedAddressing and OneBasedBitAddressing; while it is null, computing does
        /// nothing and parsing reports "Object not ready".
        /// </summary>
        private Valrotia.NancyApi.Model.ModbusClientSpec ClientSpec;
        /// <summary>
        /// Re-entrancy guard shared by ComputeAddressString and ParseAddressString: while one runs,
        /// the other does no work, so a text change and the field writes it causes cannot call each
        /// other in a loop.
        /// </summary>
        bool IsComputingAddress = false;

        public ModbusPointOrRangeMapEx() : base()
        {
            // ParseAddress and GetAddressString cast DataType to ModbusDataTypeEx, so a fresh
            // instance is given the derived type from the start.
            this.DataType = new ModbusDataTypeEx();
            // The instance listens to its own notifications; this is what drives the two-way sync
            // between the numeric fields and AddressString.
            this.PropertyChanged += ModbusPointOrRangeMapEx_PropertyChanged;
        }

        private void ModbusPointOrRangeMapEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string errorMessage;
            switch(e.PropertyName)
            {
                case "Address":
                case "ArrayLength":
                case "BitStart":
                case "BitEnd":
                    // A numeric field changed, so the text is rebuilt; if this change came from a
                    // parse in progress, the guard makes this a no-op.
                    ComputeAddressString();
                    break;

                case "AddressString":
                    // Parse result and message are dropped here; callers needing the error text
                    // must call ParseAddressString themselves.
                    ParseAddressString(out errorMessage);
                    break;
            }
        }

        // This needs to be invoked any time the client changes
        public void SetClient(ModbusClientSpec spec)
        {
            // Unsubscribing from the old spec before replacing the reference keeps a previous
            // client's flag changes from rewriting this point's text.
            DetachClientChangeHandler();
            this.ClientSpec = spec;
            AttachClientChangeHandler();
            ComputeAddressString();
        }

        /// <summary>
        /// Flipping either one-based flag changes how the stored zero-based values are shown, so
        /// the text is regenerated; the stored fields are left as they are.
        /// </summary>
        private void ClientSpec_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "OneBasedAddressing":
                case "OneBasedBitAddressing":
                    ComputeAddressString();
                    break;
            }
        }

        private void AttachClientChangeHandler()
        {
            if (ClientSpec != null)
            {
                ClientSpec.PropertyChanged += ClientSpec_PropertyChanged;
            }
        }

        private void DetachClientChangeHandler()
        {
            if (ClientSpec != null)
            {
                ClientSpec.PropertyChanged -= ClientSpec_PropertyChanged;
            }
        }


        /// <summary>
        /// Routes a derived source to the overload that also carries over the client spec; a plain
        /// base source copies only base fields and leaves the current client in place.
        /// </summary>
        public override void CopyFrom(ModbusPointOrRangeMap other)
        {
            if (other is ModbusPointOrRangeMapEx)
            {
                CopyFrom(other as ModbusPointOrRangeMapEx);
            }
            else
            {
                base.CopyFrom(other);
            }
            // DataType is rebuilt as a ModbusDataTypeEx filled from the source, so after copying
            // it still has the derived type the address code casts to.
            this.DataType = new ModbusDataTypeEx();
            this.DataType.CopyFrom(other.DataType);

            return;
        }

        public void CopyFrom(ModbusPointOrRangeMapEx other)
        {
            base.CopyFrom(other);
            this.DataType = new ModbusDataTypeEx();
            this.DataType.CopyFrom(other.DataType);

            // SetClient subscribes to the source's spec and recomputes the text, so the copy
            // formats its address the same way as the source.
            this.SetClient(other.ClientSpec);
        }

        public override ModbusPointOrRangeMap Copy()
        {
            var p = new ModbusPointOrRangeMapEx();
            // The static type of this is ModbusPointOrRangeMapEx, so the derived overload is
            // chosen and the copy keeps the client spec.
            p.CopyFrom(this);
            return p;
        }

        /// <summary>
        /// Formats the stored zero-based fields into AddressString; it only runs with a client spec
        /// and a non-null Address. ArrayLength, BitStart, BitEnd and both client flags are read
        /// with .Value, so they must hold values.
        /// </summary>
        public void ComputeAddressString()
        {
            if (!IsComputingAddress)
            {
                try
                {
                    IsComputingAddress = true;
                    if (ClientSpec != null)
                    {
                        if (Address != null)
                        {
                            bool oneBasedAddressing = ClientSpec.OneBasedAddressing.Value;
                            bool oneBasedBitAddressing = ClientSpec.OneBasedBitAddressing.Value;
                            // This write raises the AddressString notification; ParseAddressString
                            // sees the guard set and returns "Address is being computed" without
                            // parsing.
                            this.AddressString = GetAddressString(
                                Address.Value,
                                ArrayLength.Value,
                                BitStart.Value,
                                BitEnd.Value,
                                oneBasedAddressing,
                                oneBasedBitAddressing);
                        }
                    }
                }
                finally
                {
                    IsComputingAddress = false;
                }
            }
            return;
        }

        /// <summary>
        /// Applies AddressString to the numeric fields using the client's offsets and Count as the
        /// repeat count. On success errorMessage is null and the fields are updated; otherwise it
        /// holds the reason.
        /// </summary>
        public void ParseAddressString(out string errorMessage)
        {
            if(ClientSpec != null)
            {
                if (!IsComputingAddress)
                {
                    try
                    {
                        IsComputingAddress = true;
                        bool oneBasedAddressing = ClientSpec.OneBasedAddressing.Value;
                        bool oneBasedBitAddressing = ClientSpec.OneBasedBitAddressing.Value;
                        // Fields assigned inside ParseAddress may raise notifications, but the
                        // guard set above makes the resulting ComputeAddressString calls return at
                        // once, so the user's text is not reformatted while being parsed.
                        this.ParseAddress(AddressString, Count.Value, oneBasedAddressing, oneBasedBitAddressing, out errorMessage);
                    }
                    finally
                    {
                        IsComputingAddress = false;
                    }
                }
                else
                {
                    errorMessage = "Address is being computed";
                }
            }
            else
            {
                errorMessage = "Object not ready";
            }
        }

        /// <summary>
        /// First address after this point. A range spans NAddrs times Count; otherwise it spans
        /// NAddrs times the array length, counting a non-array as 1. Example: Address 100, NAddrs
        /// 2, ArrayLength 5 gives 110; as a range with Count 3 it gives 106.
        /// </summary>
        public virtual int 
            GetNextAddress()
        {
            ModbusDataType data = DataType;         // just caching
            int nextAddress;

            if (this.IsRange.Value)
            {
                nextAddress = this.Address.Value + data.NAddrs.Value * this.Count.Value;
            }
            else
            {
                nextAddress = this.Address.Value + data.NAddrs.Value * (ArrayLength.Value > 0 ? ArrayLength.Value : 1);
            }

            return nextAddress;
        }

        /// <summary>
        /// Identity wrapper around every user-facing message in ParseAddress; it returns the text
        /// unchanged.
        /// </summary>
        string _(string s)
        {
            return s;
        }

        /// <summary>
        /// Accepts four forms: "addr", "addr.bit" or "addr.start-end" for bit fields, "start-end"
        /// with no dot, and "addr[len]" for arrays. It checks the text against the data type, the
        /// address space and the repeat count, then stores zero-based values. It returns false with
        /// a message at the first check that fails.
        /// </summary>
        public virtual bool ParseAddress(
            string address,
            int repeatCount,
            bool oneBasedAddressing,
            bool oneBasedBitAddressing,
            out string errorMessage)
        {
            ModbusPointOrRangeMapEx znt = this;

            var addrParts = address.Split(new char[] { '.' });
            int bitStart = -1, bitEnd = -1;
            int addr = 0;
            int arrayLength = 0;
            // Accepted user-visible address range: 0 to 65535 zero-based, 1 to 65536 one-based.
            int minAddr = oneBasedAddressing ? 1 : 0;
            int maxAddr = oneBasedAddressing ? 65536 : 65535;
            ModbusDataTypeEx dt = (znt.DataType as ModbusDataTypeEx);
            int oneBasedBitAdjustment = oneBasedBitAddressing ? 1 : 0;

            if (dt == null)
            {
                errorMessage = _("Please specify a data type");
                return false;
            }

            // Highest bit the user may type. Example: a one-word type gives 0 to 15 zero-based and
            // 1 to 16 one-based.
            var maxBit = dt.NumWords * 16 - (oneBasedBitAddressing ? 0 : 1);       // Highest bit number

            // Check for bit field
            bool haveRange = false;
            bool haveStartAndEndBit = false;
            // Split on '.' gives one part for plain text and two for one dot; a third part means
            // two or more dots.
            if (addrParts.Length > 2)
            {
                errorMessage = _("Addresses can contain zero or one dot characters");
                return false;
            }

            // Types flagged as discrete cannot take the "addr.bit" form.
            if (dt.IsDiscrete && addrParts.Length > 1)
            {
                errorMessage = _("Digital values cannot contain a bit filed specifier");
                return false;
            }

            // A dot selects the bit-field form; the part after it is a bit or a dash-separated
            // start and end bit.
            if (addrParts.Length > 1)
            {
                var bitParts = addrParts[1].Split(new char[] { '-' });
                if (bitParts.Length > 2)
                {
                    errorMessage = _("Bit field specifier may contain a single dash character");
                    return false;
                }

                if (address.Contains('[') || address.Contains(']'))
                {
                    errorMessage = _("Arrays may not contain bit field specifiers");
                    return false;
                }

                // Parse bit numbers (bitStart through bitEnd) and check for validity
                // Convert to internal bit addressing (0-based) after checking value constraints
                if (bitParts.Length >= 1)
                {
                    // Split always yields at least one element, so this block always runs. An
                    // empty or non-numeric bit fails TryParse and takes the same range message.
                    if (!int.TryParse(bitParts[0], out bitStart) ||
                        bitStart < oneBasedBitAdjustment || bitStart > maxBit)
                    {
                        errorMessage = string.Format(_("Bit field must be in the range of {0} - {1}"), oneBasedBitAdjustment, maxBit);
                        return false;
                    }
                }
                // Without an end bit, the field covers the single start bit.
                bitEnd = bitStart;

                if (bitParts.Length > 1)
                {
                    haveStartAndEndBit = true;
                    if (!int.TryParse(bitParts[1], out bitEnd) ||
                        bitEnd > maxBit || bitEnd < bitStart)
                    {
                        errorMessage = string.Format(
                            _("End bit must be in the range of {0} - {1}"), bitStart, maxBit);
                        return false;
                    }
                }

                // Bits are checked in the user's numbering, then shifted to zero-based for
                // storage. Example: one-based "5.3-7" is stored as BitStart 2, BitEnd 6.
                bitStart -= oneBasedBitAddressing ? 1 : 0;
                bitEnd -= oneBasedBitAddressing ? 1 : 0;
                haveRange = true;
            }
            else
            {
                // Check for a bit range (e.g., 3-7)
                if (addrParts[0].Contains('-'))
                {
                    // Without a dot, a dash gives the "start-end" form. Both ends are checked
                    // against the address limits rather than maxBit, and addrParts becomes the two
                    // ends so that addr below is taken from the start.
                    addrParts = addrParts[0].Split(new char[] { '-' });
                    if (addrParts.Length > 2)
                    {
                        errorMessage = _("Bit field cannot contain multiple dash characters");
                        return false;
                    }
                    if (!int.TryParse(addrParts[0], out bitStart) || !int.TryParse(addrParts[1], out bitEnd))
                    {
                        errorMessage = _("Start and end of bit field must be numeric");
                        return false;
                    }
                    if (bitStart < minAddr || bitEnd > maxAddr || bitEnd < bitStart)
                    {
                        errorMessage = string.Format(
                            _("Bit addresses must be in the range of {0} to {1}"), 
                            minAddr, maxAddr);
                        return false;
                    }
                    // The difference may be at most 64, so up to 65 items inclusive are accepted.
                    // Example: "10-74" passes and "10-75" fails.
                    if ((bitEnd - bitStart) > 64)
                    {
                        errorMessage = _("Bit field cannot exceed 64 bits in length");
                        return false;
                    }
                    // The span length is stored as the array length. Example: "3-7" gives 5.
                    arrayLength = bitEnd - bitStart + 1;
                }
                else
                {
                    // The plain-address path clears any earlier bit field.
                    znt.BitStart = -1;
                    znt.BitEnd = -1;
                }
            }

            // Look for an array specifier
            if (address.Contains('[') || address.Contains(']'))
            {
                // The pattern is anchored, so only digits, '[', digits, ']' match. Extra text such
                // as a dot is rejected; the dot path has already refused brackets.
                var arrayParts = Regex.Matches(address, @"^([0-9]+)\[([0-9]+)\]$");
                if (arrayParts == null || arrayParts.Count == 0)
                {
                    errorMessage = _("Invalid array specifier syntax");
                    return false;
                }
                if ((!int.TryParse(arrayParts[0].Groups[1].Value, out addr) ||
                    !int.TryParse(arrayParts[0].Groups[2].Value, out arrayLength)))
                {
                    errorMessage = _("Invalid array specifier syntax");
                    return false;
                }
            }
            else
            {
                if (!int.TryParse(addrParts[0], out addr))
                {
                    errorMessage = _("Address must be a number or bit field");
                    return false;
                }
            }

            // Checked in the user's numbering before the one-based shift at the end.
            if (addr < minAddr || addr > maxAddr)
            {
                errorMessage = string.Format(
                    _("Address must be in the range {0} - {1}"), 
                    minAddr, maxAddr);
                return false;
            }

            // Example: zero-based addr 65530 with 3 two-word elements gives 65536, which exceeds
            // 65535, so the array is rejected.
            if (arrayLength > 0 && ((addr + arrayLength * dt.NumWords) > maxAddr))
            {
                errorMessage = string.Format(
                    _("Array is too long to fit in the available address space {0} - {1}"),
                    minAddr, maxAddr);
                return false;
            }

            // Adjust maxAddr to account for repeated addresses, which is a pain
            // due to discrete IO having a bit/round address granularity and supporting
            // ranges (which each take extra address space according to the # of bits in the range)

            maxAddr = 65536
                - repeatCount
                    * dt.NumWords
                    * (arrayLength > 0 ? arrayLength : 1);

            // This applies only to a single bit ("addr.bit"). The zero-based bit plus the repeat
            // count must not exceed the type's bit count. Example: one word, bit 12, repeat 5
            // gives 17, which is over 16 and rejected.
            if (haveRange && !haveStartAndEndBit &&
                ((bitStart + repeatCount) > (dt.NumWords * 16)))
            {
                errorMessage =
                        string.Format(_("Bit number cannot exceed the length of the data type ({0} bits)"),
                        (dt.NumWords * 16));
                return false;
            }

            // maxAddr has just been narrowed to 65536 minus repeat count times words times array
            // length (1 if no array). Example: repeat 10, two words, no array gives 65516, so addr
            // 65520 is rejected here.
            if (addr > maxAddr)
            {
                errorMessage = string.Format(_("Address must be in the range {0} - {1}"), minAddr, maxAddr);
                return false;
            }

            // Compute final address
            znt.BitStart = bitStart;
            znt.BitEnd = bitEnd;
            // The address is stored zero-based; one-based 101 becomes 100. Bit numbers were
            // already shifted above; in the "start-end" form they are stored as typed.
            znt.Address = addr - (oneBasedAddressing ? 1 : 0);
            znt.ArrayLength = arrayLength;
            errorMessage = null;

            return true;
        }

        /// <summary>
        /// Formats the given zero-based values in the user's numbering. Bit form: "addr.bit", or
        /// "addr.start-end". Discrete bit ranges: "start-end" without the address. Arrays:
        /// "addr[len]". Otherwise the bare address. DataType must be a ModbusDataTypeEx because
        /// IsDiscrete is read from it.
        /// </summary>
        public string GetAddressString(
            int addr, int arrayLength, int bitStart, int bitEnd, bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            ModbusPointOrRangeMapEx znt = this;
            string result;
            int oneAdjustment = oneBasedAddressing ? 1 : 0;
            // Whether bits get the +1 is decided from this object's BitStart field, not the
            // bitStart parameter, so a cleared bit field (-1) stays -1 and selects the non-bit
            // branches.
            int oneBitAdjustment = (oneBasedBitAddressing && znt.BitStart.Value >= 0) ? 1 : 0;

            ModbusDataTypeEx dt = (znt.DataType as ModbusDataTypeEx);
            addr = addr + oneAdjustment;
            bitStart += oneBitAdjustment;
            bitEnd += oneBitAdjustment;

            // Example with both one-based flags: stored Address 99, BitStart 3, BitEnd 7 gives
            // "100.4-8"; BitStart equal to BitEnd 3 gives "100.4".
            if (bitStart != -1)
            {
                if (bitEnd != bitStart)
                {
                    if (dt.IsDiscrete)
                    {
                        result = string.Format("{0}-{1}", bitStart, bitEnd);
                    }
                    else
                    {
                        result = string.Format("{0}.{1}-{2}", addr, bitStart, bitEnd);
                    }
                }
                else
                {
                    result = string.Format("{0}.{1}", addr, bitStart);
                }
            }
            else if (arrayLength > 0)
            {
                result = string.Format("{0}[{1}]", addr, arrayLength);
            }
            else
            {
                result = string.Format("{0}", addr);
            }
            return result;
        }

        /// <summary>
        /// Maps a type code to a point type by first building a data type for it. If that fails,
        /// errorMessage holds the reason and the default UInt16 is returned.
        /// </summary>
        public static ModbusPointType GetPointType(string ioType, out string errorMessage)
        {
            var dt = CreateDataType(ModbusIoBlockType.MB_AI, ioType, out errorMessage);
            ModbusPointType pointType = ModbusPointType.UInt16;
            bool isUnsigned;
            int bssize;

            if (dt != null)
            {
                // The code is lowercased but not trimmed here, unlike in CreateDataType.
                switch (ioType.ToLower()[0])
                {
                    case 'b':
                        pointType = ModbusPointType.UInt8;
                        break;

                    case 'r':
                        // Total bytes come from bytes per address times the address count.
                        // Example: "r4" gives 2 times 2, so Float; "r8" gives 2 times 4, so
                        // Double.
                        bssize = dt.BytesPerAddr.GetValueOrDefault(0) * dt.NAddrs.GetValueOrDefault(0);
                        pointType = (bssize == 4) ? ModbusPointType.Float : ModbusPointType.Double;
                        break;

                    case 's':
                        pointType = ModbusPointType.UInt16;
                        break;

                    case 'i':
                        isUnsigned = dt.SignType == ModbusSignType.Unsigned;
                        bssize = dt.BytesPerAddr.GetValueOrDefault(0) * dt.NAddrs.GetValueOrDefault(0);

                        // Example: "i4.-" gives 4 bytes, Unsigned, so UInt32. A size other than 2,
                        // 4 or 8 keeps UInt16.
                        switch (bssize)
                        {
                            case 2:
                                pointType = isUnsigned ? ModbusPointType.UInt16 : ModbusPointType.Int16;
                                break;
                            case 4:
                                pointType = isUnsigned ? ModbusPointType.UInt32 : ModbusPointType.Int32;
                                break;
                            case 8:
                                pointType = isUnsigned ? ModbusPointType.UInt64 : ModbusPointType.Int64;
                                break;
                        }
                        break;
                    default:
                        // This throw is outside any try, so unlike in CreateDataType it reaches
                        // the caller as an exception.
                        throw new Exception(string.Format("Invalid data type: {0}: use b,i,r or s", ioType[0]));
                }
            }
            return pointType;
        }

        /// <summary>
        /// The code is a letter (b, i, r or s), a size, then optionally a dot and flag letters.
        /// Example: "i4.-w" gives Integer, two addresses of two bytes, Unsigned, SwapWords. Any
        /// exception, including from an empty code or an unparsable size, is turned into
        /// errorString with a null result.
        /// </summary>
        public static ModbusDataTypeEx CreateDataType(
            ModbusIoBlockType blockType,
            string ioType,
            out string errorString)
        {
            bool isString = false;
            ModbusDataTypeEx newDt;
            try {
                newDt = new ModbusDataTypeEx
                {
                    SignType = ModbusSignType.Signed,
                    SwapBytes = false,
                    SwapWords = false,
                    SwapDwords = false,
                    IoBlockType = blockType
                };

                // Trimmed and lowercased so that "  I4.W " reads the same as "i4.w".
                ioType = ioType.ToLower().Trim();

                switch (ioType[0])
                {
                    case 'b':
                        newDt.ParseType = ModbusParseType.Integer;
                        break;

                    case 'r':
                        newDt.ParseType = ModbusParseType.Float;
                        break;

                    case 's':
                        isString = true;
                        newDt.ParseType = ModbusParseType.String;
                        break;

                    case 'i':
                        newDt.ParseType = ModbusParseType.Integer;
                        break;

                    default:
                        throw new Exception(string.Format("Invalid data type: {0}: use b,i,r or s", ioType[0]));
                }

                // Only the part before the first dot and the part after it are used; text after a
                // second dot is ignored.
                string[] ss = ioType.Split('.');

                // Substring(1) skips the type letter; int.Parse throws for a missing or
                // non-numeric size, which the catch turns into the message.
                int size = int.Parse(ss[0].Substring(1)); // Skip the type
                switch (size)
                {
                    // Size 1 sets neither NAddrs nor BytesPerAddr, leaving the data type's own
                    // values.
                    case 1:
                        break;
                    case 2:
                        newDt.NAddrs = 1;
                        newDt.BytesPerAddr = 2;
                        if (isString) newDt.StringType = ModbusStringType.ASCII;
                        break;

                    case 4:
                        newDt.NAddrs = 2;
                        newDt.BytesPerAddr = 2;
                        break;

                    case 8:
                        newDt.NAddrs = 4;
                        newDt.BytesPerAddr = 2;
                        break;

                    case 10:        // 10 character ASCII string
                        newDt.NAddrs = 1;
                        newDt.BytesPerAddr = 1;
                        if (isString) newDt.StringType = ModbusStringType.ASCII;
                        break;

                    default:
                        throw new Exception(string.Format("Invalid data size: {0}: use 1, 2, 4 or 8", size));
                }

                // Each flag character is applied in order; repeating a flag has no further effect.
                if (ss.Length > 1)
                {
                    for (int i = 0; i < ss[1].Length; i++)
                    {
                        switch (ss[1][i])
                        {
                            case 'i':       // Intel byte ordering; no change needed
                                break;          // In Intel order by default

                            case 'd':
                                newDt.SwapDwords = true;
                                break;

                            case 'w':
                                newDt.SwapWords = true;
                                break;

                            case 'b':
                                newDt.SwapBytes = true;
                                break;

                            case '-':
                                newDt.SignType = ModbusSignType.Unsigned;
                                break;

                            // 'u' marks a string as ASCII only when its size gave one byte per
                            // address (size 10); otherwise it does nothing.
                            case 'u':
                                if (isString)
                                {
                                    if (newDt.BytesPerAddr == 1) newDt.StringType = ModbusStringType.ASCII;
                                }
                                break;

                            default:
                                throw new Exception(string.Format("Invalid data type flag: {0}: use d, w, b, i, or -", ss[1][i]));
                        }
                    }
                }
                errorString = null;
            }
            catch (Exception ex)
            {
                // A failure of any kind yields a null data type, with the exception message as the
                // reason.
                errorString = ex.Message;
                newDt = null;
            }
            return newDt;
        }
    }
}
