namespace IO.Swagger.config.Models {
  using System;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// Parameters for saving a template (type, name, body and whether an existing one may be overwritten)
  /// </summary>
  
  public sealed class SaveTemplateParameters : System.IEquatable<SaveTemplateParameters>
  {
      /// <summary>
      /// Gets or Sets TemplateType
      /// </summary>
      public string TemplateType { get; set; }
      /// <summary>
      /// Gets or Sets TemplateName
      /// </summary>
      public string TemplateName { get; set; }
      /// <summary>
      /// Gets or Sets Body
      /// </summary>
      public string Body { get; set; }
      /// <summary>
      /// Gets or Sets AllowOverwrite
      /// </summary>
      public bool? AllowOverwrite { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="SaveTemplateParameters" /> class.
      /// </summary>
      [Obsolete]
      public SaveTemplateParameters() 
      {
      }
  
      /// <summary>
      /// Stores the four values unchanged. AllowOverwrite stays nullable, so null must be told
      /// apart from false wherever the value is read.
      /// </summary>
      private SaveTemplateParameters(
          string TemplateType, 
          string TemplateName, 
          string Body, 
          bool? AllowOverwrite) 
      {
          this.TemplateType = TemplateType;
          this.TemplateName = TemplateName;
          this.Body = Body;
          this.AllowOverwrite = AllowOverwrite;
      }
  
      
      /// <summary>
      /// Fresh builder each call. An unset AllowOverwrite builds as null, not false, because
      /// SetupDefaults sets nothing.
      /// </summary>
      public static SaveTemplateParametersBuilder Builder() {
          return new SaveTemplateParametersBuilder();
      }
      
      public SaveTemplateParametersBuilder With() {
          // Carries over all four values, including a null AllowOverwrite, into a new builder for
          // making a modified copy.
          return Builder().TemplateType(TemplateType).TemplateName(TemplateName).Body(Body).AllowOverwrite(AllowOverwrite);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Produces text from every property, including the full Body, so long template bodies
          // give long strings.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Equality is reference identity. Two parameter sets with the same type, name and body
          // are still unequal.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if SaveTemplateParameters instances are equal
      /// </summary>
      /// <param name="other">Instance of SaveTemplateParameters to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(SaveTemplateParameters other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Hash follows identity, consistent with Equals, and ignores the string contents.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares SaveTemplateParameters instances for equality
      /// </summary>
      /// <param name="left">First instance of SaveTemplateParameters to compare</param>
      /// <param name="right">Second instance of SaveTemplateParameters to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(SaveTemplateParameters left, SaveTemplateParameters right) {
          // Null-safe comparison through Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares SaveTemplateParameters instances for inequality
      /// </summary>
      /// <param name="left">First instance of SaveTemplateParameters to compare</param>
      /// <param name="right">Second instance of SaveTemplateParameters to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(SaveTemplateParameters left, SaveTemplateParameters right) {
          // The exact negation of the == operator, so the two never disagree.
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="SaveTemplateParameters" /> class.
      /// </summary>
      public sealed class SaveTemplateParametersBuilder {
          private string _TemplateType;
          private string _TemplateName;
          private string _Body;
          private bool? _AllowOverwrite;
          
          internal SaveTemplateParametersBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for TemplateType
          /// </summary>
          public SaveTemplateParametersBuilder TemplateType(string value) {
              _TemplateType = value;
              return this;
          }
  
          /// <summary>
          /// Setter for TemplateName
          /// </summary>
          public SaveTemplateParametersBuilder TemplateName(string value) {
              _TemplateName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Body
          /// </summary>
          public SaveTemplateParametersBuilder Body(string value) {
              _Body = value;
              return this;
          }
  
          /// <summary>
          /// Setter for AllowOverwrite
          /// </summary>
          public SaveTemplateParametersBuilder AllowOverwrite(bool? value) {
              _AllowOverwrite = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="SaveTemplateParameters"/>
          /// </summary>
          public SaveTemplateParameters Build() {
              Validate();
              return new SaveTemplateParameters(_TemplateType, _TemplateName, _Body, _AllowOverwrite);
          }
  
          /// <summary>
          /// Nothing is checked: empty or null type, name or body are all accepted at build time.
          /// </summary>
          private void Validate() {}
      }
  }
}
