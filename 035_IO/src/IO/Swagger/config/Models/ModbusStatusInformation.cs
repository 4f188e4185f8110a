/*
 * Wraps a list of client connection statuses in a single object created through the fluent builder
 * used by the other models; equality is identity-based.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class ModbusStatusInformation : IEquatable<ModbusStatusInformation>
{
  /// <summary>
  /// Held by reference; no copy is made by the constructor, the builder or With(), so all instances
  /// derived from one list observe its changes.
  /// </summary>
  public List<ClientConnectionStatus> ClientStatusList { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public ModbusStatusInformation(){}

  private ModbusStatusInformation(List<ClientConnectionStatus> ClientStatusList)
  {
    this.ClientStatusList = ClientStatusList;
  }

  public static ModbusStatusInformationBuilder Builder()
  {
    return new ModbusStatusInformationBuilder();
  }

  public ModbusStatusInformationBuilder With()
  {
    return Builder().ClientStatusList(ClientStatusList);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  /// <summary>
  /// Falls back to object.Equals, so two status objects with identical lists are unequal unless
  /// they are the same instance.
  /// </summary>
  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  public bool Equals(ModbusStatusInformation other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  /// <summary>
  /// Null-safe: both null gives true, one null gives false.
  /// </summary>
  public static bool operator==(ModbusStatusInformation left, ModbusStatusInformation right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(ModbusStatusInformation left, ModbusStatusInformation right)
  {
    return !object.Equals(left,right);
  }


  public sealed class ModbusStatusInformationBuilder
  {
    private List<ClientConnectionStatus> _ClientStatusList;

    internal ModbusStatusInformationBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public ModbusStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value)
    {
    	_ClientStatusList = value;
      return this;
    }

    /// <summary>
    /// A builder with no ClientStatusList call yields a null list, not an empty one.
    /// </summary>
    public ModbusStatusInformation Build()
    {
      Validate();
      return new ModbusStatusInformation(_ClientStatusList);
    }

    private void Validate()
    {
    }
  }
}


}
