using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Column in the table
  /// </summary>
  public sealed class ColumnSchema : IEquatable<ColumnSchema> { 

    /// <summary>
    /// Gets or Sets Colname
    /// </summary>
    public string Colname { get; set; }

    /// <summary>
    /// Gets or Sets Coltype
    /// </summary>
    public int? Coltype { get; set; }

    /// <summary>
    /// Gets or Sets Coltypename
    /// </summary>
    public string Coltypename { get; set; }

    /// <summary>
    /// Gets or Sets IsKey
    /// </summary>
    public bool? IsKey { get; set; }

    /// <summary>
    /// De byte length of the column
    /// </summary>
    /// <value>De byte length of the column</value>
    public int? Collength { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public ColumnSchema() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnSchema" />class.
    /// </summary>
    /// <param name="Colname">Colname (required).</param>
    /// <param name="Coltype">Coltype.</param>
    /// <param name="Coltypename">Coltypename.</param>
    /// <param name="IsKey">IsKey.</param>
    /// <param name="Collength">De byte length of the column.</param>
    ColumnSchema(
      string Colname,
      int? Coltype,
      string Coltypename,
      bool? IsKey,
      int? Collength
    ) {
      // The constructor is private, so outside code can only reach it through
      // ColumnSchemaBuilder.Build. The values are stored exactly as given, and any of them may be
      // null.
      this.Colname = Colname;
      this.Coltype = Coltype;
      this.Coltypename = Coltypename;
      this.IsKey = IsKey;
      this.Collength = Collength;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static ColumnSchemaBuilder Builder() {
      // Every call returns a fresh, empty builder. Nothing is shared between two calls.
      return new ColumnSchemaBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public ColumnSchemaBuilder With() {
      // This copies each value into a new builder. Each Build from it creates a separate instance,
      // so changing the copy leaves this one as it is.
      return ColumnSchema.Builder()
        .Colname(Colname)
        .Coltype(Coltype)
        .Coltypename(Coltypename)
        .IsKey(IsKey)
        .Collength(Collength);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // The text lists the public properties through Sharpility, so adding or renaming a property
      // changes this output.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference only. Two ColumnSchema objects with the same Colname, Coltype and
      // Collength still compare unequal unless they are the same instance.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="ColumnSchema" /> object.
    /// <param name="other">The <see cref="ColumnSchema" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(ColumnSchema other) {
      // This defers to Equals(object), so the typed overload keeps the same reference-only rule
      // and returns false for null.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is tied to the object's identity, not to its values, which matches the
      // reference equality above. Changing a property later does not move the object in a hash
      // set.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="ColumnSchema" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(ColumnSchema left, ColumnSchema right) {
      // object.Equals handles null on either side, so comparing null to null gives true without
      // calling an instance method.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="ColumnSchema" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(ColumnSchema left, ColumnSchema right) {
      // This is always the exact negation of the == operator above.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="ColumnSchema" /> instances.
    /// </summary>
    public sealed class ColumnSchemaBuilder {
      private string _Colname;
      private int? _Coltype;
      private string _Coltypename;
      private bool? _IsKey;
      private int? _Collength;



      /// <summary>
      /// SetupDefaults is empty, so every field starts as null until a builder method sets it.
      /// </summary>
      internal ColumnSchemaBuilder() {
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ColumnSchema.Colname" />.
      /// </summary>
      /// <param name="value"> Colname</param>
      /// <returns>Builder</returns>
      public ColumnSchemaBuilder Colname(string value) {
        _Colname = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ColumnSchema.Coltype" />.
      /// </summary>
      /// <param name="value"> Coltype</param>
      /// <returns>Builder</returns>
      public ColumnSchemaBuilder Coltype(int? value) {
        _Coltype = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ColumnSchema.Coltypename" />.
      /// </summary>
      /// <param name="value"> Coltypename</param>
      /// <returns>Builder</returns>
      public ColumnSchemaBuilder Coltypename(string value) {
        _Coltypename = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ColumnSchema.IsKey" />.
      /// </summary>
      /// <param name="value"> IsKey</param>
      /// <returns>Builder</returns>
      public ColumnSchemaBuilder IsKey(bool? value) {
        _IsKey = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ColumnSchema.Collength" />.
      /// </summary>
      /// <param name="value"> De byte length of the column</param>
      /// <returns>Builder</returns>
      public ColumnSchemaBuilder Collength(int? value) {
        _Collength = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="ColumnSchema" />.
      /// </summary>
      /// <returns>A new <see cref="ColumnSchema" />.</returns>
      public ColumnSchema Build() {
        // Validate has no checks, so Build accepts any combination of values. That includes a null
        // Colname even though the constructor comment marks it as required.
        Validate();
        return new ColumnSchema(
          _Colname,
          _Coltype,
          _Coltypename,
          _IsKey,
          _Collength
        );
      }


      /// Validates the properties and ensures that the builder isALWAYS in a valid state.
      /// </summary>
      /// <returns>Builder</returns>
      private void Validate() {
      }
    }
  }
}
