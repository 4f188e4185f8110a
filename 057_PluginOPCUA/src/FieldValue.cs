/*
 * Pairs a binary-schema field description with the value decoded for it, and finds the other
 * fields that a field depends on. Lookups go by name into the dictionary of fields decoded so far,
 * so they only find fields that come earlier in the structure. The switch, length and reference
 * lookups follow a chain: while the found field has a non-standard type, the same lookup is
 * repeated from it. The chain ends at a standard-typed field, a field without a type name, or no
 * match. IsEnableFieldValue compares a switch field's numeric value with the field's SwitchValue
 * to decide whether the field is present in the data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Opc.Ua;
using Opc.Ua.Schema.Binary;

namespace Plugin_OPCUA
{
    [DebuggerDisplay("Name = {Name}, TypeName = {TypeName}, Value = {Value}")]
    public class FieldValue : FieldType
    {
        public FieldValue()
        {
        }

        /// <summary>
        /// Copies the schema attributes of the given description but no value; a null type leaves
        /// every property at its default.
        /// </summary>
        public FieldValue(FieldType type)
        {
            if (type != null)
            {
                Documentation = type.Documentation;
                Name = type.Name;
                TypeName = type.TypeName;
                Length = type.Length;
                LengthSpecified = type.LengthSpecified;
                LengthField = type.LengthField;
                IsLengthInBytes = type.IsLengthInBytes;
                SwitchField = type.SwitchField;
                SwitchValue = type.SwitchValue;
                SwitchValueSpecified = type.SwitchValueSpecified;
                SwitchOperand = type.SwitchOperand;
                SwitchOperandSpecified = type.SwitchOperandSpecified;
                Terminator = type.Terminator;
                AnyAttr = type.AnyAttr;
            }
        }

        /// <summary>
        /// dynamic value.
        /// </summary>
        public object Value { get; set; }


        /// <summary>
        /// checks whether the field is a field you can use this time.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        public static bool IsEnableFieldValue(FieldValue type, IDictionary<string, FieldValue> fieldValues)
        {
            bool isEnable = true;

            // A field with no switch field is always present.
            if ((type == null) || string.IsNullOrEmpty(type.SwitchField))
            {
                return isEnable;
            }

            // Gets the value of the switch field.
            FieldValue switchField = GetSwitchFieldValue(type, fieldValues);

            // A switch field not yet decoded gives null, which counts as enabled.
            isEnable = IsEnableFieldValue(type, switchField);

            return isEnable;
        }

        /// <summary>
        /// checks whether the field is a field you can use this time.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        public static bool IsEnableFieldValue(FieldValue type, IList<FieldValue> fieldValues)
        {
            // Applies the same rule to a plain list, but the switch field is found through
            // ExtensionObjectUtils.GetSwitchField instead of the name chain.
            bool isEnable = true;

            if ((type == null) || string.IsNullOrEmpty(type.SwitchField))
            {
                return isEnable;
            }

            // Gets the value of the switch field.
            FieldValue switchField = ExtensionObjectUtils.GetSwitchField(type, fieldValues);
            isEnable = IsEnableFieldValue(type, switchField);

            return isEnable;
        }

        /// <summary>
        /// A missing switch field or a null value enables the field. A value whose text does not
        /// parse as uint, such as a negative number or True, disables it.
        /// </summary>
        private static bool IsEnableFieldValue(FieldValue type, FieldValue switchField)
        {
            bool isEnable = true;

            if ((switchField == null) || (switchField.Value == null))
            {
                return isEnable;
            }


            uint switchFieldNum;

            if (!uint.TryParse(switchField.Value.ToString(), out switchFieldNum))
            {
                return (isEnable = false);
            }


            // A bit switch that is set enables the field whatever the operand; e.g. bit 1 with
            // Equals and SwitchValue 0 still enables.
            if ((switchField.TypeName.Name.ToLowerInvariant() == "bit") && (switchFieldNum == 1))
            {
                return isEnable;
            }

            switch (type.SwitchOperand)
            {
                // Greater than.
                case SwitchOperand.GreaterThan:
                    {
                        isEnable = (switchFieldNum > type.SwitchValue) ? true : false;
                        break;
                    }

                // Smaller than
                case SwitchOperand.LessThan:
                    {
                        isEnable = (switchFieldNum < type.SwitchValue) ? true : false;
                        break;
                    }

                case SwitchOperand.GreaterThanOrEqual:
                    {
                        isEnable = (switchFieldNum >= type.SwitchValue) ? true : false;
                        break;
                    }
                case SwitchOperand.LessThanOrEqual:
                    {
                        isEnable = (switchFieldNum <= type.SwitchValue) ? true : false;
                        break;
                    }

                case SwitchOperand.NotEqual:
                    {
                        isEnable = !(switchFieldNum == type.SwitchValue);
                        break;
                    }

                // Equals, and any operand not listed above, needs an exact match and a non-zero
                // value. Switch value 2 with SwitchValue 2 enables, but 0 with SwitchValue 0
                // disables.
                case SwitchOperand.Equals:
                default:
                    {
                        isEnable = (switchFieldNum == type.SwitchValue) ? true : false;
                        if (switchFieldNum == 0)
                        {
                            isEnable = false;
                        }
                        break;
                    }
            }

            return isEnable;
        }

        /// <summary>
        /// Gets the switch field The value that is displayed.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        public static FieldValue GetSwitchFieldValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            if (value == null)
            {
                return null;
            }

            FieldValue fieldValue = null;

            // Each pass looks up the current field's SwitchField by name. A found field of
            // non-standard type is followed through its own SwitchField, and if it names none, the
            // result is null.
            do
            {
                // The value switch values.
                fieldValue = InnerGetSwitchFieldValue(value, fieldValues);
                value = fieldValue;
            } while ((fieldValue != null)
                && ((fieldValue.TypeName != null) && (!string.IsNullOrEmpty(fieldValue.TypeName.Name)) && !ExtensionObjectUtils.IsStandardType(fieldValue.TypeName.Name)));

            return fieldValue;
        }

        private static FieldValue InnerGetSwitchFieldValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            if ((value == null) || string.IsNullOrEmpty(value.SwitchField))
            {
                return null;
            }


            FieldValue fieldValue = null;
            string switchFieldName = value.SwitchField.ToString();
            // Names must match the dictionary keys exactly; an unknown name gives null.
            if (fieldValues.ContainsKey(switchFieldName))
            {
                fieldValue = fieldValues[switchFieldName];
            }

            return fieldValue;
        }


        /// <summary>
        /// Gets the length field value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        public static FieldValue GetLenghFieldValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            if (value == null)
            {
                return null;
            }

            FieldValue fieldValue = null;

            // Works like the switch chain but through LengthField; a length field of non-standard
            // type is followed to the field its own LengthField names.
            do
            {
                fieldValue = InnerGetLenghFieldValue(value, fieldValues);
                value = fieldValue;
            } while ((fieldValue != null)
                && ((fieldValue.TypeName != null) && (!string.IsNullOrEmpty(fieldValue.TypeName.Name)) && !ExtensionObjectUtils.IsStandardType(fieldValue.TypeName.Name)));

            return fieldValue;
        }

        private static FieldValue InnerGetLenghFieldValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            // A field without a type name yields null even when it names a length field.
            if ((value == null) || (value.TypeName == null) || string.IsNullOrEmpty(value.TypeName.Name))
            {
                return null;
            }


            FieldValue fieldValue = null;

            if (value.LengthField != null)
            {
                string switchFieldName = value.LengthField.ToString();
                if (fieldValues.ContainsKey(switchFieldName))
                {
                    fieldValue = fieldValues[switchFieldName];
                }
            }

            return fieldValue;
        }


        /// <summary>
        /// Gets the value of the referenced field.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldValues"></param>
        /// <returns></returns>
        public static FieldValue GetReferenceValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            if (value == null)
            {
                return null;
            }

            FieldValue fieldValue = null;

            do
            {
                // The reference is the current field's type name. The field stored under that name
                // is looked up, and the lookup continues from it while its own type is
                // non-standard.
                fieldValue = InnerGetReferenceValue(value, fieldValues);
                value = fieldValue;
            } while ((fieldValue != null)
                && ((fieldValue.TypeName != null) && (!string.IsNullOrEmpty(fieldValue.TypeName.Name)) && !ExtensionObjectUtils.IsStandardType(fieldValue.TypeName.Name)));

            return fieldValue;
        }

        private static FieldValue InnerGetReferenceValue(FieldValue value, IDictionary<string, FieldValue> fieldValues)
        {
            if ((value == null) || (value.TypeName == null) || string.IsNullOrEmpty(value.TypeName.Name))
            {
                return null;
            }


            FieldValue fieldValue = null;
            // XmlQualifiedName.ToString gives the bare name when the namespace is empty and
            // namespace:name otherwise, so a namespaced type name only matches a key written in
            // that form.
            string referenceName = value.TypeName.ToString();
            if (fieldValues.ContainsKey(referenceName))
            {
                fieldValue = fieldValues[referenceName];
            }

            return fieldValue;
        }
    }
}
