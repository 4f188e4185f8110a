using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// The conditions that must be true in order to send the desired email.
  /// </summary>
  public sealed class Condition : IEquatable<Condition> { 

    /// <summary>
    /// Gets or Sets Arranged
    /// </summary>
    public bool? Arranged { get; set; }

    /// <summary>
    /// Gets or Sets ConditionClauses
    /// </summary>
    public List<ConditionClause> ConditionClauses { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public Condition() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="Condition" />class.
    /// </summary>
    /// <param name="Arranged">Arranged.</param>
    /// <param name="ConditionClauses">ConditionClauses.</param>
    Condition(
      bool? Arranged,
      List<ConditionClause> ConditionClauses
    ) {
      // The list reference is stored as given, not copied. Changes made to the caller's list show
      // up in ConditionClauses.
      this.Arranged = Arranged;
      this.ConditionClauses = ConditionClauses;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static ConditionBuilder Builder() {
      // Every call returns a new builder with all fields null.
      return new ConditionBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public ConditionBuilder With() {
      // The same ConditionClauses list instance is passed on, so the copy and this instance share
      // one list. Adding or removing a clause through either one affects both.
      return Condition.Builder()
        .Arranged(Arranged)
        .ConditionClauses(ConditionClauses);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // The text is built by Sharpility from the properties, so nested clauses appear as their own
      // ToString output.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Two conditions holding equal clauses still compare unequal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="Condition" /> object.
    /// <param name="other">The <see cref="Condition" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(Condition other) {
      // The typed overload keeps the reference-only rule of Equals(object).
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is based on identity and stays stable while properties change.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="Condition" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(Condition left, Condition right) {
      // Null on either side is handled by object.Equals, and two nulls count as equal.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="Condition" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(Condition left, Condition right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="Condition" /> instances.
    /// </summary>
    public sealed class ConditionBuilder {
      private bool? _Arranged;
      private List<ConditionClause> _ConditionClauses;



      /// <summary>
      /// No defaults are set, so Arranged and ConditionClauses stay null unless they are assigned.
      /// </summary>
      internal ConditionBuilder() {
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="Condition.Arranged" />.
      /// </summary>
      /// <param name="value"> Arranged</param>
      /// <returns>Builder</returns>
      public ConditionBuilder Arranged(bool? value) {
        _Arranged = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="Condition.ConditionClauses" />.
      /// </summary>
      /// <param name="value"> ConditionClauses</param>
      /// <returns>Builder</returns>
      public ConditionBuilder ConditionClauses(List<ConditionClause> value) {
        // Only the reference is kept. Changing the list after this call but before Build still
        // affects the built Condition.
        _ConditionClauses = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="Condition" />.
      /// </summary>
      /// <returns>A new <see cref="Condition" />.</returns>
      public Condition Build() {
        // Nothing is checked here, so a null or empty clause list is accepted.
        Validate();
        return new Condition(
          _Arranged,
          _ConditionClauses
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
