using System;
using System.Linq;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  /**
   * <summary>
   * A received MQTT message may have a custom payload. A ReceivedMessageTemplate defines how to parse the data from the custom payload in to a standardized representation in the Datahub
   *</summary>
   */
  public sealed class GetMqttParserResult : IEquatable<GetMqttParserResult>
  {
    /**
     * <summary>
     * Type of template. Currently, only an advanced format is allowed. The value must be: \&quot;Advanced\&quot; 
     *</summary>
     */
    public string TemplateType { get; set; }
    /**
     * <summary>
     * Name of the parser
     *</summary>
     */
    public string TemplateName { get; set; }
    /// <summary>
    /// Parsed template content, typed as the advanced format to match the TemplateType rule stated
    /// above.
    /// </summary>
    public MqttAdvancedFormatTemplate Body { get; set; }

    /// <summary>
    /// Marked Obsolete so that calls from code raise a warning. The JSON deserializer still needs
    /// this constructor.
    /// </summary>
    [Obsolete]
    public GetMqttParserResult() { } // For Json Deserializer

    private GetMqttParserResult(string TemplateType, string TemplateName, MqttAdvancedFormatTemplate Body)
    {
      this.TemplateType = TemplateType;
      this.TemplateName = TemplateName;
      this.Body = Body;
    }

    public static GetMqttParserResultBuilder Builder()
    {
      return new GetMqttParserResultBuilder();
    }

    /// <summary>
    /// The new builder shares the same Body instance; the template object is not copied.
    /// </summary>
    public GetMqttParserResultBuilder With()
    {
      return Builder().TemplateType(TemplateType).TemplateName(TemplateName).Body(Body);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    /// <summary>
    /// Reference equality: two results with the same name and body compare as different.
    /// </summary>
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GetMqttParserResult other)
    {
      return this.Equals((object)other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public static bool operator ==(GetMqttParserResult left, GetMqttParserResult right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GetMqttParserResult left, GetMqttParserResult right)
    {
      return !Object.Equals(left, right);
    }

    /// <summary>
    /// Builder with no defaults. The Advanced-only rule for TemplateType is not enforced, because
    /// Validate checks nothing.
    /// </summary>
    public sealed class GetMqttParserResultBuilder
    {
      private string _TemplateType;
      private string _TemplateName;
      private MqttAdvancedFormatTemplate _Body;

      internal GetMqttParserResultBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GetMqttParserResultBuilder TemplateType(string value)
      {
        _TemplateType = value;
        return this;
      }

      public GetMqttParserResultBuilder TemplateName(string value)
      {
        _TemplateName = value;
        return this;
      }

      public GetMqttParserResultBuilder Body(MqttAdvancedFormatTemplate value)
      {
        _Body = value;
        return this;
      }

      /// <summary>
      /// Build accepts null or any other TemplateType value unchanged.
      /// </summary>
      public GetMqttParserResult Build()
      {
        Validate();

        return new GetMqttParserResult(_TemplateType, _TemplateName, _Body);
      }
      
      private void Validate()
      {
      }
    }
  }
}
