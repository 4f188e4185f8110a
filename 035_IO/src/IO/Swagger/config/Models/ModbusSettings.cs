/*
 * Bundles the client-side and server-side Modbus settings into one object, built with the same
 * fluent builder as the other models and compared by identity.
 */
using System;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusSettings : IEquatable<ModbusSettings>
{
  /// <summary>
  /// Both halves are nullable references and are set independently; either may be missing after
  /// Build().
  /// </summary>
  public ModbusClientSettings ClientSettings { get; set; }

  public ModbusServerSettings ServerSettings { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusSettings(){}

  private ModbusSettings(ModbusClientSettings ClientSettings, ModbusServerSettings ServerSettings)
  {
    this.ClientSettings = ClientSettings;
    this.ServerSettings = ServerSettings;
  }

  public static ModbusSettingsBuilder Builder()
  {
    return new ModbusSettingsBuilder();
  }

  /// <summary>
  /// Example: s.With().ServerSettings(other).Build() keeps s.ClientSettings as the same object and
  /// swaps in other; s itself is unchanged.
  /// </summary>
  public ModbusSettingsBuilder With()
  {
    return Builder().ClientSettings(ClientSettings).ServerSettings(ServerSettings);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusSettings other)
  {
    return base.Equals(other);
  }

  /// <summary>
  /// Identity hash, consistent with the identity-based Equals above, so it does not change when the
  /// properties are reassigned.
  /// </summary>
  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public static bool operator==(ModbusSettings left, ModbusSettings right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusSettings left, ModbusSettings right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusSettingsBuilder
  {
    private ModbusClientSettings _ClientSettings;
    private ModbusServerSettings _ServerSettings;

    /// <summary>
    /// Internal; callers outside the assembly start from Builder() or With().
    /// </summary>
    internal ModbusSettingsBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusSettingsBuilder ClientSettings(ModbusClientSettings value)
    {
    	_ClientSettings = value;
      return this;
    }

    public ModbusSettingsBuilder ServerSettings(ModbusServerSettings value)
    {
    	_ServerSettings = value;
      return this;
    }

    /// <summary>
    /// Each call creates a new instance from the builder's current two references, so repeated
    /// builds share the same nested objects.
    /// </summary>
    public ModbusSettings Build()
    {
      Validate();
      return new ModbusSettings(_ClientSettings, _ServerSettings);
    }

    private void Validate()
    {
    }
  }
}


}
