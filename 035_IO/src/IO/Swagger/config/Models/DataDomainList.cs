using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Data domain List
  /// </summary>
  public sealed class DataDomainList : IEquatable<DataDomainList> { 

    /// <summary>
    /// Gets or Sets Pattern
    /// </summary>
    public string Pattern { get; set; }

    /// <summary>
    /// Gets or Sets Domains
    /// </summary>
    public List<string> Domains { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public DataDomainList() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="DataDomainList" />class.
    /// </summary>
    /// <param name="Pattern">Pattern.</param>
    /// <param name="Domains">Domains.</param>
    DataDomainList(
      string Pattern,
      List<string> Domains
    ) {
      // Domains is stored by reference, and Pattern is stored as given. Nothing here relates
      // Pattern to the entries in Domains.
      this.Pattern = Pattern;
      this.Domains = Domains;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static DataDomainListBuilder Builder() {
      // Every call returns a new, empty builder.
      return new DataDomainListBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public DataDomainListBuilder With() {
      // The copy shares the same Domains list. Adding a domain through one instance shows up in
      // the other.
      return DataDomainList.Builder()
        .Pattern(Pattern)
        .Domains(Domains);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // The output is produced by Sharpility from the public properties.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Equal Pattern and Domains do not make two instances equal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="DataDomainList" /> object.
    /// <param name="other">The <see cref="DataDomainList" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(DataDomainList other) {
      // The typed overload follows the reference rule.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is based on identity, not on the list's contents.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="DataDomainList" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(DataDomainList left, DataDomainList right) {
      // This is a null-safe comparison through object.Equals.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="DataDomainList" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(DataDomainList left, DataDomainList right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="DataDomainList" /> instances.
    /// </summary>
    public sealed class DataDomainListBuilder {
      private string _Pattern;
      private List<string> _Domains;



      internal DataDomainListBuilder() {
        // No defaults are set, so Domains stays null rather than an empty list.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="DataDomainList.Pattern" />.
      /// </summary>
      /// <param name="value"> Pattern</param>
      /// <returns>Builder</returns>
      public DataDomainListBuilder Pattern(string value) {
        _Pattern = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="DataDomainList.Domains" />.
      /// </summary>
      /// <param name="value"> Domains</param>
      /// <returns>Builder</returns>
      public DataDomainListBuilder Domains(List<string> value) {
        _Domains = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="DataDomainList" />.
      /// </summary>
      /// <returns>A new <see cref="DataDomainList" />.</returns>
      public DataDomainList Build() {
        // No checks are made, so null or empty Domains, and duplicate entries, are accepted.
        Validate();
        return new DataDomainList(
          _Pattern,
          _Domains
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
