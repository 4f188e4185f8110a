using System;
using System.Collections.Generic;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// LOGActionSet
  /// </summary>
  public sealed class LOGActionSet : IEquatable<LOGActionSet> {
    /// <summary>
    /// Gets or sets ODBCActions
    /// </summary>
    public List<ODBCAction> ODBCActions { get; set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="LOGActionSet" /> class.
    /// </summary>
    [Obsolete]
    public LOGActionSet() { }
      /// <summary>
      /// Keeps the caller's list reference, so later changes to that list show through this
      /// instance.
      /// </summary>
      private LOGActionSet(List<ODBCAction> ODBCActions) {
      this.ODBCActions = ODBCActions;
    }

    public static LOGActionSetBuilder Builder() {
      return new LOGActionSetBuilder();
    }

    /// <summary>
    /// Shallow copy: the new builder and this instance hold the same list object.
    /// </summary>
    public LOGActionSetBuilder With() {
      return LOGActionSet.Builder().
        ODBCActions(ODBCActions);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      return this.PropertiesToString();
    }
    
    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // Reference equality: identical action lists do not make two sets equal.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of LOGActionSet to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(LOGActionSet other) {
      return this.Equals((object) other);
    }
    
    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }
      #region Operators
      
      public static bool operator ==(LOGActionSet left, LOGActionSet right) {
        // Both null gives true and one null gives false; otherwise references are compared.
        return Equals(left, right);
      }
      
      public static bool operator !=(LOGActionSet left, LOGActionSet right) {
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    public sealed class LOGActionSetBuilder {
      private List<ODBCAction> _ODBCActions;
      internal LOGActionSetBuilder() {
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      public LOGActionSetBuilder ODBCActions(List<ODBCAction> value) {
        _ODBCActions = value;
        return this;
      }

      /// <summary>
      /// Validate is empty, so a null or empty ODBCActions list is accepted.
      /// </summary>
      public LOGActionSet Build(){
        Validate();
        return new LOGActionSet(_ODBCActions);
      }

      private void Validate() {
      }
    }
  }
}
