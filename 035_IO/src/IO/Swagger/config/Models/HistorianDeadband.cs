using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistorianDeadband
  /// </summary>
  public sealed class HistorianDeadband : IEquatable<HistorianDeadband>
  {
    
    /// <summary>
    /// Gets or Sets UseAbsoluteDeadband
    /// </summary>
    public bool? UseAbsoluteDeadband { get; set; }
    
    /// <summary>
    /// Gets or Sets UsePercentDeadband
    /// </summary>
    public bool? UsePercentDeadband { get; set; }
    
    /// <summary>
    /// Gets or Sets UseMaxSkippedValues
    /// </summary>
    public bool? UseMaxSkippedValues { get; set; }
    
    /// <summary>
    /// Gets or Sets UseSecondsTimeBetweenValues
    /// </summary>
    public bool? UseSecondsTimeBetweenValues { get; set; }
    
    /// <summary>
    /// Gets or Sets AbsoluteDeadband
    /// </summary>
    public double? AbsoluteDeadband { get; set; }
    
    /// <summary>
    /// Gets or Sets PercentDeadband
    /// </summary>
    public double? PercentDeadband { get; set; }
    
    /// <summary>
    /// Gets or Sets MaxSkippedValues
    /// </summary>
    public int? MaxSkippedValues { get; set; }
    
    /// <summary>
    /// Gets or Sets MaxSecondsBetweenValues
    /// </summary>
    public double? MaxSecondsBetweenValues { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistorianDeadband" /> class.
    /// </summary>
    [Obsolete]
    public HistorianDeadband() { }
    
    /// <summary>
    /// Private. Each flag and its value are stored independently; nothing ties a Use flag to its
    /// number being set.
    /// </summary>
    HistorianDeadband(bool? UseAbsoluteDeadband, bool? UsePercentDeadband, bool? UseMaxSkippedValues, bool? UseSecondsTimeBetweenValues, double? AbsoluteDeadband, double? PercentDeadband, int? MaxSkippedValues, double? MaxSecondsBetweenValues)
    {
      this.UseAbsoluteDeadband = UseAbsoluteDeadband;
      this.UsePercentDeadband = UsePercentDeadband;
      this.UseMaxSkippedValues = UseMaxSkippedValues;
      this.UseSecondsTimeBetweenValues = UseSecondsTimeBetweenValues;
      this.AbsoluteDeadband = AbsoluteDeadband;
      this.PercentDeadband = PercentDeadband;
      this.MaxSkippedValues = MaxSkippedValues;
      this.MaxSecondsBetweenValues = MaxSecondsBetweenValues;
    }
    
    /// <summary>
    /// Fresh builder with every flag and value null.
    /// </summary>
    public static HistorianDeadbandBuilder Builder() {
      return new HistorianDeadbandBuilder();
    }

    public HistorianDeadbandBuilder With()
    {
      // Copies all eight values. They are value types or nullables, so the new builder shares
      // nothing with this instance.
      return Builder()
        .UseAbsoluteDeadband(UseAbsoluteDeadband)
        .UsePercentDeadband(UsePercentDeadband)
        .UseMaxSkippedValues(UseMaxSkippedValues)
        .UseSecondsTimeBetweenValues(UseSecondsTimeBetweenValues)
        .AbsoluteDeadband(AbsoluteDeadband)
        .PercentDeadband(PercentDeadband)
        .MaxSkippedValues(MaxSkippedValues)
        .MaxSecondsBetweenValues(MaxSecondsBetweenValues);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() 
    {
      // Text comes from Sharpility's PropertiesToString.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
	    // Equality is by reference, not by the eight stored values.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistorianDeadband instances are equal
    /// </summary>
    /// <param name="other">Instance of HistorianDeadband to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistorianDeadband other)
    {
	    // The cast sends the call to the Equals(object) override, not back into this overload.
	    return Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
	    // Reference hash, consistent with the reference equality.
	    return base.GetHashCode();
    }

    public static bool operator ==(HistorianDeadband left, HistorianDeadband right)
    {
	    // object.Equals deals with null on either side, so comparing with null does not throw.
	    return Equals(left, right);
    }

    public static bool operator !=(HistorianDeadband left, HistorianDeadband right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable. Setters may be called in any order and the last value wins.
    /// </summary>
    public sealed class HistorianDeadbandBuilder
    {
	    private bool? _UseAbsoluteDeadband;
	    private bool? _UsePercentDeadband;
	    private bool? _UseMaxSkippedValues;
	    private bool? _UseSecondsTimeBetweenValues;
	    private double? _AbsoluteDeadband;
	    private double? _PercentDeadband;
	    private int? _MaxSkippedValues;
	    private double? _MaxSecondsBetweenValues;
	    
	    internal HistorianDeadbandBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistorianDeadbandBuilder UseAbsoluteDeadband(bool? value)
	    {
		    this._UseAbsoluteDeadband = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder UsePercentDeadband(bool? value)
	    {
		    this._UsePercentDeadband = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder UseMaxSkippedValues(bool? value)
	    {
		    this._UseMaxSkippedValues = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder UseSecondsTimeBetweenValues(bool? value)
	    {
		    this._UseSecondsTimeBetweenValues = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder AbsoluteDeadband(double? value)
	    {
		    this._AbsoluteDeadband = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder PercentDeadband(double? value)
	    {
		    this._PercentDeadband = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// MaxSkippedValues is int? here, while the matching field in HistoryGroupDeadbands is
	    /// double?.
	    /// </summary>
	    public HistorianDeadbandBuilder MaxSkippedValues(int? value)
	    {
		    this._MaxSkippedValues = value;
		    return this;
	    }
	    
	    public HistorianDeadbandBuilder MaxSecondsBetweenValues(double? value)
	    {
		    this._MaxSecondsBetweenValues = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty. A Use flag set to true with a null value, or a negative value, is
	    /// accepted.
	    /// </summary>
	    public HistorianDeadband Build()
	    {
		    Validate();
		    return new HistorianDeadband(_UseAbsoluteDeadband, _UsePercentDeadband, _UseMaxSkippedValues, _UseSecondsTimeBetweenValues, _AbsoluteDeadband, _PercentDeadband, _MaxSkippedValues, _MaxSecondsBetweenValues);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
