using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistorianConfiguration
  /// </summary>
  public sealed class HistorianConfiguration : IEquatable<HistorianConfiguration>
  {
    
    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    
    /// <summary>
    /// Gets or Sets UseDefault
    /// </summary>
    public bool? UseDefault { get; set; }
    
    /// <summary>
    /// Gets or Sets HistoryGroupDefault
    /// </summary>
    public string HistoryGroupDefault { get; set; }
    
    /// <summary>
    /// Gets or Sets HistoryGroups
    /// </summary>
    public List<HistoryGroup> HistoryGroups { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistorianConfiguration" /> class.
    /// </summary>
    [Obsolete]
    public HistorianConfiguration() { }
    
    /// <summary>
    /// Private, so outside code gets an instance through the builder or the obsolete parameterless
    /// constructor. Arguments are stored as given: nulls stay null and the list is kept by
    /// reference, not copied.
    /// </summary>
    HistorianConfiguration(bool? IsEnabled, bool? UseDefault, string HistoryGroupDefault, List<HistoryGroup> HistoryGroups)
    {
      this.IsEnabled = IsEnabled;
      this.UseDefault = UseDefault;
      this.HistoryGroupDefault = HistoryGroupDefault;
      this.HistoryGroups = HistoryGroups;
    }
    
    /// <summary>
    /// Each call returns a new builder with every field unset, because SetupDefaults sets nothing
    /// here.
    /// </summary>
    public static HistorianConfigurationBuilder Builder() {
      return new HistorianConfigurationBuilder();
    }

    /// <summary>
    /// Starts a builder from this instance's current values, so a caller can change one field and
    /// Build a new object. HistoryGroups is passed by reference, so the built object and this one
    /// share the same list.
    /// </summary>
    public HistorianConfigurationBuilder With()
    {
      return Builder()
        .IsEnabled(IsEnabled)
        .UseDefault(UseDefault)
        .HistoryGroupDefault(HistoryGroupDefault)
        .HistoryGroups(HistoryGroups);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() 
    {
      // Text comes from Sharpility's PropertiesToString, which reads the public properties.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
	    // Equality is by reference. Two instances with identical field values are not equal unless
	    // they are the same object.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistorianConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of HistorianConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistorianConfiguration other)
    {
	    // The cast sends this call to the Equals(object) override above rather than back into this
	    // overload, which would recurse.
	    return Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
	    // Hash code is by reference, matching Equals, so instances used as dictionary keys are
	    // found only by the same object.
	    return base.GetHashCode();
    }

    public static bool operator ==(HistorianConfiguration left, HistorianConfiguration right)
    {
	    // Static object.Equals returns true when both sides are null and false when exactly one
	    // is, so this operator never throws on null.
	    return Equals(left, right);
    }

    public static bool operator !=(HistorianConfiguration left, HistorianConfiguration right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable, and not guarded for use from several threads. Setters can be called in any order
    /// and repeated, and the last value wins.
    /// </summary>
    public sealed class HistorianConfigurationBuilder
    {
	    private bool? _IsEnabled;
	    private bool? _UseDefault;
	    private string _HistoryGroupDefault;
	    private List<HistoryGroup> _HistoryGroups;
	    
	    internal HistorianConfigurationBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistorianConfigurationBuilder IsEnabled(bool? value)
	    {
		    this._IsEnabled = value;
		    return this;
	    }
	    
	    public HistorianConfigurationBuilder UseDefault(bool? value)
	    {
		    this._UseDefault = value;
		    return this;
	    }
	    
	    public HistorianConfigurationBuilder HistoryGroupDefault(string value)
	    {
		    this._HistoryGroupDefault = value;
		    return this;
	    }
	    
	    public HistorianConfigurationBuilder HistoryGroups(List<HistoryGroup> value)
	    {
		    this._HistoryGroups = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate checks nothing, so Build accepts any combination of values, including all
	    /// nulls.
	    /// </summary>
	    public HistorianConfiguration Build()
	    {
		    Validate();
		    return new HistorianConfiguration(_IsEnabled, _UseDefault, _HistoryGroupDefault, _HistoryGroups);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
