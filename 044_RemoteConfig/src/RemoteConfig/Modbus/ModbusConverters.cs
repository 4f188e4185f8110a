/*
 * Supplies one-way WPF binding converters for the Modbus configuration views; every ConvertBack
 * throws. The enum-to-bool and enum-is-value converters are closed subclasses of shared generic
 * bases. The hand-written converters turn a block type, a data type, a point's address span or a
 * transform into display text. AddressDescriptionStringConverter takes the one-based flags from a
 * ModbusClientSpec and builds each endpoint through AddressConverterBase, which forwards to
 * GetAddressString on ModbusPointOrRangeMapEx. On bad input the block-name converter returns
 * "Unknown", the data-type converter "Undefined" and the transform converter
 * DependencyProperty.UnsetValue.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RemoteConfig.Modbus
{
    /// <summary>
    /// Each closed subclass gives XAML a concrete, non-generic type that it can declare as a
    /// resource for the shared generic converter.
    /// </summary>
    public class ModbusTransformModeToBoolConverter : EnumBooleanConverter<ModbusTransformMode>
    {
    }

    public class ModbusStringTypeToBoolConverter : EnumBooleanConverter<ModbusStringType>
    {
    }

    public class ModbusSignTypeToBoolConverter : EnumBooleanConverter<ModbusSignType>
    {
    }

    public class ModbusRawTypeToBoolConverter : EnumBooleanConverter<ModbusParseType>
    {
    }

    public class ModbusBitDepthTypeToBoolConverter : EnumBooleanConverter<ModbusBitDepth>
    {
    }

    /// <summary>
    /// Maps an I/O block type to a fixed display label, and returns "Unknown" for any value it
    /// cannot place.
    /// </summary>
    public class ModbusBlockNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This default stays when parsing fails or when the enum value matches none of the
            // four cases below.
            string blockName = "Unknown";
            try
            {
                ModbusIoBlockType blockType;
                if(value is ModbusIoBlockType)
                {
                    blockType = (ModbusIoBlockType)value;
                }
                else
                {
                    // Accepts any value whose ToString is an enum name or number; a null value or
                    // an unknown name throws here, and the empty catch keeps "Unknown".
                    blockType = (ModbusIoBlockType)Enum.Parse(typeof(ModbusIoBlockType), value.ToString());
                }

                switch (blockType)
                {
                    case ModbusIoBlockType.MB_AI:
                        blockName = "AI - 3";
                        break;
                    case ModbusIoBlockType.MB_AO:
                        blockName = "AO - 4";
                        break;
                    case ModbusIoBlockType.MB_DI:
                        blockName = "DI - 1";
                        break;
                    case ModbusIoBlockType.MB_DO:
                        blockName = "DO - 0";
                        break;
                }
            }
            catch
            {
            }

            return blockName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Describes a point's data type from its bit width and parse type. It reads the point map at
    /// index 1 and never reads index 0.
    /// </summary>
    public class ModbusDataTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var data = values[0];  // Already Selected
            // A DataType that is not a ModbusDataTypeEx gives null here, which leads to the
            // "Undefined" text.
            ModbusDataTypeEx type = (values[1] as ModbusPointOrRangeMap).DataType as ModbusDataTypeEx;
            string result = "";
            if(type == null)
            {
                result = "Undefined";
            }
            else
            {
                StringBuilder sb = new StringBuilder();

                // Total bit width: for example, 2 addresses of 2 bytes each give 2 × 2 × 8 = 32.
                // Both counts must have values, or .Value throws.
                int len = type.NAddrs.Value * type.BytesPerAddr.Value*8;
                // Float is tested before IsDiscrete, so a discrete float type still reads as
                // Float. The width is not used for Digital or String.
                if(type.ParseType == ModbusParseType.Float)
                {
                    sb.AppendFormat("{0}-bit Float", len.ToString());
                }
                else if(type.IsDiscrete)
                {
                    sb.Append("Digital");
                }
                else if(type.ParseType == ModbusParseType.String)
                {
                    sb.AppendFormat("{0} String", type.StringType.ToString());
                }
                else
                {
                    // For example, width 16 gives "16-bit signed Integer" when SignType is Signed,
                    // and "16-bit unsigned Integer" for any other sign type.
                    sb.AppendFormat("{0}-bit {1}signed Integer", len, type.SignType == ModbusSignType.Signed ? "" : "un");
                }
                result = sb.ToString();
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class AddressConverterBase
    {
        protected string AddressString(ModbusPointOrRangeMap basePoint, int addr, int arrayLength, int bitStart, int bitEnd, bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            // The point passed in must be a ModbusPointOrRangeMapEx at run time, because all of
            // the formatting lives in its GetAddressString.
            return (basePoint as ModbusPointOrRangeMapEx).GetAddressString(addr, arrayLength, bitStart, bitEnd, oneBasedAddressing, oneBasedBitAddressing);
        }
    }

    public class AddressDescriptionStringConverter : AddressConverterBase, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding order matters: the client spec must be at index 0 and the point at index 1.
            ModbusClientSpec client = values[0] as ModbusClientSpec;
            ModbusPointOrRangeMap point = values[1] as ModbusPointOrRangeMap;

            return AddressDescription(point, client.OneBasedAddressing.Value, client.OneBasedBitAddressing.Value);
        }

        public int GetSingleItemAddrCount(ModbusPointOrRangeMap point)
        {
            ModbusDataType dt = point.DataType;
            return GetSingleItemAddrCount(point, dt);
        }

        public int GetSingleItemAddrCount(ModbusPointOrRangeMap point, ModbusDataType dt)
        {
            // Gives the addresses taken by one item: NAddrs times the array length, with an array
            // length of 0 or 1 counted as 1. For example, NAddrs 2 and ArrayLength 4 give 8.
            return dt.NAddrs.Value * (point.ArrayLength.Value > 1 ? point.ArrayLength.Value : 1);
        }

        public string AddressDescription(ModbusPointOrRangeMap point, bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            string result;
            // Address
            // 35
            // 35[3]
            // 35[5]-36[8]
            // 45.1 - 45.5
            // 45.1 - 2045.5
            // 45.1 - 45.1  BitCount=5
            int count = point.Count.Value;
            int bitStart = point.BitStart.Value;
            int bitEnd = point.BitEnd.Value;
            int addr = point.Address.Value;
         
            if (count < 2)
            {
                // A single item keeps its array length so that the one address string can show it;
                // the span cases below pass 0 for both endpoints.
                result = AddressString(point, addr, point.ArrayLength.Value, bitStart, bitEnd, oneBasedAddressing, oneBasedBitAddressing);
            }
            else if (bitStart != bitEnd)
            {
                // With a count of 2 or more and a bit range, the end is the last address of the
                // last item. For example, address 100, count 3 and one address per item give 100
                // to 102, with the same bit range at both ends.
                result = string.Format("{0} - {1}",
                    AddressString(point, addr, 0, bitStart, bitEnd, oneBasedAddressing, oneBasedBitAddressing),
                    AddressString(point, addr + count * GetSingleItemAddrCount(point) - 1, 0, bitStart, bitEnd, oneBasedAddressing, oneBasedBitAddressing)
                    );
            }
            else if(bitStart >= 0)
            {
                // When the start and end bit are the same and not negative, the span runs across
                // consecutive bits of one address. For example, bit 1 with count 5 gives bits 1 to
                // 5 at the same address.
                int endBitAddr = bitStart + count - 1;
                result = string.Format("{0} - {1}",
                    AddressString(point, addr, 0, bitStart, bitStart, oneBasedAddressing, oneBasedBitAddressing),
                    AddressString(point, addr, 0, endBitAddr, endBitAddr, oneBasedAddressing, oneBasedBitAddressing)
                    );
            }
            else
            {            
                // For equal negative bit values, the address span is computed as in the bit-range
                // case, and the negative bit is passed unchanged to GetAddressString.
                result = string.Format("{0} - {1}",
                    AddressString(point, addr, 0, bitStart, bitStart, oneBasedAddressing, oneBasedBitAddressing),
                    AddressString(point, addr + count * GetSingleItemAddrCount(point) - 1, 0, bitStart, bitStart, oneBasedAddressing, oneBasedBitAddressing)
                    );
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Renders a transform as a one-line formula. It returns DependencyProperty.UnsetValue when the
    /// bound value is not a ModbusTransform, so the binding falls back to its fallback value.
    /// </summary>
    public class TransformConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ModbusTransform transform = value as ModbusTransform;
            if(transform != null)
            {
                string result = string.Empty;
                switch(transform.Mode)
                {
                    case ModbusTransformMode.Linear: result = string.Format("Linear: {0} Χ + {1}", transform.Multiply.Value, transform.Add.Value);
                        break;
                    // For example, ModbusMin 0, ModbusMax 4000, PointMin 0 and PointMax 100 render
                    // as "Range: 0-4000 → 0-100".
                    case ModbusTransformMode.Range: result = string.Format("Range: {0}-{1} → {2}-{3}", transform.ModbusMin.Value, transform.ModbusMax.Value, transform.PointMin.Value, transform.PointMax.Value);
                        break;
                    // Any other mode gives an empty string, not UnsetValue.
                    default: break;
                }
                return result;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The IsNot variants below differ from these only by having BoolTrue in place of BoolFalse as
    /// the second type argument.
    /// </summary>
    public class ModbusStringTypeIsValueConverter : EnumIsValueConverter<ModbusStringType, BoolFalse>
    {
    }

    public class ModbusRawTypeIsValueConverter : EnumIsValueConverter<ModbusParseType, BoolFalse>
    {
    }

    public class ModbusBitDepthIsValueConverter : EnumIsValueConverter<ModbusBitDepth, BoolFalse>
    {
    }

    public class ModbusStringTypeIsNotValueConverter : EnumIsValueConverter<ModbusStringType, BoolTrue>
    {
    }

    public class ModbusRawTypeIsNotValueConverter : EnumIsValueConverter<ModbusParseType, BoolTrue>
    {
    }

    public class ModbusBitDepthIsNotValueConverter : EnumIsValueConverter<ModbusBitDepth, BoolTrue>
    {
    }

}
