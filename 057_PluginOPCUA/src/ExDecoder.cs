/*
 * Turns the body of an OPC UA structure into a list of named field values, guided by a
 * StructuredType from a binary type dictionary. The public Decode overloads build a message
 * context and a BinaryDecoder. The private Decode then walks the fields in declared order and
 * reads each standard-typed field from the stream through InnerDecode. Consecutive bit fields are
 * read as a group instead: their widths are summed, the total is read as int64, int32 and byte
 * chunks by GetBitFiledValues, and UpdateBitValues writes a 0 or 1 into each bit field's entry.
 * Entries are kept in a dictionary keyed by field name, so later fields can look up their switch,
 * length and referenced fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Schema.Binary;




namespace Plugin_OPCUA
{
    public class ExDecoder
    {
        /// <summary>
        /// Decodes the ExtensionObject passed in.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="type">The type.</param>
        /// <param name="exObj">The ex boj.</param>
        /// <returns></returns>
        public static IList<FieldValue> Decode(Session session, StructuredType type, ExtensionObject exObj)
        {
            // Without a session the shared global context is used. With one, a fresh context
            // carries that server's namespace and server URI tables and its encodeable factory, so
            // namespace indexes in the body are read against that server's tables.
            ServiceMessageContext context = ServiceMessageContext.GlobalContext;
            if (session != null)
            {
                context = new ServiceMessageContext();
                context.NamespaceUris = session.NamespaceUris;
                context.ServerUris = session.ServerUris;
                context.Factory = session.Factory;
            }

            IDecoder decoder = null;
            // Only Binary encoding gets a decoder. Any other encoding leaves decoder null, which
            // makes the private Decode return null.
            switch (exObj.Encoding)
            {
                case ExtensionObjectEncoding.Binary:
                    decoder = new BinaryDecoder(exObj.Body as byte[], context);
                    break;

                default:
                    break;
            }

            return Decode(decoder, type, exObj.Body as byte[]);
        }

        /// <summary>
        /// Works like the overload above, but the body and its encoding are passed separately
        /// instead of inside an ExtensionObject.
        /// </summary>
        public static IList<FieldValue> Decode(Session session, StructuredType type, byte[] body, ExtensionObjectEncoding encoding)
        {
            ServiceMessageContext context = ServiceMessageContext.GlobalContext;
            if (session != null)
            {
                context = new ServiceMessageContext();
                context.NamespaceUris = session.NamespaceUris;
                context.ServerUris = session.ServerUris;
                context.Factory = session.Factory;
            }

            IDecoder decoder = null;
            switch (encoding)
            {
                case ExtensionObjectEncoding.Binary:
                    decoder = new BinaryDecoder(body, context);
                    break;

                default:
                    break;
            }

            return Decode(decoder, type, body);
        }

        /// <summary>
        /// Returns null when no decoder was made or no type is given. Otherwise it returns one
        /// FieldValue per distinct field name. The body argument is not read here: every byte comes
        /// through the decoder, whose position advances with each read, so fields must be visited
        /// in declared order.
        /// </summary>
        private static IList<FieldValue> Decode(IDecoder decoder, StructuredType type, byte[] body)
        {
            if ((decoder == null) || (type == null))
            {
                return null;
            }

            // A later field with the same name replaces the earlier entry. Switch, length and
            // reference lookups only see fields already visited.
            IDictionary<string, FieldValue> fieldValues = new Dictionary<string, FieldValue> { };
            List<FieldValue> bitList = new List<FieldValue>();
            bool isBitValue = false;
            // bitList holds the pending run of bit fields and bitMask holds the summed width of
            // that run in bits.
            uint bitMask = 0;
            foreach (FieldType item in type.Field)
            {
                FieldValue fieldValue = new FieldValue(item);
                fieldValue.Value = ExtensionObjectUtils.InitialzeFieldValue(fieldValue);
                // A non-bit field ends a run of bits, so the run is read now: those bits lie ahead
                // of this field in the body. It also happens before the switch check, so a switch
                // field that points at a bit sees its decoded 0 or 1.
                if (fieldValue.TypeName.Name.ToLowerInvariant() != "bit" && isBitValue)
                {
                    IList<FieldValue> bitFieldValues = GetBitFiledValues(decoder, fieldValues, bitList, bitMask);
                    foreach (FieldValue bitFieldValue in bitFieldValues)
                    {
                        fieldValues[bitFieldValue.Name] = bitFieldValue;
                    }
                    isBitValue = false;
                    bitList.Clear();
                    bitMask = 0;
                }

                // A switched-off field is stored with its initial value and nothing is read, so
                // the stream stays at the start of the next enabled field.
                if (!FieldValue.IsEnableFieldValue(fieldValue, fieldValues))
                {
                    // This field is not get
                    fieldValues[fieldValue.Name] = fieldValue;
                    continue;
                }

                if (ExtensionObjectUtils.IsStandardType(fieldValue.TypeName.Name))
                {
                    if (fieldValue.TypeName.Name.ToLower() == "bit")
                    {
                        isBitValue = true;

                        // Hold the value of the bit, acquire later.
                        bitList.Add(fieldValue);

                        // Without a length field a bit counts Length bits, with 0 counted as 1;
                        // e.g. three bits with Length 0, 0 and 4 add up to 6.
                        if (string.IsNullOrEmpty(fieldValue.LengthField))
                        {
                            bitMask += (fieldValue.Length == 0) ? 1 : fieldValue.Length;
                        }
                        else
                        {
                            // A length field not yet visited adds no bits to the run's width; only
                            // an error trace is written.
                            if (fieldValues.ContainsKey(fieldValue.LengthField))
                            {
                                bitMask += GetBitLength(fieldValue, fieldValues);
                            }
                            else
                            {
                                Utils.Trace(Utils.TraceMasks.Error, "Failed to acquire the length because the length definition field was not found. Field Name='{0}'", fieldValue.Name);
                            }
                        }
                    }
                    else
                    {
                        // Decode to use the decoder.
                        fieldValue.Value = InnerDecode(decoder, fieldValues, item, fieldValue);
                    }
                }
                else
                {
                    // A field of non-standard type reads nothing from the stream. It copies the
                    // value of the field named by its type name, following such chains down to a
                    // standard-typed field, and keeps its initial value if none is found.
                    FieldValue refValue = FieldValue.GetReferenceValue(fieldValue, fieldValues);
                    if (refValue != null)
                    {
                        fieldValue.Value = refValue.Value;
                    }
                }
                fieldValues[fieldValue.Name] = fieldValue;
            }

            // A run of bits at the end of the structure is read here, since the flush above only
            // happens when a non-bit field follows.
            if (isBitValue)
            {
                GetBitFiledValues(decoder, fieldValues, bitList, bitMask);
            }

            return new List<FieldValue>(fieldValues.Values);
        }

        /// <summary>
        /// For the Bit value, bring together it as one, and gets the value.
        /// </summary>
        /// <param name="decoder"></param>
        /// <param name="fieldValues"></param>
        /// <param name="bitFieldValue"></param>
        /// <param name="bitCount"></param>
        /// <returns></returns>
        private static IList<FieldValue> GetBitFiledValues(IDecoder decoder, IDictionary<string, FieldValue> fieldValues, IList<FieldValue> bitFieldValue, uint bitCount)
        {
            List<FieldValue> test = new List<FieldValue>();

            // The width is split greedily: whole 64-bit chunks, then 32-bit chunks from the rest,
            // then bytes, with a partial byte rounded up. E.g. 77 bits give one int64 and 13 left,
            // no int32, then one byte with 5 left, rounded up to two bytes, so 80 bits are read.
            uint leftBit = bitCount;

            uint longCount = 0;
            uint intCount = 0;
            uint byteCount = 0;
            GetByteCount(64, leftBit, out longCount, out leftBit);

            if (leftBit > 0)
            {
                GetByteCount(32, leftBit, out intCount, out leftBit);
            }

            if (leftBit > 0)
            {
                GetByteCount(8, leftBit, out byteCount, out leftBit);
                if (leftBit > 0)
                {
                    byteCount++;
                }
            }


            // Chunks are read and listed in that order (int64s, then int32s, then bytes), and
            // UpdateBitValues walks the list in that order.
            IList<FieldValue> bitValues = new List<FieldValue>();

            GetBitValues(decoder, fieldValues, longCount, "int64", ref bitValues);
            GetBitValues(decoder, fieldValues, intCount, "int32", ref bitValues);
            GetBitValues(decoder, fieldValues, byteCount, "byte", ref bitValues);

            // Each bit field's 0 or 1 is written straight into its entry in fieldValues.
            UpdateBitValues(fieldValues, bitFieldValue, bitValues);

            return test;
        }

        /// <summary>
        /// Walks the bit fields in run order. position is the bit offset inside the current chunk
        /// and index is that chunk in bitValues. Each field gets only the bit at its start
        /// position, as 0 or 1, and the next field starts its width further on. E.g. with chunks
        /// int32 then byte and widths 30, 3, 1, the fields start at bits 0 and 30 of the int32, and
        /// the third at 33, which becomes bit 1 of the byte.
        /// </summary>
        private static void UpdateBitValues(IDictionary<string, FieldValue> fieldValues, IList<FieldValue> bitFieldValue, IList<FieldValue> bitValues)
        {
            int index = 0;
            int length = 0;

            // A run whose total width is 0, such as one whose only bit had an unvisited length
            // field, reads no chunks, so its fields keep their initial values.
            if (bitValues.Count == 0)
            {
                return;
            }

            long nextValue = Convert.ToInt64(GetNextBitValues(index, bitValues).Value);
            // newCal marks the first field, which uses bit 0 (mask 1). From the second field on,
            // position moves by the previous field's width, saved in length.
            bool newCal = true;
            long offset = 1;
            int position = 0;

            foreach (FieldValue item in bitFieldValue)
            {
                if (!newCal)
                {
                    position += length;
                    // Crossing a chunk boundary subtracts the width of the chunk left behind; the
                    // index check never moves past the last chunk.
                    while (position >= GetBitWidth(bitValues[index]) && index + 1 < bitValues.Count)
                    {
                        position -= GetBitWidth(bitValues[index]);
                        index++;
                        nextValue = Convert.ToInt64(GetNextBitValues(index, bitValues).Value);
                    }
                    offset = 1L << position;
                }
                length = (int)GetBitLength(item, fieldValues);

                // The indexer needs the entry to exist, and each bit field was stored in
                // fieldValues by the main loop before its run was flushed.
                FieldValue bfV = fieldValues[item.Name];
                bfV.Value = ((nextValue & offset) == 0) ? 0 : 1;

                newCal = false;
            }
        }


        /// <summary>
        /// The number of bits a bit field takes: its Length, or the value of its length field.
        /// </summary>
        private static uint GetBitLength(FieldValue item, IDictionary<string, FieldValue> fieldValues)
        {
            uint length = item.Length;

            // A named length field overrides Length: its own Length if positive, otherwise its
            // value parsed as uint. A value that does not parse sets length to 0, which then
            // becomes 1.
            if (!string.IsNullOrEmpty(item.LengthField))
            {
                FieldValue lengthFieldValue = FieldValue.GetLenghFieldValue(item, fieldValues);
                if (lengthFieldValue != null)
                {
                    if (lengthFieldValue.Length > 0) length = lengthFieldValue.Length;
                    else if (lengthFieldValue.Value != null) uint.TryParse(lengthFieldValue.Value.ToString(), out length);
                }
            }

            return (length == 0) ? 1 : length;
        }

        /// <summary>
        /// The number of bits in one value read for the bit fields (int64, int32 or byte).
        /// </summary>
        private static int GetBitWidth(FieldValue bitValue)
        {
            string typeName = bitValue.TypeName.Name;
            // Names are compared exactly. GetBitValues names its chunks in lower case, and any
            // other name counts as 8 bits.
            return (typeName == "int64") ? 64 : (typeName == "int32") ? 32 : 8;
        }

        private static FieldValue GetNextBitValues(int index, IList<FieldValue> bitValues)
        {
            return bitValues[index];
        }

        /// <summary>
        /// Splits bitCount into whole units of bit bits plus the remainder; e.g. bit 32 and
        /// bitCount 40 give 1 and 8.
        /// </summary>
        private static void GetByteCount(uint bit, uint bitCount, out uint eightByteCount, out uint fraction)
        {
            eightByteCount = bitCount / bit;
            fraction = bitCount % bit;
        }

        /// <summary>
        /// Reads length chunks of the named type one after another and appends them to bitValues.
        /// Each gets a name built from the type and its index, such as int32_0. A null list is
        /// replaced by a new one, which the caller gets back through ref.
        /// </summary>
        private static void GetBitValues(IDecoder decoder, IDictionary<string, FieldValue> fieldValues, uint length, string fieldName, ref IList<FieldValue> bitValues)
        {
            if (bitValues == null)
            {
                bitValues = new List<FieldValue>();
            }

            for (uint i = 0; i < length; i++)
            {
                // gets the value.
                FieldValue fv = new FieldValue()
                {
                    Name = fieldName + "_" + i.ToString(),
                    TypeName = new System.Xml.XmlQualifiedName(fieldName),
                    Value = 0
                };

                // The chunk serves as both the field description and the value. A failed read
                // leaves null, which Convert.ToInt64 in UpdateBitValues turns into 0.
                fv.Value = InnerDecode(decoder, fieldValues, fv, fv);

                bitValues.Add(fv);
            }
        }

        /// <summary>
        /// Reads one value at the decoder's current position according to the type name, compared
        /// case-insensitively. Any exception from a read is swallowed and null is returned. Null is
        /// also returned for bit and for unknown type names.
        /// </summary>
        private static object InnerDecode(IDecoder decoder, IDictionary<string, FieldValue> fieldValues, FieldType item, FieldValue fieldValue)
        {
            object value = null;

            try
            {
                switch (item.TypeName.Name.ToLowerInvariant())
                {
                    case "boolean": { value = decoder.ReadBoolean(item.Name); break; }
                    case "sbyte":
                        {
                            value = decoder.ReadSByte(item.Name);
                            break;
                        }
                    case "byte":
                        {
                            value = decoder.ReadByte(item.Name);
                            break;
                        }
                    case "int16":
                        {
                            value = decoder.ReadInt16(item.Name);
                            break;
                        }
                    case "uint16":
                        {
                            value = decoder.ReadUInt16(item.Name);
                            break;
                        }
                    case "int32":
                        {
                            value = decoder.ReadInt32(item.Name);
                            break;
                        }
                    case "uint32":
                        {
                            value = decoder.ReadUInt32(item.Name);
                            break;
                        }
                    case "int64":
                        {
                            value = decoder.ReadInt64(item.Name);
                            break;
                        }
                    case "uint64":
                        {
                            value = decoder.ReadUInt64(item.Name);
                            break;
                        }
                    case "float":
                        {
                            value = decoder.ReadFloat(item.Name);
                            break;
                        }
                    case "double":
                        {
                            value = decoder.ReadDouble(item.Name);
                            break;
                        }
                    // A char is one byte taken as a character code; widechar does the same with a
                    // UInt16.
                    case "char":
                        {
                            value = Convert.ToChar(decoder.ReadByte(item.Name));
                            break;
                        }
                    case "widechar":
                        {
                            value = Convert.ToChar(decoder.ReadUInt16(item.Name));
                            break;
                        }
                    case "string":
                        {
                            value = decoder.ReadString(item.Name);
                            break;
                        }
                    case "chararray":
                        {
                            // The string count comes from Length. When a length field is named and
                            // found, its Length or parsed value is used instead.
                            uint length = item.Length;

                            if(!string.IsNullOrEmpty(item.LengthField))
                            {
                                FieldValue lengthFieldValue = FieldValue.GetLenghFieldValue(fieldValue, fieldValues);
                                if (lengthFieldValue != null)
                                {
                                    if (lengthFieldValue.Length > 0) length = lengthFieldValue.Length;
                                    else if (lengthFieldValue.Value != null) uint.TryParse(lengthFieldValue.Value.ToString(), out length);
                                }
                            }

                            try
                            {
                                // A positive count reads that many strings, each an Int32 byte
                                // count followed by that many bytes, and returns a string array.
                                if (length > 0)
                                {
                                    List<String> chrArray = new List<string>();

                                    for (int i = 0; i < length; i++)
                                    {
                                        int len = decoder.ReadInt32(item.Name);
                                        if (len < 0)
                                        {
                                            // A negative byte count raises a decoding error, which
                                            // the catch below absorbs, leaving value null.
                                            throw new ServiceResultException(StatusCodes.BadDecodingError);
                                        }

                                        StringBuilder chr = new StringBuilder();

                                        // Leading zero bytes are dropped; once a non-zero byte
                                        // appears, every later byte is kept, zeros included. E.g.
                                        // count 4 with bytes 0, 0, 65, 0 gives A followed by a NUL
                                        // char.
                                        int index = 0;
                                        bool isChr = false;

                                        while (index < len)
                                        {
                                            byte v = decoder.ReadByte(item.Name);
                                            if (v != 0 || isChr)
                                            {
                                                chr.Append(Convert.ToChar(v));
                                                isChr = true;
                                            }
                                            index++;
                                        }

                                        chrArray.Add(chr.ToString());
                                    }

                                    value = chrArray.ToArray();
                                }
                                else
                                {
                                    // With count 0, a single Int32-prefixed string is read and
                                    // every byte is kept, leading zeros too.
                                    int iLen = decoder.ReadInt32(item.Name);
                                    if (iLen < 0)
                                    {
                                        throw new ServiceResultException(StatusCodes.BadDecodingError);
                                    }
                                    StringBuilder ch = new StringBuilder();

                                    for (int i = 0; i < iLen; i++)
                                    {
                                        byte v = decoder.ReadByte(item.Name);
                                        ch.Append(Convert.ToChar(v));
                                    }
                                    value = ch.ToString();
                                }
                            }
                            catch { }
                            break;
                        }
                    case "widechararray":
                        {
                            // The number of UInt16 chars comes from the length field when one is
                            // named (0 if it is not found or does not parse). Otherwise it is
                            // Length, or else a UInt32 read from the stream just before the chars.
                            uint length = 0;

                            if (!string.IsNullOrEmpty(item.LengthField))
                            {
                                FieldValue lengthFieldValue = FieldValue.GetLenghFieldValue(fieldValue, fieldValues);
                                if (lengthFieldValue != null)
                                {
                                    if (lengthFieldValue.Length > 0) length = lengthFieldValue.Length;
                                    else if (lengthFieldValue.Value != null) uint.TryParse(lengthFieldValue.Value.ToString(), out length);
                                }
                            }
                            else if (item.Length > 0)
                            {
                                length = item.Length;
                            }
                            else
                            {
                                length = decoder.ReadUInt32(item.Name);
                            }
                            
                            // A count of 0 reads no chars and leaves the result null, not an empty
                            // string.
                            if (length > 0)
                            {
                                StringBuilder value1 = new StringBuilder();

                                for (int i = 0; i < length; i++)
                                {
                                    UInt16 v = decoder.ReadUInt16(item.Name);
                                    value1.Append(Convert.ToChar(v));
                                }
                                value = value1.ToString();
                            }

                            break;
                        }

                    case "datetime":
                        {
                            value = decoder.ReadDateTime(item.Name);
                            break;
                        }
                    case "bytestring":
                        {
                            value = decoder.ReadByteString(item.Name);
                            break;
                        }
                    case "guid":
                        {
                            value = decoder.ReadGuid(item.Name);
                            break;
                        }

                    // Bits are read as grouped chunks by GetBitFiledValues, so a single bit yields
                    // null here.
                    case "bit":
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch
            {
            }

            return value;
        }
    }
}
