namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// A container for a set o features.
  /// </summary>
  
  public sealed class RemoteFeatures : System.IEquatable<RemoteFeatures>
  {
      /// <summary>
      /// Gets or Sets Features
      /// </summary>
      public System.Collections.Generic.List<RemoteFeature> Features { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="RemoteFeatures" /> class.
      /// </summary>
      [Obsolete]
      public RemoteFeatures() 
      {
      }
  
      /// <summary>
      /// Takes the list as given and does not copy it, so the instance and whoever passed the list
      /// share it. Later changes on either side show up in both.
      /// </summary>
      private RemoteFeatures(
          System.Collections.Generic.List<RemoteFeature> Features) 
      {
          this.Features = Features;
      }
  
      
      /// <summary>
      /// Each call returns a new builder with every field unset. Building it right away gives an
      /// instance whose Features is null.
      /// </summary>
      public static RemoteFeaturesBuilder Builder() {
          return new RemoteFeaturesBuilder();
      }
      
      /// <summary>
      /// Starts a builder from this instance's current value, so a caller can change one field and
      /// build a new object. The Features list is handed over by reference, so the copy and the
      /// source share the same list.
      /// </summary>
      public RemoteFeaturesBuilder With() {
          return Builder().Features(Features);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The text comes from the property values through the Sharpility extension. It changes
          // when properties are added or renamed.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Equality is reference identity only. Two instances holding the same Features list, or
          // equal lists, still compare unequal unless they are the same object.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if RemoteFeatures instances are equal
      /// </summary>
      /// <param name="other">Instance of RemoteFeatures to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(RemoteFeatures other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Consistent with Equals: the hash follows object identity, not the Features contents,
          // so it stays stable while the list is mutated.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares RemoteFeatures instances for equality
      /// </summary>
      /// <param name="left">First instance of RemoteFeatures to compare</param>
      /// <param name="right">Second instance of RemoteFeatures to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(RemoteFeatures left, RemoteFeatures right) {
          // Object.Equals handles null on either side before calling the override, so comparing
          // with null never throws.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares RemoteFeatures instances for inequality
      /// </summary>
      /// <param name="left">First instance of RemoteFeatures to compare</param>
      /// <param name="right">Second instance of RemoteFeatures to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(RemoteFeatures left, RemoteFeatures right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="RemoteFeatures" /> class.
      /// </summary>
      public sealed class RemoteFeaturesBuilder {
          private System.Collections.Generic.List<RemoteFeature> _Features;
          
          internal RemoteFeaturesBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for Features
          /// </summary>
          public RemoteFeaturesBuilder Features(System.Collections.Generic.List<RemoteFeature> value) {
              _Features = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="RemoteFeatures"/>
          /// </summary>
          public RemoteFeatures Build() {
              Validate();
              return new RemoteFeatures(_Features);
          }
  
          /// <summary>
          /// Accepts any state, including a null list, so Build never throws.
          /// </summary>
          private void Validate() {}
      }
  }
}
