/*
 * Associates a template name with a parser object, built through the same fluent builder as the
 * other models and compared by identity.
 */
using System;
using Sharpility.Extensions;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;
using Newtonsoft.Json;

namespace IO.Swagger.config.Models {
public sealed class MqttAdvancedFormatTemplate : IEquatable<MqttAdvancedFormatTemplate>
{
  public string Name { get; set; }

  /// <summary>
  /// Held by reference, so a template and a copy made with With() share one parser object.
  /// </summary>
  public MqttAdvancedParser Parser { get; set; }

  ///<Summary>
  /// Builder constructor is preferred.
  ///</Summary>
  [Obsolete]
  public MqttAdvancedFormatTemplate(){}

  private MqttAdvancedFormatTemplate(string Name, MqttAdvancedParser Parser)
  {
    this.Name = Name;
    this.Parser = Parser;
  }

  public static MqttAdvancedFormatTemplateBuilder Builder()
  {
    return new MqttAdvancedFormatTemplateBuilder();
  }

  public MqttAdvancedFormatTemplateBuilder With()
  {
    return Builder().Name(Name).Parser(Parser);
  }

  public override string ToString()
  {
    return this.PropertiesToString();
  }

  public override bool Equals(object obj)
  {
    return base.Equals(obj);
  }

  /// <summary>
  /// Defers to object.Equals, so templates with the same Name and Parser are unequal unless they
  /// are one instance.
  /// </summary>
  public bool Equals(MqttAdvancedFormatTemplate other)
  {
    return base.Equals(other);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  /// <summary>
  /// Null-safe through object.Equals: null == null is true and null against any template is false.
  /// </summary>
  public static bool operator==(MqttAdvancedFormatTemplate left, MqttAdvancedFormatTemplate right)
  {
    return object.Equals(left,right);
  }

  public static bool operator!=(MqttAdvancedFormatTemplate left, MqttAdvancedFormatTemplate right)
  {
    return !object.Equals(left,right);
  }


  public sealed class MqttAdvancedFormatTemplateBuilder
  {
    private string _Name;
    private MqttAdvancedParser _Parser;

    internal MqttAdvancedFormatTemplateBuilder() {
      SetupDefaults();
    }

    private void SetupDefaults()
    {
    }

    public MqttAdvancedFormatTemplateBuilder Name(string value)
    {
    	_Name = value;
      return this;
    }

    public MqttAdvancedFormatTemplateBuilder Parser(MqttAdvancedParser value)
    {
    	_Parser = value;
      return this;
    }

    /// <summary>
    /// A missing Name or Parser call leaves that property null; each call returns a new instance
    /// from the builder's current values.
    /// </summary>
    public MqttAdvancedFormatTemplate Build()
    {
      Validate();
      return new MqttAdvancedFormatTemplate(_Name, _Parser);
    }

    private void Validate()
    {
    }
  }
}


}
