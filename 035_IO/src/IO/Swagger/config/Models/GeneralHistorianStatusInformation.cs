/*
 * Wraps a list of client connection status entries, built either by a deserializer through the
 * setter or by the nested builder, whose Build hands its single field to the private constructor.
 * With copies the current list reference into a new builder.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  public sealed class GeneralHistorianStatusInformation : IEquatable<GeneralHistorianStatusInformation>
  {
    public List<ClientConnectionStatus> ClientStatusList { get; set; }

    [Obsolete]
    public GeneralHistorianStatusInformation() { } // For Json Deserializer

    private GeneralHistorianStatusInformation(List<ClientConnectionStatus> ClientStatusList)
    {
      this.ClientStatusList = ClientStatusList;
    }

    public static GeneralHistorianStatusInformationBuilder Builder()
    {
      return new GeneralHistorianStatusInformationBuilder();
    }

    /// <summary>
    /// The returned builder holds the same list instance as this object, so changing that list
    /// affects both.
    /// </summary>
    public GeneralHistorianStatusInformationBuilder With()
    {
      return Builder().ClientStatusList(ClientStatusList);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GeneralHistorianStatusInformation other)
    {
      return this.Equals((object)other);
    }

    /// <summary>
    /// The hash comes from object identity, which matches the identity-based Equals, so an instance
    /// used as a dictionary key is found only through the same reference.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public static bool operator ==(GeneralHistorianStatusInformation left, GeneralHistorianStatusInformation right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GeneralHistorianStatusInformation left, GeneralHistorianStatusInformation right)
    {
      return !Object.Equals(left, right);
    }

    public sealed class GeneralHistorianStatusInformationBuilder
    {
      private List<ClientConnectionStatus> _ClientStatusList;

      internal GeneralHistorianStatusInformationBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GeneralHistorianStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value)
      {
        _ClientStatusList = value;
        return this;
      }

      /// <summary>
      /// Validate is empty, so Build succeeds even when no list was set, and ClientStatusList is
      /// then null.
      /// </summary>
      public GeneralHistorianStatusInformation Build()
      {
        Validate();

        return new GeneralHistorianStatusInformation(_ClientStatusList);
      }
      
      private void Validate()
      {
      }
    }
  }
}
