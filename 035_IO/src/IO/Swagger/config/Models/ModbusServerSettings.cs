/*
 * Groups an optional enable flag with a list of server specifications, built through the same
 * fluent builder as the other models; equality is identity-based.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusServerSettings : IEquatable<ModbusServerSettings>
{
  /// <summary>
  /// Nullable, so settings that never set the flag keep null rather than false.
  /// </summary>
  public bool? IsEnabled { get; set; }

  /// <summary>
  /// The list is held by reference: the builder, Build() and With() all pass the same List object
  /// on, so adding a server through one instance shows up in every copy.
  /// </summary>
  public List<ModbusServerSpec> Servers { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusServerSettings(){}

  private ModbusServerSettings(bool? IsEnabled, List<ModbusServerSpec> Servers)
  {
    this.IsEnabled = IsEnabled;
    this.Servers = Servers;
  }

  public static ModbusServerSettingsBuilder Builder()
  {
    return new ModbusServerSettingsBuilder();
  }

  public ModbusServerSettingsBuilder With()
  {
    return Builder().IsEnabled(IsEnabled).Servers(Servers);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusServerSettings other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  /// <summary>
  /// Null-safe through object.Equals: null == null is true, and two non-null settings are equal
  /// only when they are the same object.
  /// </summary>
  public static bool operator==(ModbusServerSettings left, ModbusServerSettings right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusServerSettings left, ModbusServerSettings right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusServerSettingsBuilder
  {
    private bool? _IsEnabled;
    private List<ModbusServerSpec> _Servers;

    internal ModbusServerSettingsBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusServerSettingsBuilder IsEnabled(bool? value)
    {
    	_IsEnabled = value;
      return this;
    }

    public ModbusServerSettingsBuilder Servers(List<ModbusServerSpec> value)
    {
    	_Servers = value;
      return this;
    }

    public ModbusServerSettings Build()
    {
      Validate();
      return new ModbusServerSettings(_IsEnabled, _Servers);
    }

    private void Validate()
    {
    }
  }
}


}
