namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A definition item for each method in global.cs, providing name, description code completion and hover info for the IDE
  /// </summary>
  
  public sealed class ScriptDocItem : System.IEquatable<ScriptDocItem>
  {
      /// <summary>
      /// Gets or Sets Name
      /// </summary>
      public string Name { get; set; }
      /// <summary>
      /// Gets or Sets Body
      /// </summary>
      public string Body { get; set; }
      /// <summary>
      /// Gets or Sets Description
      /// </summary>
      public string Description { get; set; }
      /// <summary>
      /// Gets or Sets Children
      /// </summary>
      public System.Collections.Generic.List<ScriptDocItem> Children { get; set; }
      /// <summary>
      /// Gets or Sets Parent
      /// </summary>
      public ScriptDocItem Parent { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="ScriptDocItem" /> class.
      /// </summary>
      [Obsolete]
      public ScriptDocItem() 
      {
      }
  
      /// <summary>
      /// Children and Parent are stored by reference. Nothing here links them both ways: setting
      /// Parent does not add this item to the parent's Children, and the reverse does not happen
      /// either.
      /// </summary>
      private ScriptDocItem(
          string Name, 
          string Body, 
          string Description, 
          System.Collections.Generic.List<ScriptDocItem> Children, 
          ScriptDocItem Parent) 
      {
          this.Name = Name;
          this.Body = Body;
          this.Description = Description;
          this.Children = Children;
          this.Parent = Parent;
      }
  
      
      /// <summary>
      /// Fresh builder. Unset Children builds as null rather than an empty list.
      /// </summary>
      public static ScriptDocItemBuilder Builder() {
          return new ScriptDocItemBuilder();
      }
      
      public ScriptDocItemBuilder With() {
          // The copy shares the same Children list and Parent object as this item. Changing the
          // shared list affects both, and the copy is not added to its parent's Children.
          return Builder().Name(Name).Body(Body).Description(Description).Children(Children).Parent(Parent);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Text comes from the property values, which include the Parent and Children references.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality, so items with the same Name and Body are distinct. Tree lookups by
          // value must compare fields explicitly.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if ScriptDocItem instances are equal
      /// </summary>
      /// <param name="other">Instance of ScriptDocItem to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(ScriptDocItem other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash. It is stable while Children or Parent change, so items can stay in hash
          // sets during tree edits.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares ScriptDocItem instances for equality
      /// </summary>
      /// <param name="left">First instance of ScriptDocItem to compare</param>
      /// <param name="right">Second instance of ScriptDocItem to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(ScriptDocItem left, ScriptDocItem right) {
          // Null-safe. Two items with a null Parent compare equal on that field only by reference.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares ScriptDocItem instances for inequality
      /// </summary>
      /// <param name="left">First instance of ScriptDocItem to compare</param>
      /// <param name="right">Second instance of ScriptDocItem to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(ScriptDocItem left, ScriptDocItem right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="ScriptDocItem" /> class.
      /// </summary>
      public sealed class ScriptDocItemBuilder {
          private string _Name;
          private string _Body;
          private string _Description;
          private System.Collections.Generic.List<ScriptDocItem> _Children;
          private ScriptDocItem _Parent;
          
          internal ScriptDocItemBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for Name
          /// </summary>
          public ScriptDocItemBuilder Name(string value) {
              _Name = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Body
          /// </summary>
          public ScriptDocItemBuilder Body(string value) {
              _Body = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Description
          /// </summary>
          public ScriptDocItemBuilder Description(string value) {
              _Description = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Children
          /// </summary>
          public ScriptDocItemBuilder Children(System.Collections.Generic.List<ScriptDocItem> value) {
              _Children = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Parent
          /// </summary>
          public ScriptDocItemBuilder Parent(ScriptDocItem value) {
              _Parent = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="ScriptDocItem"/>
          /// </summary>
          public ScriptDocItem Build() {
              Validate();
              return new ScriptDocItem(_Name, _Body, _Description, _Children, _Parent);
          }
  
          /// <summary>
          /// No checks run, so a tree with cycles or a mismatched Parent can be built.
          /// </summary>
          private void Validate() {}
      }
  }
}
