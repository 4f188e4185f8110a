/*
 * Holds the historian setup as four lists: live connections, forwarding strategies, plugin types
 * and connection templates. An instance comes either from a deserializer, through the public
 * parameterless constructor and setters, or from the nested builder, whose setters fill private
 * fields that Build passes to the private constructor. With seeds a fresh builder from an existing
 * instance, so a caller can replace some lists and build a new object. Equality and hashing are by
 * reference, so two instances holding the same lists compare unequal.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  public sealed class GeneralHistorianConfiguration : IEquatable<GeneralHistorianConfiguration>
  {
    public List<HistorianConnection> Connections { get; set; }
    public List<ForwardingStrategy> ForwardingStrategies { get; set; }
    public List<HistorianPluginType> HistorianTypes { get; set; }
    /// <summary>
    /// This has the same type as Connections, and nothing in this class tells the two lists apart
    /// beyond the property each one sits in.
    /// </summary>
    public List<HistorianConnection> HistorianConnectionTemplates { get; set; }

    [Obsolete]
    public GeneralHistorianConfiguration() { } // For Json Deserializer

    private GeneralHistorianConfiguration(List<HistorianConnection> Connections, List<ForwardingStrategy> ForwardingStrategies, List<HistorianPluginType> HistorianTypes, List<HistorianConnection> HistorianConnectionTemplates)
    {
      this.Connections = Connections;
      this.ForwardingStrategies = ForwardingStrategies;
      this.HistorianTypes = HistorianTypes;
      this.HistorianConnectionTemplates = HistorianConnectionTemplates;
    }

    public static GeneralHistorianConfigurationBuilder Builder()
    {
      return new GeneralHistorianConfigurationBuilder();
    }

    /// <summary>
    /// The new builder receives the same list objects, not copies, so changing a list reached
    /// through the rebuilt object also changes this instance's list.
    /// </summary>
    public GeneralHistorianConfigurationBuilder With()
    {
      return Builder().Connections(Connections).ForwardingStrategies(ForwardingStrategies).HistorianTypes(HistorianTypes).HistorianConnectionTemplates(HistorianConnectionTemplates);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    /// <summary>
    /// base.Equals is object identity, so this is true only when obj is this very instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GeneralHistorianConfiguration other)
    {
      return this.Equals((object)other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Object.Equals returns true when both sides are null and false when only one is; otherwise it
    /// calls left.Equals(right), so null operands never throw.
    /// </summary>
    public static bool operator ==(GeneralHistorianConfiguration left, GeneralHistorianConfiguration right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GeneralHistorianConfiguration left, GeneralHistorianConfiguration right)
    {
      return !Object.Equals(left, right);
    }

    public sealed class GeneralHistorianConfigurationBuilder
    {
      private List<HistorianConnection> _Connections;
      private List<ForwardingStrategy> _ForwardingStrategies;
      private List<HistorianPluginType> _HistorianTypes;
      private List<HistorianConnection> _HistorianConnectionTemplates;

      internal GeneralHistorianConfigurationBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GeneralHistorianConfigurationBuilder Connections(List<HistorianConnection> value)
      {
        _Connections = value;
        return this;
      }

      public GeneralHistorianConfigurationBuilder ForwardingStrategies(List<ForwardingStrategy> value)
      {
        _ForwardingStrategies = value;
        return this;
      }

      public GeneralHistorianConfigurationBuilder HistorianTypes(List<HistorianPluginType> value)
      {
        _HistorianTypes = value;
        return this;
      }

      public GeneralHistorianConfigurationBuilder HistorianConnectionTemplates(List<HistorianConnection> value)
      {
        _HistorianConnectionTemplates = value;
        return this;
      }

      /// <summary>
      /// Validate has no checks, so Build never fails, and any list left unset stays null in the
      /// result.
      /// </summary>
      public GeneralHistorianConfiguration Build()
      {
        Validate();

        return new GeneralHistorianConfiguration(_Connections, _ForwardingStrategies, _HistorianTypes, _HistorianConnectionTemplates);
      }
      
      private void Validate()
      {
      }
    }
  }
}
