using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistorianPluginType
  /// </summary>
  public sealed class HistorianPluginType : IEquatable<HistorianPluginType>
  {
    
    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    public string Id { get; set; }
    
    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Gets or Sets LicenseKey
    /// </summary>
    public string LicenseKey { get; set; }
    
    /// <summary>
    /// Gets or Sets Type
    /// </summary>
    public string Type { get; set; }
    
    /// <summary>
    /// Gets or Sets CanRead
    /// </summary>
    public bool? CanRead { get; set; }
    
    /// <summary>
    /// Gets or Sets IsForwardingSource
    /// </summary>
    public bool? IsForwardingSource { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistorianPluginType" /> class.
    /// </summary>
    [Obsolete]
    public HistorianPluginType() { }
    
    /// <summary>
    /// Private; the six values are stored as given, so LicenseKey may be null.
    /// </summary>
    HistorianPluginType(string Id, string Name, string LicenseKey, string Type, bool? CanRead, bool? IsForwardingSource)
    {
      this.Id = Id;
      this.Name = Name;
      this.LicenseKey = LicenseKey;
      this.Type = Type;
      this.CanRead = CanRead;
      this.IsForwardingSource = IsForwardingSource;
    }
    
    /// <summary>
    /// Fresh builder with all fields null.
    /// </summary>
    public static HistorianPluginTypeBuilder Builder() {
      return new HistorianPluginTypeBuilder();
    }

    public HistorianPluginTypeBuilder With()
    {
      // Copies all six values. The strings are immutable, so the new builder shares no mutable
      // state with this instance.
      return Builder()
        .Id(Id)
        .Name(Name)
        .LicenseKey(LicenseKey)
        .Type(Type)
        .CanRead(CanRead)
        .IsForwardingSource(IsForwardingSource);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() 
    {
      // Sharpility's PropertiesToString lists every public property, LicenseKey included.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
	    // Equality is by reference. Two plugin types with the same Id compare unequal unless they
	    // are the same object.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistorianPluginType instances are equal
    /// </summary>
    /// <param name="other">Instance of HistorianPluginType to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistorianPluginType other)
    {
	    // The cast routes to the Equals(object) override, not back into this overload.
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

    public static bool operator ==(HistorianPluginType left, HistorianPluginType right)
    {
	    // object.Equals returns true for two nulls and false when only one side is null.
	    return Equals(left, right);
    }

    public static bool operator !=(HistorianPluginType left, HistorianPluginType right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable builder with no defaults and no checks.
    /// </summary>
    public sealed class HistorianPluginTypeBuilder
    {
	    private string _Id;
	    private string _Name;
	    private string _LicenseKey;
	    private string _Type;
	    private bool? _CanRead;
	    private bool? _IsForwardingSource;
	    
	    internal HistorianPluginTypeBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistorianPluginTypeBuilder Id(string value)
	    {
		    this._Id = value;
		    return this;
	    }
	    
	    public HistorianPluginTypeBuilder Name(string value)
	    {
		    this._Name = value;
		    return this;
	    }
	    
	    public HistorianPluginTypeBuilder LicenseKey(string value)
	    {
		    this._LicenseKey = value;
		    return this;
	    }
	    
	    public HistorianPluginTypeBuilder Type(string value)
	    {
		    this._Type = value;
		    return this;
	    }
	    
	    public HistorianPluginTypeBuilder CanRead(bool? value)
	    {
		    this._CanRead = value;
		    return this;
	    }
	    
	    public HistorianPluginTypeBuilder IsForwardingSource(bool? value)
	    {
		    this._IsForwardingSource = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty, so any values, including all nulls, are accepted.
	    /// </summary>
	    public HistorianPluginType Build()
	    {
		    Validate();
		    return new HistorianPluginType(_Id, _Name, _LicenseKey, _Type, _CanRead, _IsForwardingSource);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
