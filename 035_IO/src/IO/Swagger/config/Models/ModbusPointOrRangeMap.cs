/*
 * Maps one named point, or a range of points, onto a Modbus location, holding block, type,
 * address, bit span, write permission, deadband, count, name offset and optional nested transform
 * and data-type objects. It uses the same builder pattern as the other models: Builder() or With()
 * produces a builder, its chained setters record values, and Build() passes them to the private
 * constructor. Nested objects are carried by reference through every step, so a map and a copy
 * made with With() share the same ModbusTransform and ModbusDataType. Equality is identity-based.
 */
using System;
using System.Linq;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusPointOrRangeMap : IEquatable<ModbusPointOrRangeMap>
{
  public string PointName { get; set; }

  public ModbusTransform Transform { get; set; }

  public string Block { get; set; }

  public string Type { get; set; }

  public int? Address { get; set; }

  public int? ArrayLength { get; set; }

  /// <summary>
  /// BitStart and BitEnd are stored independently; nothing here requires BitStart to be at most
  /// BitEnd.
  /// </summary>
  public int? BitStart { get; set; }

  public int? BitEnd { get; set; }

  public bool? AllowWrite { get; set; }

  public double? Deadband { get; set; }

  /// <summary>
  /// DataTypeId and DataType are set separately, and neither the constructor nor the builder checks
  /// that they refer to the same type.
  /// </summary>
  public string DataTypeId { get; set; }

  public int? Count { get; set; }

  public int? NameOffset { get; set; }

  /// <summary>
  /// A stored flag only: Count and NameOffset are kept whatever IsRange holds.
  /// </summary>
  public bool? IsRange { get; set; }

  public ModbusDataType DataType { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusPointOrRangeMap(){}

  /// <summary>
  /// Several adjacent parameters share a type (int? and string), so a swapped pair in Build()'s
  /// call would still compile; keep the two orders aligned.
  /// </summary>
  private ModbusPointOrRangeMap(string PointName, ModbusTransform Transform, string Block, string Type, int? Address, int? ArrayLength, int? BitStart, int? BitEnd, bool? AllowWrite, double? Deadband, string DataTypeId, int? Count, int? NameOffset, bool? IsRange, ModbusDataType DataType)
  {
    this.PointName = PointName;
    this.Transform = Transform;
    this.Block = Block;
    this.Type = Type;
    this.Address = Address;
    this.ArrayLength = ArrayLength;
    this.BitStart = BitStart;
    this.BitEnd = BitEnd;
    this.AllowWrite = AllowWrite;
    this.Deadband = Deadband;
    this.DataTypeId = DataTypeId;
    this.Count = Count;
    this.NameOffset = NameOffset;
    this.IsRange = IsRange;
    this.DataType = DataType;
  }

  public static ModbusPointOrRangeMapBuilder Builder()
  {
    return new ModbusPointOrRangeMapBuilder();
  }

  /// <summary>
  /// Copies all fifteen properties into a new builder. Example: m.With().Address(40).Build() gives
  /// a map at address 40 whose Transform is the very object m.Transform refers to.
  /// </summary>
  public ModbusPointOrRangeMapBuilder With()
  {
    return Builder().PointName(PointName).Transform(Transform).Block(Block).Type(Type).Address(Address).ArrayLength(ArrayLength).BitStart(BitStart).BitEnd(BitEnd).AllowWrite(AllowWrite).Deadband(Deadband).DataTypeId(DataTypeId).Count(Count).NameOffset(NameOffset).IsRange(IsRange).DataType(DataType);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  /// <summary>
  /// Reference equality: two maps with the same PointName and Address are still unequal unless they
  /// are one object.
  /// </summary>
  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusPointOrRangeMap other)
  {
    return base.Equals(other);
  }

  /// <summary>
  /// Identity hash, so the value stays stable although every property can be changed after the map
  /// is placed in a hash set.
  /// </summary>
  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public static bool operator==(ModbusPointOrRangeMap left, ModbusPointOrRangeMap right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusPointOrRangeMap left, ModbusPointOrRangeMap right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusPointOrRangeMapBuilder
  {
    private string _PointName;
    private ModbusTransform _Transform;
    private string _Block;
    private string _Type;
    private int? _Address;
    private int? _ArrayLength;
    private int? _BitStart;
    private int? _BitEnd;
    private bool? _AllowWrite;
    private double? _Deadband;
    private string _DataTypeId;
    private int? _Count;
    private int? _NameOffset;
    private bool? _IsRange;
    private ModbusDataType _DataType;

    /// <summary>
    /// Internal, so code outside this assembly obtains a builder only through Builder() or With().
    /// </summary>
    internal ModbusPointOrRangeMapBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusPointOrRangeMapBuilder PointName(string value)
    {
    	_PointName = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Transform(ModbusTransform value)
    {
    	_Transform = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Block(string value)
    {
    	_Block = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Type(string value)
    {
    	_Type = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Address(int? value)
    {
    	_Address = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder ArrayLength(int? value)
    {
    	_ArrayLength = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder BitStart(int? value)
    {
    	_BitStart = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder BitEnd(int? value)
    {
    	_BitEnd = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder AllowWrite(bool? value)
    {
    	_AllowWrite = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Deadband(double? value)
    {
    	_Deadband = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder DataTypeId(string value)
    {
    	_DataTypeId = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder Count(int? value)
    {
    	_Count = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder NameOffset(int? value)
    {
    	_NameOffset = value;
      return this;
    }

    public ModbusPointOrRangeMapBuilder IsRange(bool? value)
    {
    	_IsRange = value;
      return this;
    }

    /// <summary>
    /// Stores the reference as given; a later change to that ModbusDataType shows through any map
    /// built from this builder.
    /// </summary>
    public ModbusPointOrRangeMapBuilder DataType(ModbusDataType value)
    {
    	_DataType = value;
      return this;
    }

    /// <summary>
    /// Unset fields arrive as null or their type's default; the builder keeps its values, so it can
    /// be reused to build further maps.
    /// </summary>
    public ModbusPointOrRangeMap Build()
    {
      Validate();
      return new ModbusPointOrRangeMap(_PointName, _Transform, _Block, _Type, _Address, _ArrayLength, _BitStart, _BitEnd, _AllowWrite, _Deadband, _DataTypeId, _Count, _NameOffset, _IsRange, _DataType);
    }

    private void Validate()
    {
    }
  }
}


}
