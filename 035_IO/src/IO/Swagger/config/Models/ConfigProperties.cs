using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Model for configuration properties on e.g. server plugins' ini configuration files.
  /// </summary>
  public sealed class ConfigProperties : IEquatable<ConfigProperties> { 

    /// <summary>
    /// Gets or Sets Properties
    /// </summary>
    public List<SettingsProperty> Properties { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public ConfigProperties() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigProperties" />class.
    /// </summary>
    /// <param name="Properties">Properties.</param>
    ConfigProperties(
      List<SettingsProperty> Properties
    ) {
      // The Properties list is stored by reference and is not copied.
      this.Properties = Properties;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static ConfigPropertiesBuilder Builder() {
      // Every call returns a new, empty builder.
      return new ConfigPropertiesBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public ConfigPropertiesBuilder With() {
      // The copy receives the same list instance, so edits to its properties list also change this
      // instance.
      return ConfigProperties.Builder()
        .Properties(Properties);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // The string comes from Sharpility reflecting over the public properties.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Equal property lists do not make two instances equal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="ConfigProperties" /> object.
    /// <param name="other">The <see cref="ConfigProperties" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(ConfigProperties other) {
      // The typed overload follows the reference rule of Equals(object).
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is identity-based, which matches Equals.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="ConfigProperties" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(ConfigProperties left, ConfigProperties right) {
      // Null-safe comparison is done by object.Equals.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="ConfigProperties" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(ConfigProperties left, ConfigProperties right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="ConfigProperties" /> instances.
    /// </summary>
    public sealed class ConfigPropertiesBuilder {
      private List<SettingsProperty> _Properties;



      internal ConfigPropertiesBuilder() {
        // No defaults are set, so Properties is null unless it is assigned.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConfigProperties.Properties" />.
      /// </summary>
      /// <param name="value"> Properties</param>
      /// <returns>Builder</returns>
      public ConfigPropertiesBuilder Properties(List<SettingsProperty> value) {
        _Properties = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="ConfigProperties" />.
      /// </summary>
      /// <returns>A new <see cref="ConfigProperties" />.</returns>
      public ConfigProperties Build() {
        // No checks are made, so a null Properties list is accepted.
        Validate();
        return new ConfigProperties(
          _Properties
        );
      }


      /// Validates the properties and ensures that the builder is ALWAYS in a valid state.
      /// </summary>
      /// <returns>Builder</returns>
      private void Validate() {
      }
    }
  }
}
