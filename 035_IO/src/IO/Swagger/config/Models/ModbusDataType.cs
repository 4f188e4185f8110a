/*
 * Carries the settings for one Modbus data type (address count, bytes per address, block and
 * string kinds, three swap flags, sign and parse choices) as settable properties, paired with a
 * nested fluent builder. A caller starts from Builder(), chains setters that each store one value
 * and return the same builder, then calls Build(), which passes the stored values to the private
 * constructor. With() runs the other way, seeding a builder from an existing instance so a changed
 * copy can be built while the original stays as it is. Equality and hashing are left to object, so
 * they compare identity rather than values.
 */
using System;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusDataType : IEquatable<ModbusDataType>
{
  public string Name { get; set; }

  /// <summary>
  /// Nullable, so an unset count stays null instead of reading as zero; nothing in this type limits
  /// its range.
  /// </summary>
  public int? NAddrs { get; set; }

  public int? BytesPerAddr { get; set; }

  public ModbusIoBlockType IoBlockType { get; set; }

  public ModbusStringType StringType { get; set; }

  /// <summary>
  /// SwapBytes, SwapWords and SwapDwords are independent nullable flags; null means never given,
  /// which is distinct from false.
  /// </summary>
  public bool? SwapBytes { get; set; }

  public bool? SwapWords { get; set; }

  public bool? SwapDwords { get; set; }

  public ModbusSignType SignType { get; set; }

  public ModbusParseType ParseType { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusDataType(){}

  /// <summary>
  /// Only the nested builder can call this; it copies each argument into the property of the same
  /// name without checks or defaults, so the argument order here must match the call in Build().
  /// </summary>
  private ModbusDataType(string Name, int? NAddrs, int? BytesPerAddr, ModbusIoBlockType IoBlockType, ModbusStringType StringType, bool? SwapBytes, bool? SwapWords, bool? SwapDwords, ModbusSignType SignType, ModbusParseType ParseType)
  {
    this.Name = Name;
    this.NAddrs = NAddrs;
    this.BytesPerAddr = BytesPerAddr;
    this.IoBlockType = IoBlockType;
    this.StringType = StringType;
    this.SwapBytes = SwapBytes;
    this.SwapWords = SwapWords;
    this.SwapDwords = SwapDwords;
    this.SignType = SignType;
    this.ParseType = ParseType;
  }

  public static ModbusDataTypeBuilder Builder()
  {
    return new ModbusDataTypeBuilder();
  }

  /// <summary>
  /// Example: x.With().SwapBytes(true).Build() yields a new instance matching x in every property
  /// except SwapBytes, while x keeps its old value.
  /// </summary>
  public ModbusDataTypeBuilder With()
  {
    return Builder().Name(Name).NAddrs(NAddrs).BytesPerAddr(BytesPerAddr).IoBlockType(IoBlockType).StringType(StringType).SwapBytes(SwapBytes).SwapWords(SwapWords).SwapDwords(SwapDwords).SignType(SignType).ParseType(ParseType);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  /// <summary>
  /// Defers to object.Equals, so two instances built from identical values compare unequal; only
  /// the same reference is equal.
  /// </summary>
  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusDataType other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  /// <summary>
  /// object.Equals checks nulls first: null == null is true, null == x is false, and otherwise the
  /// Equals override above decides by identity.
  /// </summary>
  public static bool operator==(ModbusDataType left, ModbusDataType right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusDataType left, ModbusDataType right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusDataTypeBuilder
  {
    private string _Name;
    private int? _NAddrs;
    private int? _BytesPerAddr;
    private ModbusIoBlockType _IoBlockType;
    private ModbusStringType _StringType;
    private bool? _SwapBytes;
    private bool? _SwapWords;
    private bool? _SwapDwords;
    private ModbusSignType _SignType;
    private ModbusParseType _ParseType;

    internal ModbusDataTypeBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusDataTypeBuilder Name(string value)
    {
    	_Name = value;
      return this;
    }

    public ModbusDataTypeBuilder NAddrs(int? value)
    {
    	_NAddrs = value;
      return this;
    }

    public ModbusDataTypeBuilder BytesPerAddr(int? value)
    {
    	_BytesPerAddr = value;
      return this;
    }

    public ModbusDataTypeBuilder IoBlockType(ModbusIoBlockType value)
    {
    	_IoBlockType = value;
      return this;
    }

    public ModbusDataTypeBuilder StringType(ModbusStringType value)
    {
    	_StringType = value;
      return this;
    }

    public ModbusDataTypeBuilder SwapBytes(bool? value)
    {
    	_SwapBytes = value;
      return this;
    }

    public ModbusDataTypeBuilder SwapWords(bool? value)
    {
    	_SwapWords = value;
      return this;
    }

    public ModbusDataTypeBuilder SwapDwords(bool? value)
    {
    	_SwapDwords = value;
      return this;
    }

    public ModbusDataTypeBuilder SignType(ModbusSignType value)
    {
    	_SignType = value;
      return this;
    }

    public ModbusDataTypeBuilder ParseType(ModbusParseType value)
    {
    	_ParseType = value;
      return this;
    }

    /// <summary>
    /// Values never set arrive as null or their type's default. The builder keeps its state, so
    /// calling Build twice gives two distinct, unequal instances with the same values.
    /// </summary>
    public ModbusDataType Build()
    {
      Validate();
      return new ModbusDataType(_Name, _NAddrs, _BytesPerAddr, _IoBlockType, _StringType, _SwapBytes, _SwapWords, _SwapDwords, _SignType, _ParseType);
    }

    private void Validate()
    {
    }
  }
}


}
