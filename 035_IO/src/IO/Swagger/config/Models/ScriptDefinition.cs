namespace IO.Swagger.config.Models {
  using System;
  using System.Linq;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A Definition Script Text
  /// </summary>
  
  public sealed class ScriptDefinition : System.IEquatable<ScriptDefinition>
  {
      /// <summary>
      /// Text from Definition of a Script
      /// </summary>
      public string ScriptText { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="ScriptDefinition" /> class.
      /// </summary>
      [Obsolete]
      public ScriptDefinition() 
      {
      }
  
      /// <summary>
      /// Stores the text as given. A null or empty ScriptText is allowed.
      /// </summary>
      private ScriptDefinition(
          string ScriptText) 
      {
          this.ScriptText = ScriptText;
      }
  
      
      /// <summary>
      /// New builder for each call. Without ScriptText(), the built object carries null.
      /// </summary>
      public static ScriptDefinitionBuilder Builder() {
          return new ScriptDefinitionBuilder();
      }
      
      public ScriptDefinitionBuilder With() {
          // Copies the current text into a new builder, so the copy can be changed without
          // touching this instance.
          return Builder().ScriptText(ScriptText);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Property-based text, here only ScriptText.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: two definitions with identical text are unequal.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if ScriptDefinition instances are equal
      /// </summary>
      /// <param name="other">Instance of ScriptDefinition to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(ScriptDefinition other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash, matching Equals.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares ScriptDefinition instances for equality
      /// </summary>
      /// <param name="left">First instance of ScriptDefinition to compare</param>
      /// <param name="right">Second instance of ScriptDefinition to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(ScriptDefinition left, ScriptDefinition right) {
          // Null-safe through Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares ScriptDefinition instances for inequality
      /// </summary>
      /// <param name="left">First instance of ScriptDefinition to compare</param>
      /// <param name="right">Second instance of ScriptDefinition to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(ScriptDefinition left, ScriptDefinition right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="ScriptDefinition" /> class.
      /// </summary>
      public sealed class ScriptDefinitionBuilder {
          private string _ScriptText;
          
          internal ScriptDefinitionBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for ScriptText
          /// </summary>
          public ScriptDefinitionBuilder ScriptText(string value) {
              _ScriptText = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="ScriptDefinition"/>
          /// </summary>
          public ScriptDefinition Build() {
              Validate();
              return new ScriptDefinition(_ScriptText);
          }
  
          /// <summary>
          /// No validation runs, so Build always succeeds.
          /// </summary>
          private void Validate() {}
      }
  }
}
