namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A class that contains a list of all running scripts
  /// </summary>
  
  public sealed class RunningScriptList : System.IEquatable<RunningScriptList>
  {
      /// <summary>
      /// Gets or Sets Scripts
      /// </summary>
      public System.Collections.Generic.List<RunningScript> Scripts { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="RunningScriptList" /> class.
      /// </summary>
      [Obsolete]
      public RunningScriptList() 
      {
      }
  
      /// <summary>
      /// The Scripts list is stored by reference, so callers that keep and modify their list also
      /// modify this object's list.
      /// </summary>
      private RunningScriptList(
          System.Collections.Generic.List<RunningScript> Scripts) 
      {
          this.Scripts = Scripts;
      }
  
      
      /// <summary>
      /// New builder per call. Without a call to Scripts(), the built list is null rather than
      /// empty, so consumers must handle null.
      /// </summary>
      public static RunningScriptListBuilder Builder() {
          return new RunningScriptListBuilder();
      }
      
      public RunningScriptListBuilder With() {
          // The new builder receives the same list instance, not a copy. Adding to the list
          // through either object affects both.
          return Builder().Scripts(Scripts);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Property-based text via the Sharpility extension. It reflects the list reference held
          // at call time.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality only: two lists naming the same scripts are not equal.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if RunningScriptList instances are equal
      /// </summary>
      /// <param name="other">Instance of RunningScriptList to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(RunningScriptList other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash, matching Equals. It does not depend on the list contents.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares RunningScriptList instances for equality
      /// </summary>
      /// <param name="left">First instance of RunningScriptList to compare</param>
      /// <param name="right">Second instance of RunningScriptList to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(RunningScriptList left, RunningScriptList right) {
          // Goes through Object.Equals, so null operands are handled without throwing.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares RunningScriptList instances for inequality
      /// </summary>
      /// <param name="left">First instance of RunningScriptList to compare</param>
      /// <param name="right">Second instance of RunningScriptList to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(RunningScriptList left, RunningScriptList right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="RunningScriptList" /> class.
      /// </summary>
      public sealed class RunningScriptListBuilder {
          private System.Collections.Generic.List<RunningScript> _Scripts;
          
          internal RunningScriptListBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for Scripts
          /// </summary>
          public RunningScriptListBuilder Scripts(System.Collections.Generic.List<RunningScript> value) {
              _Scripts = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="RunningScriptList"/>
          /// </summary>
          public RunningScriptList Build() {
              Validate();
              return new RunningScriptList(_Scripts);
          }
  
          /// <summary>
          /// Accepts a null or empty list and duplicate entries alike.
          /// </summary>
          private void Validate() {}
      }
  }
}
