namespace IO.Swagger.config.Models {
  using System;
  using System.Linq;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// Parameters For a scrpit Object
  /// </summary>
  
  public sealed class ScriptParameters : System.IEquatable<ScriptParameters>
  {
      /// <summary>
      /// Text from Definition of a Script
      /// </summary>
      public string ScriptText { get; set; }
      /// <summary>
      /// Gets or Sets ActionDefinition
      /// </summary>
      public ActionDefinition ActionDefinition { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="ScriptParameters" /> class.
      /// </summary>
      [Obsolete]
      public ScriptParameters() 
      {
      }
  
      /// <summary>
      /// Both values are kept as given. ActionDefinition is held by reference, so later changes to
      /// that object show up here.
      /// </summary>
      private ScriptParameters(
          string ScriptText, 
          ActionDefinition ActionDefinition) 
      {
          this.ScriptText = ScriptText;
          this.ActionDefinition = ActionDefinition;
      }
  
      
      /// <summary>
      /// Fresh builder per call. Unset fields stay null.
      /// </summary>
      public static ScriptParametersBuilder Builder() {
          return new ScriptParametersBuilder();
      }
      
      public ScriptParametersBuilder With() {
          // `this.` is required here because the builder method ActionDefinition shares its name
          // with the type. The referenced ActionDefinition object is shared with the copy.
          return Builder().ScriptText(ScriptText).ActionDefinition(this.ActionDefinition);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Property-based text, covering ScriptText and the ActionDefinition reference.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: identical text and action give unequal instances.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if ScriptParameters instances are equal
      /// </summary>
      /// <param name="other">Instance of ScriptParameters to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(ScriptParameters other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash, consistent with Equals.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares ScriptParameters instances for equality
      /// </summary>
      /// <param name="left">First instance of ScriptParameters to compare</param>
      /// <param name="right">Second instance of ScriptParameters to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(ScriptParameters left, ScriptParameters right) {
          // Null-safe via Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares ScriptParameters instances for inequality
      /// </summary>
      /// <param name="left">First instance of ScriptParameters to compare</param>
      /// <param name="right">Second instance of ScriptParameters to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(ScriptParameters left, ScriptParameters right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="ScriptParameters" /> class.
      /// </summary>
      public sealed class ScriptParametersBuilder {
          private string _ScriptText;
          private ActionDefinition _ActionDefinition;
          
          internal ScriptParametersBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for ScriptText
          /// </summary>
          public ScriptParametersBuilder ScriptText(string value) {
              _ScriptText = value;
              return this;
          }
  
          /// <summary>
          /// Setter for ActionDefinition
          /// </summary>
          public ScriptParametersBuilder ActionDefinition(ActionDefinition value) {
              // Inside this builder the name ActionDefinition refers to this method, so the
              // parameter type resolves to the model type only because it is in type position.
              _ActionDefinition = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="ScriptParameters"/>
          /// </summary>
          public ScriptParameters Build() {
              Validate();
              return new ScriptParameters(_ScriptText, _ActionDefinition);
          }
  
          /// <summary>
          /// No checks: either value may be null at build time.
          /// </summary>
          private void Validate() {}
      }
  }
}
