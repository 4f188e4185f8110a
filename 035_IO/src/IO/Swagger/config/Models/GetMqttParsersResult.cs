/*
 * Carries a list of advanced-format MQTT templates, filled either by a deserializer through the
 * setter or by the nested builder, whose Build passes its one stored list to the private
 * constructor. Equality and hashing use object identity, so two results with equal template lists
 * are not ==.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  /**
   * <summary>
   * A received MQTT message may have a custom payload. A ReceivedMessageTemplate defines how to parse the data from the custom payload in to a standardized representation in the Datahub
   *</summary>
   */
  public sealed class GetMqttParsersResult : IEquatable<GetMqttParsersResult>
  {
    public List<MqttAdvancedFormatTemplate> Templates { get; set; }

    /// <summary>
    /// Obsolete makes direct calls to this constructor raise a compiler warning, which steers code
    /// toward Builder while a public constructor stays available for deserialization.
    /// </summary>
    [Obsolete]
    public GetMqttParsersResult() { } // For Json Deserializer

    private GetMqttParsersResult(List<MqttAdvancedFormatTemplate> Templates)
    {
      this.Templates = Templates;
    }

    public static GetMqttParsersResultBuilder Builder()
    {
      return new GetMqttParsersResultBuilder();
    }

    /// <summary>
    /// The builder gets this instance's list reference, not a copy.
    /// </summary>
    public GetMqttParsersResultBuilder With()
    {
      return Builder().Templates(Templates);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GetMqttParsersResult other)
    {
      return this.Equals((object)other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Two nulls are equal and one null is unequal; otherwise the comparison is by reference
    /// through Equals.
    /// </summary>
    public static bool operator ==(GetMqttParsersResult left, GetMqttParsersResult right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GetMqttParsersResult left, GetMqttParsersResult right)
    {
      return !Object.Equals(left, right);
    }

    public sealed class GetMqttParsersResultBuilder
    {
      private List<MqttAdvancedFormatTemplate> _Templates;

      internal GetMqttParsersResultBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GetMqttParsersResultBuilder Templates(List<MqttAdvancedFormatTemplate> value)
      {
        _Templates = value;
        return this;
      }

      /// <summary>
      /// With no validation, Build always returns a result, and Templates is null if it was never
      /// set.
      /// </summary>
      public GetMqttParsersResult Build()
      {
        Validate();

        return new GetMqttParsersResult(_Templates);
      }
      
      private void Validate()
      {
      }
    }
  }
}
