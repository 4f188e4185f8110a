/*
 * Pairs a data-domain name with the list of point or range maps it exposes, created through the
 * standard fluent builder; equality is by identity.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusServerSpec : IEquatable<ModbusServerSpec>
{
  public string DataDomain { get; set; }

  /// <summary>
  /// Shared by reference: s.With().DataDomain("d").Build() gives a spec with the new domain but the
  /// very same Points list as s, so edits to one list affect both.
  /// </summary>
  public List<ModbusPointOrRangeMap> Points { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusServerSpec(){}

  private ModbusServerSpec(string DataDomain, List<ModbusPointOrRangeMap> Points)
  {
    this.DataDomain = DataDomain;
    this.Points = Points;
  }

  public static ModbusServerSpecBuilder Builder()
  {
    return new ModbusServerSpecBuilder();
  }

  public ModbusServerSpecBuilder With()
  {
    return Builder().DataDomain(DataDomain).Points(Points);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  /// <summary>
  /// Inherited from object, so specs with matching DataDomain and Points compare unequal unless
  /// they are one instance.
  /// </summary>
  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusServerSpec other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public static bool operator==(ModbusServerSpec left, ModbusServerSpec right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusServerSpec left, ModbusServerSpec right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusServerSpecBuilder
  {
    private string _DataDomain;
    private List<ModbusPointOrRangeMap> _Points;

    internal ModbusServerSpecBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusServerSpecBuilder DataDomain(string value)
    {
    	_DataDomain = value;
      return this;
    }

    public ModbusServerSpecBuilder Points(List<ModbusPointOrRangeMap> value)
    {
    	_Points = value;
      return this;
    }

    /// <summary>
    /// Passes the stored domain and list straight through; a builder with no Points call produces a
    /// spec whose Points is null, not empty.
    /// </summary>
    public ModbusServerSpec Build()
    {
      Validate();
      return new ModbusServerSpec(_DataDomain, _Points);
    }

    private void Validate()
    {
    }
  }
}


}
