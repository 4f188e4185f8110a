namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A class which stores a list of Script objects 
  /// </summary>
  
  public sealed class ScriptingConfig : System.IEquatable<ScriptingConfig>
  {
      /// <summary>
      /// Gets or Sets Scripts
      /// </summary>
      public System.Collections.Generic.List<Script> Scripts { get; set; }
      /// <summary>
      /// Gets or Sets ConfigFiles
      /// </summary>
      public System.Collections.Generic.List<Script> ConfigFiles { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="ScriptingConfig" /> class.
      /// </summary>
      [Obsolete]
      public ScriptingConfig() 
      {
      }
  
      /// <summary>
      /// Both lists are stored by reference without copying. The same List&lt;Script&gt; may be
      /// passed for both Scripts and ConfigFiles.
      /// </summary>
      private ScriptingConfig(
          System.Collections.Generic.List<Script> Scripts, 
          System.Collections.Generic.List<Script> ConfigFiles) 
      {
          this.Scripts = Scripts;
          this.ConfigFiles = ConfigFiles;
      }
  
      
      /// <summary>
      /// Fresh builder. Either list left unset builds as null.
      /// </summary>
      public static ScriptingConfigBuilder Builder() {
          return new ScriptingConfigBuilder();
      }
      
      public ScriptingConfigBuilder With() {
          // The new builder receives the same two list instances, so edits through the copy reach
          // this object.
          return Builder().Scripts(Scripts).ConfigFiles(ConfigFiles);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The text is built from both lists through the Sharpility extension.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: two configurations with the same scripts are unequal.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if ScriptingConfig instances are equal
      /// </summary>
      /// <param name="other">Instance of ScriptingConfig to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(ScriptingConfig other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash. It does not change when scripts are added to either list.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares ScriptingConfig instances for equality
      /// </summary>
      /// <param name="left">First instance of ScriptingConfig to compare</param>
      /// <param name="right">Second instance of ScriptingConfig to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(ScriptingConfig left, ScriptingConfig right) {
          // Null-safe via Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares ScriptingConfig instances for inequality
      /// </summary>
      /// <param name="left">First instance of ScriptingConfig to compare</param>
      /// <param name="right">Second instance of ScriptingConfig to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(ScriptingConfig left, ScriptingConfig right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="ScriptingConfig" /> class.
      /// </summary>
      public sealed class ScriptingConfigBuilder {
          private System.Collections.Generic.List<Script> _Scripts;
          private System.Collections.Generic.List<Script> _ConfigFiles;
          
          internal ScriptingConfigBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for Scripts
          /// </summary>
          public ScriptingConfigBuilder Scripts(System.Collections.Generic.List<Script> value) {
              _Scripts = value;
              return this;
          }
  
          /// <summary>
          /// Setter for ConfigFiles
          /// </summary>
          public ScriptingConfigBuilder ConfigFiles(System.Collections.Generic.List<Script> value) {
              _ConfigFiles = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="ScriptingConfig"/>
          /// </summary>
          public ScriptingConfig Build() {
              Validate();
              return new ScriptingConfig(_Scripts, _ConfigFiles);
          }
  
          /// <summary>
          /// Accepts null lists and duplicate Script entries in either list.
          /// </summary>
          private void Validate() {}
      }
  }
}
