/*
 * Turns a list of structure field values into OPC UA binary bytes, writing each field in list
 * order with the encoder's typed writers. The session-based entry builds an encoding context from
 * the session's namespace table, server table and factory, or uses the global context when there
 * is no session. It then picks an encoder by the ExtensionObject's encoding and hands off to the
 * encoder-based entry, which does the field-by-field work. Fields without a name, fields switched
 * off by another field, and fields whose type name is not recognised add no bytes. Values arrive
 * as objects and are mostly converted through their string form, with unparsable input replaced by
 * a zero, empty or default value instead of raising an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Schema.Binary;



namespace Plugin_OPCUA {
    /// <summary>
    /// Stateless holder for two static entry points: the first prepares the context and encoder,
    /// and the second produces the bytes.
    /// </summary>
    public class ExEncoder
    {
        /// <summary>
        /// Encodes the ExtensionObject passed in.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="type">The type.</param>
        /// <param name="exObj">The ex boj.</param>
        /// <returns></returns>
        public static byte[] Encode(Session session, TypeDescription type, ExtensionObject exObj, IList<FieldValue> values)
        {
            // Without a session the shared global context is used, so namespace and server indexes
            // resolve against its tables and not the server's.
            ServiceMessageContext context = ServiceMessageContext.GlobalContext;
            if (session != null)
            {
                // A new context is created instead of assigning the session's tables onto the
                // global one, so other users of the global context are not affected.
                context = new ServiceMessageContext();
                context.NamespaceUris = session.NamespaceUris;
                context.ServerUris = session.ServerUris;
                context.Factory = session.Factory;
            }

            // Only Binary is handled; an ExtensionObject with any other encoding makes this method
            // return null.
            switch (exObj.Encoding)
            {
                case ExtensionObjectEncoding.Binary: return Encode(new BinaryEncoder(context), values);
                default: break;
            }
            return null;
        }

        /// <summary>
        /// The binary form carries no field names, so fields are written strictly in list order,
        /// and that order must match the structure's definition. Returns null when no encoder is
        /// given; otherwise returns the encoder's buffer.
        /// </summary>
        public static byte[] Encode(BinaryEncoder encoder, IList<FieldValue> values)
        {
            if (encoder == null) return null;

            // Not converting to object and encoding the values but rather doing direct encode. Concern if the cost work to box
            // the values. Also - concern about handling encodings other than binary. Not sure if that is something OPC-UA supports
            // in OPC-UA Binary structures.

            for (var i = 0; i < values.Count; i++)
            {
                var item = values[i];

                // A field with no name is skipped entirely and writes no bytes.
                if (string.IsNullOrEmpty(item.Name)) continue;

                // A field that has a switch value is written only when
                // FieldValue.IsEnableFieldValue, checked against the whole list, reports it
                // enabled; otherwise it is left out of the stream.
                if (item.SwitchValueSpecified && !FieldValue.IsEnableFieldValue(item, values)) continue;

                // Matching on the type name ignores case. A name with no case below writes
                // nothing, so that field is silently dropped and every later field moves up in the
                // buffer.
                switch (item.TypeName.Name.ToLowerInvariant())
                {
                    // Bit fields contribute nothing to the output here.
                    case "bit":
                        break;

                    case "boolean":
                        {
                            // Accepts whatever bool.TryParse accepts, such as "true" or "False";
                            // null, "1" or "yes" all become false.
                            bool value = false;
                            if(item.Value == null || !bool.TryParse(item.Value.ToString(), out value))
                            {
                                value = false;
                            }
                            encoder.WriteBoolean(item.Name, value);
                            break;
                        }

                    case "sbyte":
                        {
                            sbyte value = 0;
                            // Each integer case follows the same pattern: null, non-numeric text
                            // or an out-of-range number writes 0. For example, "200" exceeds
                            // sbyte's range, so TryParse fails and 0 is written, not a wrapped
                            // value.
                            if (item.Value == null || !sbyte.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteSByte(item.Name, value);
                            break;
                        }

                    case "byte":
                        {
                            byte value = 0;
                            if (item.Value == null || !byte.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteByte(item.Name, value);
                            break;
                        }
                    case "int16":
                        {
                            short value = 0;
                            if (item.Value == null || !short.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteInt16(item.Name, value);
                            break;
                        }
                    case "uint16":
                        {
                            ushort value = 0;
                            if (item.Value == null || !ushort.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteUInt16(item.Name, value);
                            break;
                        }
                    case "int32":
                        {
                            int value = 0;
                            // Values already boxed as numbers still go through ToString, so an int
                            // 42 parses back as "42". A double 3.7 gives "3.7", which int.TryParse
                            // rejects, so 0 is written.
                            if (item.Value == null || !int.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteInt32(item.Name, value);
                            break;
                        }
                    case "uint32":
                        {
                            uint value = 0;
                            if (item.Value == null || !uint.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteUInt32(item.Name, value);
                            break;
                        }

                    case "int64":
                        {
                            long value = 0;
                            if (item.Value == null || !long.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteInt64(item.Name, value);
                            break;
                        }

                    case "uint64":
                        {
                            ulong value = 0;
                            if (item.Value == null || !ulong.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteUInt64(item.Name, value);
                            break;
                        }

                    case "float":
                        {
                            // Float and double parsing uses the current culture's number format,
                            // so the value's decimal separator must match it or 0 is written.
                            float value = 0;
                            if (item.Value == null || !float.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteFloat(item.Name, value);
                            break;
                        }

                    case "double":
                        {
                            double value = 0;
                            if (item.Value == null || !double.TryParse(item.Value.ToString(), out value))
                            {
                                value = 0;
                            }
                            encoder.WriteDouble(item.Name, value);
                            break;
                        }

                    case "char":
                        {
                            if (item.Value == null)
                            {
                                encoder.WriteByte(item.Name, (byte)0);
                                break;
                            }

                            if (string.IsNullOrEmpty(item.Value.ToString()))
                            {
                                encoder.WriteByte(item.Name, (byte)0);
                                break;
                            }

                            // Only the first character is written, as a single byte: "AB" writes
                            // 65. Convert.ToByte throws an OverflowException for a character above
                            // 255, which ends the whole encoding.
                            char[] chrArr = item.Value.ToString().ToCharArray();
                            if (chrArr.Length < 1)
                            {
                                encoder.WriteByte(item.Name, (byte)0);
                            }
                            else
                            {
                                encoder.WriteByte(item.Name, Convert.ToByte(chrArr[0]));
                            }

                            break;
                        }

                    case "widechar":
                        {
                            if (item.Value == null)
                            {
                                encoder.WriteInt16(item.Name, 0);
                                break;
                            }

                            if (string.IsNullOrEmpty(item.Value.ToString()))
                            {
                                encoder.WriteInt16(item.Name, 0);
                                break;
                            }

                            char[] chrArr = item.Value.ToString().ToCharArray();

                            if (chrArr.Length < 1)
                            {
                                encoder.WriteInt16(item.Name, 0);
                            }
                            else
                            {
                                // The UTF-16 code unit is reinterpreted without an overflow check,
                                // so U+FFFF becomes -1. The two bytes written keep the character's
                                // bit pattern.
                                encoder.WriteInt16(item.Name, unchecked((short)chrArr[0]));
                            }

                            break;
                        }

                    case "string":
                        {
                            // A null value reaches WriteString as null, which OPC UA binary
                            // encodes as a null string, distinct from an empty one.
                            encoder.WriteString(item.Name, item.Value == null ? null : item.Value.ToString());
                            break;
                        }

                    case "chararray":
                        {
                            if(item.Value == null)
                            {
                                // A null value writes only a zero count and no characters.
                                encoder.WriteInt32(item.Name, 0);
                                break;
                            }
                            char[] chrArr = item.Value.ToString().ToCharArray();
                            // The length prefix is an Int32 followed by one byte per character:
                            // "Hi" writes 2, then 72 and 105.
                            encoder.WriteInt32(item.Name, chrArr.Length);

                            for (int j = 0; j < chrArr.Length; j++)
                            {
                                if (string.IsNullOrEmpty(chrArr[j].ToString()))
                                {
                                    encoder.WriteByte(item.Name, (byte)0);
                                }
                                else
                                {
                                    char[] tmp = chrArr[j].ToString().ToCharArray();
                                    if (tmp.Length < 1)
                                    {
                                        encoder.WriteByte(item.Name, (byte)0);
                                    }
                                    else
                                    {
                                        // Each character goes through Convert.ToByte, so a
                                        // character above 255 throws partway through, after the
                                        // count and earlier bytes are already in the buffer.
                                        encoder.WriteByte(item.Name, Convert.ToByte(tmp[0]));
                                    }
                                }
                            }
                            break;
                        }

                    case "widestring":
                        {
                            if (item.Value == null)
                            {
                                encoder.WriteInt32(item.Name, 0);
                                break;
                            }
                            char[] chrArr = item.Value.ToString().ToCharArray();
                            // The count is in UTF-16 code units, so a character outside the Basic
                            // Multilingual Plane counts as two and writes two Int16 values.
                            encoder.WriteInt32(item.Name, chrArr.Length);

                            for (int j = 0; j < chrArr.Length; j++)
                            {
                                if (string.IsNullOrEmpty(chrArr[j].ToString()))
                                {
                                    encoder.WriteInt16(item.Name, 0);
                                }
                                else
                                {
                                    char[] tmp = chrArr[j].ToString().ToCharArray();

                                    if (tmp.Length < 1)
                                    {
                                        encoder.WriteInt16(item.Name, 0);
                                    }
                                    else
                                    {
                                        encoder.WriteInt16(item.Name, unchecked((short)tmp[0]));
                                    }
                                }
                            }
                            break;
                        }

                    case "datetime":
                        {
                            DateTime value = new DateTime();

                            // Null or unparsable input writes default(DateTime), which is
                            // DateTime.MinValue. Parsing follows the current culture's date
                            // format.
                            if (item.Value == null || !DateTime.TryParse(item.Value.ToString(), out value))
                            {
                                value = new DateTime();
                            }
                            encoder.WriteDateTime(item.Name, value);
                            break;
                        }

                    case "bytestring":
                        {
                            // Only a value that already is a byte[] is written. Text such as hex
                            // or Base64 is not converted and becomes a null ByteString.
                            if (item.Value == null || !(item.Value is byte[]))
                            {
                                encoder.WriteByteString(item.Name, null);
                                break;
                            }
                            encoder.WriteByteString(item.Name, (byte[])item.Value);
                            break;
                        }

                    case "guid":
                        {
                            Guid value;

                            // Null or anything Guid.TryParse rejects writes Guid.Empty in place of
                            // the value.
                            if (item.Value != null && Guid.TryParse(item.Value.ToString(), out value))
                            {
                                encoder.WriteGuid(item.Name, value);
                            }
                            else
                            {
                                encoder.WriteGuid(item.Name, Guid.Empty);
                            }
                            break;
                        }
                }
            }

            // CloseAndReturnBuffer closes the encoder and returns what was written, so an encoder
            // passed in cannot be reused for a second call.
            return encoder.CloseAndReturnBuffer();
        }
    }
}
