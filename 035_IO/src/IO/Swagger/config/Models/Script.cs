namespace IO.Swagger.config.Models {
  using System;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A script object which stores all infos about a single script file (name, path + status(enabled/disabled))
  /// </summary>
  
  public sealed class Script : System.IEquatable<Script>
  {
      /// <summary>
      /// The name of the script file
      /// </summary>
      public string FileName { get; set; }
      /// <summary>
      /// The body of the script file
      /// </summary>
      public string Body { get; set; }
      /// <summary>
      /// The enable status of the script file
      /// </summary>
      public bool? IsEnabled { get; set; }
      /// <summary>
      /// The language of the script file
      /// </summary>
      public string Language { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="Script" /> class.
      /// </summary>
      [Obsolete]
      public Script() 
      {
      }
  
      /// <summary>
      /// Values are kept as given. IsEnabled is nullable, so an unset state is distinct from
      /// disabled.
      /// </summary>
      private Script(
          string FileName, 
          string Body, 
          bool? IsEnabled, 
          string Language) 
      {
          this.FileName = FileName;
          this.Body = Body;
          this.IsEnabled = IsEnabled;
          this.Language = Language;
      }
  
      
      /// <summary>
      /// Fresh builder per call, with every field starting null.
      /// </summary>
      public static ScriptBuilder Builder() {
          return new ScriptBuilder();
      }
      
      public ScriptBuilder With() {
          // Copies the four fields into a new builder, for example to toggle IsEnabled while
          // keeping FileName, Body and Language.
          return Builder().FileName(FileName).Body(Body).IsEnabled(IsEnabled).Language(Language);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The text includes the whole script Body, so the output grows with the script size.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: two Script objects for the same file name and body are not equal.
          // Lookups by value need to compare FileName explicitly.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if Script instances are equal
      /// </summary>
      /// <param name="other">Instance of Script to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(Script other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity-based hash, consistent with Equals and unaffected by edits to the properties.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares Script instances for equality
      /// </summary>
      /// <param name="left">First instance of Script to compare</param>
      /// <param name="right">Second instance of Script to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(Script left, Script right) {
          // Null-safe. Object.Equals checks references and nulls before calling the override.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares Script instances for inequality
      /// </summary>
      /// <param name="left">First instance of Script to compare</param>
      /// <param name="right">Second instance of Script to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(Script left, Script right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="Script" /> class.
      /// </summary>
      public sealed class ScriptBuilder {
          private string _FileName;
          private string _Body;
          private bool? _IsEnabled;
          private string _Language;
          
          internal ScriptBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for FileName
          /// </summary>
          public ScriptBuilder FileName(string value) {
              _FileName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Body
          /// </summary>
          public ScriptBuilder Body(string value) {
              _Body = value;
              return this;
          }
  
          /// <summary>
          /// Setter for IsEnabled
          /// </summary>
          public ScriptBuilder IsEnabled(bool? value) {
              _IsEnabled = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Language
          /// </summary>
          public ScriptBuilder Language(string value) {
              _Language = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="Script"/>
          /// </summary>
          public Script Build() {
              Validate();
              return new Script(_FileName, _Body, _IsEnabled, _Language);
          }
  
          /// <summary>
          /// Accepts any values, including a null FileName or Language.
          /// </summary>
          private void Validate() {}
      }
  }
}
