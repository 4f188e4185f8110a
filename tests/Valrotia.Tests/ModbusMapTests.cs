using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Plugin_Modbus;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The Modbus plugin's rules for data types, addresses, ranges, transforms and raw conversion.
    /// </summary>
    public class ModbusMapTests
    {
        static ModbusPointMap Map(string type, string block = "MB_AO")
        {
            return new ModbusPointMap { Block = block, Type = type };
        }

        static object Read(string type, byte[] registers, int bitStart = -1, int bitEnd = -1, bool reversed = false, int arrayLength = 0)
        {
            return Map(type).DataType.GetValue(registers, 0, new ModbusAddress(0, arrayLength, bitStart, bitEnd, reversed, null));
        }

        [Fact]
        public void ConvertUnionReinterpretsTheLowBytesOfIntegers()
        {
            Assert.Equal(65535, ConvertUnion.ToInt32((short)-1));
            Assert.Equal(-56, ConvertUnion.ToInt8(200));
            Assert.Equal(44, ConvertUnion.ToUInt8(300));
            Assert.Equal(ulong.MaxValue, ConvertUnion.ToUInt64(-1L));
        }

        [Fact]
        public void TypeCodesSetWidthSignSwapsBlockAndEncoding()
        {
            ModbusDataType type = Map("i4.-wb", "mb_ai").DataType;
            Assert.Equal(new object[] { 2, true, true, true, false, ModbusIoBlockType.MB_AI, "i4" },
                new object[] { type.NAddrs, type.IsSigned, type.SwapWords, type.SwapBytes, type.SwapDwords, type.IoBlockType, type.VariantTypeName });
            Assert.Equal(ModbusStringType.UTF16, Map("s2").DataType.StringType);
            Assert.Equal("r8", Map("r8.d").DataType.VariantTypeName);
            string error;
            Assert.False(new ModbusPointMap().ParseDataType("i3", out error));
            Assert.Contains("Invalid data size", error);
            Assert.False(new ModbusPointMap().ParseDataType("i2.x", out error));
        }

        [Fact]
        public void AddressesParseArraysAndBitFieldsWithOneBasedNumbering()
        {
            ModbusPointMap map = Map("i2");
            string error;
            Assert.True(map.ParseAddress("101[4]", 0, true, false, out error));
            Assert.Equal(new[] { 100, 4, -1 }, new[] { map.Address, map.ArrayLength, map.BitStart });
            Assert.Equal("101[4]", map.AddressDescription(true, false));
            Assert.True(map.ParseAddress("7.1-4", 0, false, true, out error));
            Assert.Equal(new[] { 7, 0, 3 }, new[] { map.Address, map.BitStart, map.BitEnd });
            Assert.Equal("7.1-4", map.AddressDescription(false, true));
            Assert.False(map.ParseAddress("7.17", 0, false, true, out error));
            Assert.False(map.ParseAddress("65535", 2, false, false, out error));
            Assert.False(Map("b1", "MB_DO").ParseAddress("3.1", 0, false, false, out error));
        }

        [Fact]
        public void RangesExpandIntoNamedPointsAlongAddressesOrBits()
        {
            ModbusClientSpec spec = new ModbusClientSpec { DataDomain = "D" };
            spec.Points.Add(new ModbusRangeMap { Block = "MB_AO", Type = "i4", Address = 100, Count = 3, PointName = "Tank{0}", NameOffset = 1 });
            spec.Points.Add(new ModbusRangeMap { Block = "MB_AO", Type = "i2", Address = 5, BitStart = 3, BitEnd = 3, Count = 2, PointName = "Bit{0}" });
            spec.ComputeRangePoints();
            Assert.Equal(new[] { "D:Tank1@100", "D:Tank2@102", "D:Tank3@104", "D:Bit0@5.3", "D:Bit1@5.4" },
                spec.AllPoints.Select(p => p.FullName + "@" + p.Address + (p.IsBitField ? "." + p.BitStart : "")));
        }

        [Fact]
        public void RegistersDecodeWithSwapsBitFieldsAndStringsAndEncodeBack()
        {
            byte[] registers = { 0x12, 0x34, 0x56, 0x78 };
            Assert.Equal(0x12345678, Read("i4.-", registers));
            Assert.Equal(0x56781234, Read("i4.-w", registers));
            Assert.Equal(0x34127856, Read("i4.-b", registers));
            Assert.Equal((ushort)0x5678, Read("i2", registers.Skip(2).ToArray()));
            Assert.Equal(0x3UL, Read("i2", registers, 4, 7));
            Assert.Equal(0x8UL, Read("i2", registers, 0, 3, true));
            ModbusString text = (ModbusString)Map("s1").DataType;
            Assert.Equal("AB", text.PostReadArrayConverter(Read("s1", Encoding.ASCII.GetBytes("AB")), null));
            byte[] written = new byte[4];
            Map("i4.-w").DataType.SetValue(written, 0, -70000, null);
            Assert.Equal(new byte[] { 0xEE, 0x90, 0xFF, 0xFE }, written);
        }

        [Fact]
        public void SettingsLoadALegacyIntegerIdWithoutAnOrderSuffix()
        {
            ModbusSettings settings = (ModbusSettings)new XmlSerializer(typeof(ModbusSettings)).Deserialize(new StringReader(
                "<ModbusSettings><ClientSettings><Client Name=\"S1\"><Points><Point PointName=\"level\" DataTypeId=\"int16\" Address=\"0\" />"
                + "</Points></Client></ClientSettings></ModbusSettings>"));
            Assert.Equal("i2.-", settings.ClientSettings.Clients.Single().Points.Single().Type);
        }

        [Fact]
        public void TransformsScaleLinearlyAndByClampedRangeAndConvertTheType()
        {
            ModbusTransform linear = new ModbusTransform { Mode = ModbusTransformType.Linear, Multiply = 2, Add = 10 };
            Assert.Equal(30.0, linear.ToPointValue(10));
            Assert.Equal(10.0, linear.ToModbusValue(30));
            ModbusTransform range = new ModbusTransform { Mode = ModbusTransformType.Range, ModbusMax = 4000, PointMax = 100, ClampMax = true };
            Assert.Equal(25.0, range.ToPointValue(1000));
            Assert.Equal(100.0, range.ToPointValue(5000));
            Assert.Equal(1000.0, range.ToModbusValue(25));
            range.ConvertType = true;
            range.PointType = ModbusType.Int16;
            Assert.Equal((short)25, range.ToPointValue(1000));
            Assert.Equal((short)-1, new ModbusTransform { ConvertType = true }.ToPointValue((ushort)65535));
        }
    }
}
