namespace IO.Swagger.config.Models {
  using System;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A script object which contains all infos about a running script
  /// </summary>
  
  public sealed class RunningScript : System.IEquatable<RunningScript>
  {
      /// <summary>
      /// Gets or Sets ClassName
      /// </summary>
      public string ClassName { get; set; }
      /// <summary>
      /// Gets or Sets TimerCount
      /// </summary>
      public int? TimerCount { get; set; }
      /// <summary>
      /// Gets or Sets EventCount
      /// </summary>
      public int? EventCount { get; set; }
      /// <summary>
      /// Gets or Sets MenuBindingCount
      /// </summary>
      public int? MenuBindingCount { get; set; }
      /// <summary>
      /// Gets or Sets SubMenuName
      /// </summary>
      public string SubMenuName { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="RunningScript" /> class.
      /// </summary>
      [Obsolete]
      public RunningScript() 
      {
      }
  
      /// <summary>
      /// All values are stored as given. The counts are nullable and are not range-checked, so
      /// null, zero or negative values all pass through.
      /// </summary>
      private RunningScript(
          string ClassName, 
          int? TimerCount, 
          int? EventCount, 
          int? MenuBindingCount, 
          string SubMenuName) 
      {
          this.ClassName = ClassName;
          this.TimerCount = TimerCount;
          this.EventCount = EventCount;
          this.MenuBindingCount = MenuBindingCount;
          this.SubMenuName = SubMenuName;
      }
  
      
      /// <summary>
      /// Returns a fresh builder per call. Fields left unset stay null in the built object, and
      /// SetupDefaults adds no defaults.
      /// </summary>
      public static RunningScriptBuilder Builder() {
          return new RunningScriptBuilder();
      }
      
      public RunningScriptBuilder With() {
          // Copies all five properties into a new builder. If a property is added, it has to be
          // added to this chain, the builder and the private constructor, or With() will silently
          // drop it.
          return Builder().ClassName(ClassName).TimerCount(TimerCount).EventCount(EventCount).MenuBindingCount(MenuBindingCount).SubMenuName(SubMenuName);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The string is built from the current property values, so its format follows the
          // property set.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Equality is by reference. Two snapshots of the same running script with identical
          // counts are unequal, so these objects cannot be used to detect "no change" by value.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if RunningScript instances are equal
      /// </summary>
      /// <param name="other">Instance of RunningScript to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(RunningScript other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // The hash matches the identity-based Equals. Mutating the properties does not move an
          // instance within a hash set.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares RunningScript instances for equality
      /// </summary>
      /// <param name="left">First instance of RunningScript to compare</param>
      /// <param name="right">Second instance of RunningScript to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(RunningScript left, RunningScript right) {
          // Null-safe: two nulls are equal, and null against an instance is unequal.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares RunningScript instances for inequality
      /// </summary>
      /// <param name="left">First instance of RunningScript to compare</param>
      /// <param name="right">Second instance of RunningScript to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(RunningScript left, RunningScript right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="RunningScript" /> class.
      /// </summary>
      public sealed class RunningScriptBuilder {
          private string _ClassName;
          private int? _TimerCount;
          private int? _EventCount;
          private int? _MenuBindingCount;
          private string _SubMenuName;
          
          internal RunningScriptBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for ClassName
          /// </summary>
          public RunningScriptBuilder ClassName(string value) {
              _ClassName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for TimerCount
          /// </summary>
          public RunningScriptBuilder TimerCount(int? value) {
              _TimerCount = value;
              return this;
          }
  
          /// <summary>
          /// Setter for EventCount
          /// </summary>
          public RunningScriptBuilder EventCount(int? value) {
              _EventCount = value;
              return this;
          }
  
          /// <summary>
          /// Setter for MenuBindingCount
          /// </summary>
          public RunningScriptBuilder MenuBindingCount(int? value) {
              _MenuBindingCount = value;
              return this;
          }
  
          /// <summary>
          /// Setter for SubMenuName
          /// </summary>
          public RunningScriptBuilder SubMenuName(string value) {
              _SubMenuName = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="RunningScript"/>
          /// </summary>
          public RunningScript Build() {
              Validate();
              return new RunningScript(_ClassName, _TimerCount, _EventCount, _MenuBindingCount, _SubMenuName);
          }
  
          /// <summary>
          /// No checks run. A missing ClassName or null counts are accepted as they are.
          /// </summary>
          private void Validate() {}
      }
  }
}
