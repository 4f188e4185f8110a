using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Model for an EmailAction
  /// </summary>
  public sealed class EmailAction : IEquatable<EmailAction> { 

    /// <summary>
    /// Gets or Sets Enabled
    /// </summary>
    public bool? Enabled { get; set; }

    /// <summary>
    /// Gets or Sets EmailSpec
    /// </summary>
    public EmailSpec EmailSpec { get; set; }

    /// <summary>
    /// As of yet PULSE-specific and unsuported (omitted when absent)
    /// </summary>
    /// <value>As of yet PULSE-specific and unsuported (omitted when absent)</value>
    public Condition Condition { get; set; }

    /// <summary>
    /// Configuration for event-based EmailAction trigger
    /// </summary>
    /// <value>Configuration for event-based EmailAction trigger</value>
    public EventTrigger EventTrigger { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public EmailAction() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="EmailAction" />class.
    /// </summary>
    /// <param name="Enabled">Enabled.</param>
    /// <param name="EmailSpec">EmailSpec.</param>
    /// <param name="Condition">As of yet PULSE-specific and unsuported (omitted when absent).</param>
    /// <param name="EventTrigger">Configuration for event-based EmailAction trigger.</param>
    EmailAction(
      bool? Enabled,
      EmailSpec EmailSpec,
      Condition Condition,
      EventTrigger EventTrigger
    ) {
      // EmailSpec, Condition and EventTrigger are kept by reference. Condition may be null, and
      // the property comment says it is omitted when absent.
      this.Enabled = Enabled;
      this.EmailSpec = EmailSpec;
      this.Condition = Condition;
      this.EventTrigger = EventTrigger;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static EmailActionBuilder Builder() {
      // Every call returns a new, empty builder.
      return new EmailActionBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public EmailActionBuilder With() {
      // The nested EmailSpec, Condition and EventTrigger objects are shared with the copy rather
      // than duplicated. Changing them through the copy changes this action too.
      return EmailAction.Builder()
        .Enabled(Enabled)
        .EmailSpec(EmailSpec)
        .Condition(Condition)
        .EventTrigger(EventTrigger);
    }
    
    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // Sharpility writes out the properties, including the nested objects' own strings.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Two actions with identical specs and triggers still compare
      // unequal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="EmailAction" /> object.
    /// <param name="other">The <see cref="EmailAction" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(EmailAction other) {
      // The typed overload uses the same reference rule.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is identity-based.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="EmailAction" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(EmailAction left, EmailAction right) {
      // This is a null-safe comparison.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="EmailAction" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(EmailAction left, EmailAction right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }

    /// Builder to build <see cref="EmailAction" /> instances.
    /// </summary>
    public sealed class EmailActionBuilder {
      private bool? _Enabled;
      private EmailSpec _EmailSpec;
      private Condition _Condition;
      private EventTrigger _EventTrigger;



      internal EmailActionBuilder() {
        // No defaults are set, so Enabled stays null rather than false unless it is set.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="EmailAction.Enabled" />.
      /// </summary>
      /// <param name="value"> Enabled</param>
      /// <returns>Builder</returns>
      public EmailActionBuilder Enabled(bool? value) {
        _Enabled = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="EmailAction.EmailSpec" />.
      /// </summary>
      /// <param name="value"> EmailSpec</param>
      /// <returns>Builder</returns>
      public EmailActionBuilder EmailSpec(EmailSpec value) {
        _EmailSpec = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="EmailAction.Condition" />.
      /// </summary>
      /// <param name="value"> As of yet PULSE-specific and unsuported (omitted when absent)</param>
      /// <returns>Builder</returns>
      public EmailActionBuilder Condition(Condition value) {
        _Condition = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="EmailAction.EventTrigger" />.
      /// </summary>
      /// <param name="value"> Configuration for event-based EmailAction trigger</param>
      /// <returns>Builder</returns>
      public EmailActionBuilder EventTrigger(EventTrigger value) {
        _EventTrigger = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="EmailAction" />.
      /// </summary>
      /// <returns>A new <see cref="EmailAction" />.</returns>
      public EmailAction Build() {
        // Nothing is checked, so an action may be built with no EmailSpec, no trigger, or neither.
        Validate();
        return new EmailAction(
          _Enabled,
          _EmailSpec,
          _Condition,
          _EventTrigger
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
