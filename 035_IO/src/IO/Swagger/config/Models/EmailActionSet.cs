using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Model for EmailAction set.
  /// </summary>
  public sealed class EmailActionSet : IEquatable<EmailActionSet> { 

    /// <summary>
    /// A list of EmailAction entries
    /// </summary>
    /// <value>A list of EmailAction entries</value>
    public List<EmailAction> EmailActions { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public EmailActionSet() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="EmailActionSet" />class.
    /// </summary>
    /// <param name="EmailActions">A list of EmailAction entries.</param>
    EmailActionSet(
      List<EmailAction> EmailActions
    ) {
      // The list is stored by reference. Its entries may be null or repeated, since nothing
      // filters them.
      this.EmailActions = EmailActions;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static EmailActionSetBuilder Builder() {
      // Every call returns a new, empty builder.
      return new EmailActionSetBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public EmailActionSetBuilder With() {
      // The copy shares the same EmailActions list. Adding or removing an action through either
      // instance affects both.
      return EmailActionSet.Builder()
        .EmailActions(EmailActions);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // Sharpility produces the text, and this includes every contained action.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Sets holding the same actions still compare unequal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="EmailActionSet" /> object.
    /// <param name="other">The <see cref="EmailActionSet" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(EmailActionSet other) {
      // The typed overload follows the reference rule.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is identity-based.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="EmailActionSet" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(EmailActionSet left, EmailActionSet right) {
      // This is a null-safe comparison through object.Equals.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="EmailActionSet" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(EmailActionSet left, EmailActionSet right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }

    /// Builder to build <see cref="EmailActionSet" /> instances.
    /// </summary>
    public sealed class EmailActionSetBuilder {
      private List<EmailAction> _EmailActions;



      internal EmailActionSetBuilder() {
        // No defaults are set, so EmailActions is null rather than empty unless it is set.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="EmailActionSet.EmailActions" />.
      /// </summary>
      /// <param name="value"> A list of EmailAction entries</param>
      /// <returns>Builder</returns>
      public EmailActionSetBuilder EmailActions(List<EmailAction> value) {
        _EmailActions = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="EmailActionSet" />.
      /// </summary>
      /// <returns>A new <see cref="EmailActionSet" />.</returns>
      public EmailActionSet Build() {
        // There is no validation, so a null or empty list of actions is accepted.
        Validate();
        return new EmailActionSet(
          _EmailActions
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
