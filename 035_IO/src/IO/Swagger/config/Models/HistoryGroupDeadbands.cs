using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistoryGroupDeadbands
  /// </summary>
  public sealed class HistoryGroupDeadbands : IEquatable<HistoryGroupDeadbands>
  {
    
    /// <summary>
    /// Gets or Sets UseAbsoluteChange
    /// </summary>
    public bool? UseAbsoluteChange { get; set; }
    
    /// <summary>
    /// Gets or Sets AbsoluteChange
    /// </summary>
    public double? AbsoluteChange { get; set; }
    
    /// <summary>
    /// Gets or Sets UsePercentChange
    /// </summary>
    public bool? UsePercentChange { get; set; }
    
    /// <summary>
    /// Gets or Sets PercentChange
    /// </summary>
    public double? PercentChange { get; set; }
    
    /// <summary>
    /// Gets or Sets UseMaxDeadbandTime
    /// </summary>
    public bool? UseMaxDeadbandTime { get; set; }
    
    /// <summary>
    /// Gets or Sets MaxDeadbandTime
    /// </summary>
    public double? MaxDeadbandTime { get; set; }
    
    /// <summary>
    /// Gets or Sets UseMaxSkippedValues
    /// </summary>
    public bool? UseMaxSkippedValues { get; set; }
    
    /// <summary>
    /// Gets or Sets MaxSkippedValues
    /// </summary>
    public double? MaxSkippedValues { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroupDeadbands" /> class.
    /// </summary>
    [Obsolete]
    public HistoryGroupDeadbands() { }
    
    /// <summary>
    /// Private. Each Use flag and its value are stored independently.
    /// </summary>
    HistoryGroupDeadbands(bool? UseAbsoluteChange, double? AbsoluteChange, bool? UsePercentChange, double? PercentChange, bool? UseMaxDeadbandTime, double? MaxDeadbandTime, bool? UseMaxSkippedValues, double? MaxSkippedValues)
    {
      this.UseAbsoluteChange = UseAbsoluteChange;
      this.AbsoluteChange = AbsoluteChange;
      this.UsePercentChange = UsePercentChange;
      this.PercentChange = PercentChange;
      this.UseMaxDeadbandTime = UseMaxDeadbandTime;
      this.MaxDeadbandTime = MaxDeadbandTime;
      this.UseMaxSkippedValues = UseMaxSkippedValues;
      this.MaxSkippedValues = MaxSkippedValues;
    }
    
    /// <summary>
    /// Fresh builder with all fields null.
    /// </summary>
    public static HistoryGroupDeadbandsBuilder Builder() {
      return new HistoryGroupDeadbandsBuilder();
    }

    public HistoryGroupDeadbandsBuilder With()
    {
      // Copies all eight nullable values, so the new builder shares no state with this instance.
      return Builder()
        .UseAbsoluteChange(UseAbsoluteChange)
        .AbsoluteChange(AbsoluteChange)
        .UsePercentChange(UsePercentChange)
        .PercentChange(PercentChange)
        .UseMaxDeadbandTime(UseMaxDeadbandTime)
        .MaxDeadbandTime(MaxDeadbandTime)
        .UseMaxSkippedValues(UseMaxSkippedValues)
        .MaxSkippedValues(MaxSkippedValues);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() 
    {
      // Output comes from Sharpility's PropertiesToString.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
	    // Equality is by reference, not by the stored thresholds.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistoryGroupDeadbands instances are equal
    /// </summary>
    /// <param name="other">Instance of HistoryGroupDeadbands to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistoryGroupDeadbands other)
    {
	    // The cast sends the call to the Equals(object) override and avoids recursion.
	    return Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
	    // Reference hash, matching Equals.
	    return base.GetHashCode();
    }

    public static bool operator ==(HistoryGroupDeadbands left, HistoryGroupDeadbands right)
    {
	    // object.Equals handles null on either side.
	    return Equals(left, right);
    }

    public static bool operator !=(HistoryGroupDeadbands left, HistoryGroupDeadbands right)
    {
	    return !Equals(left, right);
    }
    
    public sealed class HistoryGroupDeadbandsBuilder
    {
	    private bool? _UseAbsoluteChange;
	    private double? _AbsoluteChange;
	    private bool? _UsePercentChange;
	    private double? _PercentChange;
	    private bool? _UseMaxDeadbandTime;
	    private double? _MaxDeadbandTime;
	    private bool? _UseMaxSkippedValues;
	    private double? _MaxSkippedValues;
	    
	    internal HistoryGroupDeadbandsBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistoryGroupDeadbandsBuilder UseAbsoluteChange(bool? value)
	    {
		    this._UseAbsoluteChange = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder AbsoluteChange(double? value)
	    {
		    this._AbsoluteChange = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder UsePercentChange(bool? value)
	    {
		    this._UsePercentChange = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder PercentChange(double? value)
	    {
		    this._PercentChange = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder UseMaxDeadbandTime(bool? value)
	    {
		    this._UseMaxDeadbandTime = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder MaxDeadbandTime(double? value)
	    {
		    this._MaxDeadbandTime = value;
		    return this;
	    }
	    
	    public HistoryGroupDeadbandsBuilder UseMaxSkippedValues(bool? value)
	    {
		    this._UseMaxSkippedValues = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Takes double?, unlike the int? MaxSkippedValues in HistorianDeadband, so fractional
	    /// values such as 2.5 are kept here.
	    /// </summary>
	    public HistoryGroupDeadbandsBuilder MaxSkippedValues(double? value)
	    {
		    this._MaxSkippedValues = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty. Thresholds are accepted whatever their Use flags say.
	    /// </summary>
	    public HistoryGroupDeadbands Build()
	    {
		    Validate();
		    return new HistoryGroupDeadbands(_UseAbsoluteChange, _AbsoluteChange, _UsePercentChange, _PercentChange, _UseMaxDeadbandTime, _MaxDeadbandTime, _UseMaxSkippedValues, _MaxSkippedValues);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
