using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// The individual conditions that must be met in order to send the email (AND or)
  /// </summary>
  public sealed class ConditionClause : IEquatable<ConditionClause> { 

    /// <summary>
    /// Whether the conditions are active or not
    /// </summary>
    /// <value>Whether the conditions are active or not</value>
    public bool? Active { get; set; }

    /// <summary>
    /// Gets or Sets Combine
    /// </summary>
    public string Combine { get; set; }

    /// <summary>
    /// Gets or Sets Compare
    /// </summary>
    public string Compare { get; set; }

    /// <summary>
    /// Gets or Sets Lhs
    /// </summary>
    public string Lhs { get; set; }

    /// <summary>
    /// Gets or Sets Rhs
    /// </summary>
    public string Rhs { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public ConditionClause() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionClause" />class.
    /// </summary>
    /// <param name="Active">Whether the conditions are active or not.</param>
    /// <param name="Combine">Combine.</param>
    /// <param name="Compare">Compare.</param>
    /// <param name="Lhs">Lhs.</param>
    /// <param name="Rhs">Rhs.</param>
    ConditionClause(
      bool? Active,
      string Combine,
      string Compare,
      string Lhs,
      string Rhs
    ) {
      // The constructor is private and assigns the values unchanged. Combine, Compare, Lhs and Rhs
      // are free text with no set of allowed values enforced here.
      this.Active = Active;
      this.Combine = Combine;
      this.Compare = Compare;
      this.Lhs = Lhs;
      this.Rhs = Rhs;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static ConditionClauseBuilder Builder() {
      // Every call returns a new builder with every field null.
      return new ConditionClauseBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public ConditionClauseBuilder With() {
      // Strings are immutable, so this copy shares no state that can change through the other
      // instance.
      return ConditionClause.Builder()
        .Active(Active)
        .Combine(Combine)
        .Compare(Compare)
        .Lhs(Lhs)
        .Rhs(Rhs);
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
      // Equality is by reference. Two clauses with identical Lhs, Compare and Rhs still compare
      // unequal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="ConditionClause" /> object.
    /// <param name="other">The <see cref="ConditionClause" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(ConditionClause other) {
      // This uses the same reference rule as Equals(object) and returns false for null.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is identity-based and does not depend on the clause's text.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="ConditionClause" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(ConditionClause left, ConditionClause right) {
      // object.Equals makes null-safe comparison possible, and null equals null.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="ConditionClause" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(ConditionClause left, ConditionClause right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="ConditionClause" /> instances.
    /// </summary>
    public sealed class ConditionClauseBuilder {
      private bool? _Active;
      private string _Combine;
      private string _Compare;
      private string _Lhs;
      private string _Rhs;



      /// <summary>
      /// SetupDefaults sets nothing, so Active stays null rather than false unless it is set.
      /// </summary>
      internal ConditionClauseBuilder() {
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConditionClause.Active" />.
      /// </summary>
      /// <param name="value"> Whether the conditions are active or not</param>
      /// <returns>Builder</returns>
      public ConditionClauseBuilder Active(bool? value) {
        _Active = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConditionClause.Combine" />.
      /// </summary>
      /// <param name="value"> Combine</param>
      /// <returns>Builder</returns>
      public ConditionClauseBuilder Combine(string value) {
        _Combine = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConditionClause.Compare" />.
      /// </summary>
      /// <param name="value"> Compare</param>
      /// <returns>Builder</returns>
      public ConditionClauseBuilder Compare(string value) {
        _Compare = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConditionClause.Lhs" />.
      /// </summary>
      /// <param name="value"> Lhs</param>
      /// <returns>Builder</returns>
      public ConditionClauseBuilder Lhs(string value) {
        _Lhs = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConditionClause.Rhs" />.
      /// </summary>
      /// <param name="value"> Rhs</param>
      /// <returns>Builder</returns>
      public ConditionClauseBuilder Rhs(string value) {
        _Rhs = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="ConditionClause" />.
      /// </summary>
      /// <returns>A new <see cref="ConditionClause" />.</returns>
      public ConditionClause Build() {
        // There is no validation, so a clause may be built with a null Lhs, Rhs or operator.
        Validate();
        return new ConditionClause(
          _Active,
          _Combine,
          _Compare,
          _Lhs,
          _Rhs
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
