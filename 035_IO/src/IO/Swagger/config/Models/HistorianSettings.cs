using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistorianSettings
  /// </summary>
  public sealed class HistorianSettings : IEquatable<HistorianSettings>
  {
    
    /// <summary>
    /// Gets or Sets HistorianType
    /// </summary>
    public string HistorianType { get; set; }
    
    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    
    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    public string Label { get; set; }
    
    /// <summary>
    /// Gets or Sets Points
    /// </summary>
    public List<string> Points { get; set; }
    
    /// <summary>
    /// Gets or Sets Properties
    /// </summary>
    public List<SettingsProperty> Properties { get; set; }
    
    /// <summary>
    /// Gets or Sets Deadband
    /// </summary>
    public HistorianDeadband Deadband { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistorianSettings" /> class.
    /// </summary>
    [Obsolete]
    public HistorianSettings() { }
    
    /// <summary>
    /// Private. Points, Properties and Deadband are stored by reference, not copied.
    /// </summary>
    HistorianSettings(string HistorianType, bool? IsEnabled, string Label, List<string> Points, List<SettingsProperty> Properties, HistorianDeadband Deadband)
    {
      this.HistorianType = HistorianType;
      this.IsEnabled = IsEnabled;
      this.Label = Label;
      this.Points = Points;
      this.Properties = Properties;
      this.Deadband = Deadband;
    }
    
    /// <summary>
    /// Fresh builder with all fields null. Lists are not created, so Points and Properties stay
    /// null unless set.
    /// </summary>
    public static HistorianSettingsBuilder Builder() {
      return new HistorianSettingsBuilder();
    }

    public HistorianSettingsBuilder With()
    {
      // Passes the same Points, Properties and Deadband references. Changing a list through the
      // new object also changes this one.
      return Builder()
        .HistorianType(HistorianType)
        .IsEnabled(IsEnabled)
        .Label(Label)
        .Points(Points)
        .Properties(Properties)
        .Deadband(Deadband);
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
	    // Equality is by reference, not by list contents.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistorianSettings instances are equal
    /// </summary>
    /// <param name="other">Instance of HistorianSettings to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistorianSettings other)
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

    public static bool operator ==(HistorianSettings left, HistorianSettings right)
    {
	    // object.Equals handles null on either side.
	    return Equals(left, right);
    }

    public static bool operator !=(HistorianSettings left, HistorianSettings right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable builder. The list setters keep the caller's list itself.
    /// </summary>
    public sealed class HistorianSettingsBuilder
    {
	    private string _HistorianType;
	    private bool? _IsEnabled;
	    private string _Label;
	    private List<string> _Points;
	    private List<SettingsProperty> _Properties;
	    private HistorianDeadband _Deadband;
	    
	    internal HistorianSettingsBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistorianSettingsBuilder HistorianType(string value)
	    {
		    this._HistorianType = value;
		    return this;
	    }
	    
	    public HistorianSettingsBuilder IsEnabled(bool? value)
	    {
		    this._IsEnabled = value;
		    return this;
	    }
	    
	    public HistorianSettingsBuilder Label(string value)
	    {
		    this._Label = value;
		    return this;
	    }
	    
	    public HistorianSettingsBuilder Points(List<string> value)
	    {
		    this._Points = value;
		    return this;
	    }
	    
	    public HistorianSettingsBuilder Properties(List<SettingsProperty> value)
	    {
		    this._Properties = value;
		    return this;
	    }
	    
	    public HistorianSettingsBuilder Deadband(HistorianDeadband value)
	    {
		    this._Deadband = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty, so null or empty lists are accepted as is.
	    /// </summary>
	    public HistorianSettings Build()
	    {
		    Validate();
		    return new HistorianSettings(_HistorianType, _IsEnabled, _Label, _Points, _Properties, _Deadband);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
