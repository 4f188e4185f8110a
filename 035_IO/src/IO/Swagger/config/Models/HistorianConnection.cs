using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistorianConnection
  /// </summary>
  public sealed class HistorianConnection : IEquatable<HistorianConnection>
  {
    
    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    public string Id { get; set; }
    
    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    public string Label { get; set; }
    
    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    public string Status { get; set; }
    
    /// <summary>
    /// Gets or Sets Settings
    /// </summary>
    public HistorianSettings Settings { get; set; }
    
    /// <summary>
    /// Gets or Sets IsReadConnection
    /// </summary>
    public bool? IsReadConnection { get; set; }
    
    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    
    /// <summary>
    /// Gets or Sets CanRead
    /// </summary>
    public bool? CanRead { get; set; }
    
    /// <summary>
    /// Gets or Sets SequenceNumber
    /// </summary>
    public int? SequenceNumber { get; set; }
    
    /// <summary>
    /// Gets or Sets ConnectionFlags
    /// </summary>
    public int? ConnectionFlags { get; set; }
    
    /// <summary>
    /// Gets or Sets HistorianType
    /// </summary>
    public HistorianPluginType HistorianType { get; set; }
    
    /// <summary>
    /// Gets or Sets IsValid
    /// </summary>
    public bool? IsValid { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistorianConnection" /> class.
    /// </summary>
    [Obsolete]
    public HistorianConnection() { }
    
    /// <summary>
    /// Private; all eleven values are stored as given. Settings and HistorianType are kept as
    /// references, so a change through the builder's source object shows here too.
    /// </summary>
    HistorianConnection(string Id, string Label, string Status, HistorianSettings Settings, bool? IsReadConnection, bool? IsEnabled, bool? CanRead, int? SequenceNumber, int? ConnectionFlags, HistorianPluginType HistorianType, bool? IsValid)
    {
      this.Id = Id;
      this.Label = Label;
      this.Status = Status;
      this.Settings = Settings;
      this.IsReadConnection = IsReadConnection;
      this.IsEnabled = IsEnabled;
      this.CanRead = CanRead;
      this.SequenceNumber = SequenceNumber;
      this.ConnectionFlags = ConnectionFlags;
      this.HistorianType = HistorianType;
      this.IsValid = IsValid;
    }
    
    /// <summary>
    /// Unlike the other models' builders, this one starts with IsValid set to true, not null.
    /// </summary>
    public static HistorianConnectionBuilder Builder() {
      return new HistorianConnectionBuilder();
    }

    /// <summary>
    /// Copies every field, including IsValid. An instance whose IsValid is null gives a builder
    /// whose IsValid is null, not the default true.
    /// </summary>
    public HistorianConnectionBuilder With()
    {
      return Builder()
        .Id(Id)
        .Label(Label)
        .Status(Status)
        .Settings(Settings)
        .IsReadConnection(IsReadConnection)
        .IsEnabled(IsEnabled)
        .CanRead(CanRead)
        .SequenceNumber(SequenceNumber)
        .ConnectionFlags(ConnectionFlags)
        .HistorianType(HistorianType)
        .IsValid(IsValid);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() 
    {
      // Output comes from Sharpility's PropertiesToString. Nested Settings and HistorianType are
      // rendered by their own ToString.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
	    // Equality is by reference. Two connections with the same Id are not equal unless they are
	    // the same object.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistorianConnection instances are equal
    /// </summary>
    /// <param name="other">Instance of HistorianConnection to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistorianConnection other)
    {
	    // The cast routes to the Equals(object) override and so avoids calling this overload
	    // again.
	    return Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
	    // Reference hash, matching the reference equality above.
	    return base.GetHashCode();
    }

    public static bool operator ==(HistorianConnection left, HistorianConnection right)
    {
	    // object.Equals handles null on either side before calling the override.
	    return Equals(left, right);
    }

    public static bool operator !=(HistorianConnection left, HistorianConnection right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable and reusable. Calling Build twice gives two distinct objects that share Settings and
    /// HistorianType.
    /// </summary>
    public sealed class HistorianConnectionBuilder
    {
	    private string _Id;
	    private string _Label;
	    private string _Status;
	    private HistorianSettings _Settings;
	    private bool? _IsReadConnection;
	    private bool? _IsEnabled;
	    private bool? _CanRead;
	    private int? _SequenceNumber;
	    private int? _ConnectionFlags;
	    private HistorianPluginType _HistorianType;
	    private bool? _IsValid;
	    
	    internal HistorianConnectionBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    /// <summary>
	    /// IsValid is the only field given a default. A caller that never calls IsValid(...) gets
	    /// true, and an explicit IsValid(null) overrides it.
	    /// </summary>
	    void SetupDefaults()
	    {
		    _IsValid = true;
	    }
	    
	    public HistorianConnectionBuilder Id(string value)
	    {
		    this._Id = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder Label(string value)
	    {
		    this._Label = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder Status(string value)
	    {
		    this._Status = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder Settings(HistorianSettings value)
	    {
		    this._Settings = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder IsReadConnection(bool? value)
	    {
		    this._IsReadConnection = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder IsEnabled(bool? value)
	    {
		    this._IsEnabled = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder CanRead(bool? value)
	    {
		    this._CanRead = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder SequenceNumber(int? value)
	    {
		    this._SequenceNumber = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder ConnectionFlags(int? value)
	    {
		    this._ConnectionFlags = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder HistorianType(HistorianPluginType value)
	    {
		    this._HistorianType = value;
		    return this;
	    }
	    
	    public HistorianConnectionBuilder IsValid(bool? value)
	    {
		    this._IsValid = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty, so Id, Label and the other fields may be null in the result.
	    /// </summary>
	    public HistorianConnection Build()
	    {
		    Validate();
		    return new HistorianConnection(_Id, _Label, _Status, _Settings, _IsReadConnection, _IsEnabled, _CanRead, _SequenceNumber, _ConnectionFlags, _HistorianType, _IsValid);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
