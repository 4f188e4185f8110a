/*
 * Holds the settings of a value transform for a Modbus point: point type, mode, multiply and add
 * factors, Modbus and point ranges, clamp flags and a convert flag. It is created through a nested
 * fluent builder whose setters each store one value and return the builder, with Build() passing
 * everything to the private constructor and With() seeding a builder from an existing transform
 * for modified copies. The object only stores these values; equality and hashing compare identity.
 */
using System;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusTransform : IEquatable<ModbusTransform>
{
  public ModbusPointType PointType { get; set; }

  public ModbusTransformMode Mode { get; set; }

  /// <summary>
  /// Multiply and Add are nullable, so an unset factor stays null and is distinguishable from 0.
  /// </summary>
  public double? Multiply { get; set; }

  public double? Add { get; set; }

  /// <summary>
  /// ModbusMin/ModbusMax and PointMin/PointMax are stored as given; nothing here requires a minimum
  /// to be below its maximum or the two ranges to be set together.
  /// </summary>
  public double? ModbusMin { get; set; }

  public double? ModbusMax { get; set; }

  public double? PointMin { get; set; }

  public double? PointMax { get; set; }

  /// <summary>
  /// ClampMin and ClampMax are independent nullable flags, kept regardless of whether the matching
  /// range bound is set.
  /// </summary>
  public bool? ClampMin { get; set; }

  public bool? ClampMax { get; set; }

  public bool? ConvertType { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusTransform(){}

  /// <summary>
  /// Nine adjacent parameters are double? or bool?, so a swapped pair in Build()'s call would
  /// compile unnoticed; keep the two orders aligned.
  /// </summary>
  private ModbusTransform(ModbusPointType PointType, ModbusTransformMode Mode, double? Multiply, double? Add, double? ModbusMin, double? ModbusMax, double? PointMin, double? PointMax, bool? ClampMin, bool? ClampMax, bool? ConvertType)
  {
    this.PointType = PointType;
    this.Mode = Mode;
    this.Multiply = Multiply;
    this.Add = Add;
    this.ModbusMin = ModbusMin;
    this.ModbusMax = ModbusMax;
    this.PointMin = PointMin;
    this.PointMax = PointMax;
    this.ClampMin = ClampMin;
    this.ClampMax = ClampMax;
    this.ConvertType = ConvertType;
  }

  public static ModbusTransformBuilder Builder()
  {
    return new ModbusTransformBuilder();
  }

  /// <summary>
  /// Example: t.With().Multiply(2.0).Build() gives a transform matching t in every field except
  /// Multiply, which is 2.0; t keeps its old value.
  /// </summary>
  public ModbusTransformBuilder With()
  {
    return Builder().PointType(PointType).Mode(Mode).Multiply(Multiply).Add(Add).ModbusMin(ModbusMin).ModbusMax(ModbusMax).PointMin(PointMin).PointMax(PointMax).ClampMin(ClampMin).ClampMax(ClampMax).ConvertType(ConvertType);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  /// <summary>
  /// Identity only: two transforms with identical fields are unequal, and a transform equals only
  /// itself.
  /// </summary>
  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusTransform other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public static bool operator==(ModbusTransform left, ModbusTransform right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusTransform left, ModbusTransform right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusTransformBuilder
  {
    private ModbusPointType _PointType;
    private ModbusTransformMode _Mode;
    private double? _Multiply;
    private double? _Add;
    private double? _ModbusMin;
    private double? _ModbusMax;
    private double? _PointMin;
    private double? _PointMax;
    private bool? _ClampMin;
    private bool? _ClampMax;
    private bool? _ConvertType;

    internal ModbusTransformBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusTransformBuilder PointType(ModbusPointType value)
    {
    	_PointType = value;
      return this;
    }

    public ModbusTransformBuilder Mode(ModbusTransformMode value)
    {
    	_Mode = value;
      return this;
    }

    public ModbusTransformBuilder Multiply(double? value)
    {
    	_Multiply = value;
      return this;
    }

    public ModbusTransformBuilder Add(double? value)
    {
    	_Add = value;
      return this;
    }

    public ModbusTransformBuilder ModbusMin(double? value)
    {
    	_ModbusMin = value;
      return this;
    }

    public ModbusTransformBuilder ModbusMax(double? value)
    {
    	_ModbusMax = value;
      return this;
    }

    public ModbusTransformBuilder PointMin(double? value)
    {
    	_PointMin = value;
      return this;
    }

    public ModbusTransformBuilder PointMax(double? value)
    {
    	_PointMax = value;
      return this;
    }

    public ModbusTransformBuilder ClampMin(bool? value)
    {
    	_ClampMin = value;
      return this;
    }

    public ModbusTransformBuilder ClampMax(bool? value)
    {
    	_ClampMax = value;
      return this;
    }

    public ModbusTransformBuilder ConvertType(bool? value)
    {
    	_ConvertType = value;
      return this;
    }

    /// <summary>
    /// Fields never set arrive as null or their type's default; reusing the builder after Build()
    /// affects only later builds.
    /// </summary>
    public ModbusTransform Build()
    {
      Validate();
      return new ModbusTransform(_PointType, _Mode, _Multiply, _Add, _ModbusMin, _ModbusMax, _PointMin, _PointMax, _ClampMin, _ClampMax, _ConvertType);
    }

    private void Validate()
    {
    }
  }
}


}
