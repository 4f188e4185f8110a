using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Odbc Datasource Status
  /// </summary>
  public sealed class DsnStatus : IEquatable<DsnStatus> { 

    /// <summary>
    /// Gets or Sets Accessible
    /// </summary>
    public bool? Accessible { get; set; }

    /// <summary>
    /// Gets or Sets DsnName
    /// </summary>
    public string DsnName { get; set; }

    /// <summary>
    /// Gets or Sets ErrorMessage
    /// </summary>
    public string ErrorMessage { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public DsnStatus() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="DsnStatus" />class.
    /// </summary>
    /// <param name="Accessible">Accessible.</param>
    /// <param name="DsnName">DsnName.</param>
    /// <param name="ErrorMessage">ErrorMessage.</param>
    DsnStatus(
      bool? Accessible,
      string DsnName,
      string ErrorMessage
    ) {
      // The values are stored unchanged. Nothing here ties ErrorMessage to Accessible, so a status
      // can carry a message while Accessible is true, or no message while it is false.
      this.Accessible = Accessible;
      this.DsnName = DsnName;
      this.ErrorMessage = ErrorMessage;
    }

    /// <summary>
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static DsnStatusBuilder Builder() {
      // Every call returns a new builder with all fields null.
      return new DsnStatusBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public DsnStatusBuilder With() {
      // All three values are immutable, so the copy shares no state that can change through the
      // other instance.
      return DsnStatus.Builder()
        .Accessible(Accessible)
        .DsnName(DsnName)
        .ErrorMessage(ErrorMessage);
    }


    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // Sharpility builds the text from the public properties, including ErrorMessage.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference, so two status reports for the same DSN are not equal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="DsnStatus" /> object.
    /// <param name="other">The <see cref="DsnStatus" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(DsnStatus other) {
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



    /// Checks if two <see cref="DsnStatus" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(DsnStatus left, DsnStatus right) {
      // This is a null-safe comparison through object.Equals.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="DsnStatus" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(DsnStatus left, DsnStatus right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }



    /// Builder to build <see cref="DsnStatus" /> instances.
    /// </summary>
    public sealed class DsnStatusBuilder {
      private bool? _Accessible;
      private string _DsnName;
      private string _ErrorMessage;



      internal DsnStatusBuilder() {
        // No defaults are set, so Accessible stays null until it is set.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="DsnStatus.Accessible" />.
      /// </summary>
      /// <param name="value"> Accessible</param>
      /// <returns>Builder</returns>
      public DsnStatusBuilder Accessible(bool? value) {
        _Accessible = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="DsnStatus.DsnName" />.
      /// </summary>
      /// <param name="value"> DsnName</param>
      /// <returns>Builder</returns>
      public DsnStatusBuilder DsnName(string value) {
        _DsnName = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="DsnStatus.ErrorMessage" />.
      /// </summary>
      /// <param name="value"> ErrorMessage</param>
      /// <returns>Builder</returns>
      public DsnStatusBuilder ErrorMessage(string value) {
        _ErrorMessage = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="DsnStatus" />.
      /// </summary>
      /// <returns>A new <see cref="DsnStatus" />.</returns>
      public DsnStatus Build() {
        // There is no validation, so a status with a null DsnName can be built.
        Validate();
        return new DsnStatus(
          _Accessible,
          _DsnName,
          _ErrorMessage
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
