using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Gets or Sets HistoryGroup
  /// </summary>
  public sealed class HistoryGroup : IEquatable<HistoryGroup>
  {
    
    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    
    /// <summary>
    /// Gets or Sets IsNameByDate
    /// </summary>
    public bool? IsNameByDate { get; set; }
    
    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Gets or Sets Directory
    /// </summary>
    public string Directory { get; set; }
    
    /// <summary>
    /// Gets or Sets Extension
    /// </summary>
    public string Extension { get; set; }
    
    /// <summary>
    /// Gets or Sets CacheSize
    /// </summary>
    public int? CacheSize { get; set; }
    
    /// <summary>
    /// Gets or Sets FileRotateTimes
    /// </summary>
    public HistoryGroupTimes FileRotateTimes { get; set; }
    
    /// <summary>
    /// Gets or Sets MaxStorageTimes
    /// </summary>
    public HistoryGroupTimes MaxStorageTimes { get; set; }
    
    /// <summary>
    /// Gets or Sets FlushTimes
    /// </summary>
    public HistoryGroupTimes FlushTimes { get; set; }
    
    /// <summary>
    /// Gets or Sets Deadbands
    /// </summary>
    public HistoryGroupDeadbands Deadbands { get; set; }
    
    /// <summary>
    /// Gets or Sets Points
    /// </summary>
    public List<string> Points { get; set; }
    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroup" /> class.
    /// </summary>
    [Obsolete]
    public HistoryGroup() { }
    
    /// <summary>
    /// Private. The three HistoryGroupTimes, Deadbands and Points are stored by reference.
    /// </summary>
    HistoryGroup(bool? IsEnabled, bool? IsNameByDate, string Name, string Directory, string Extension, int? CacheSize, HistoryGroupTimes FileRotateTimes, HistoryGroupTimes MaxStorageTimes, HistoryGroupTimes FlushTimes, HistoryGroupDeadbands Deadbands, List<string> Points)
    {
      this.IsEnabled = IsEnabled;
      this.IsNameByDate = IsNameByDate;
      this.Name = Name;
      this.Directory = Directory;
      this.Extension = Extension;
      this.CacheSize = CacheSize;
      this.FileRotateTimes = FileRotateTimes;
      this.MaxStorageTimes = MaxStorageTimes;
      this.FlushTimes = FlushTimes;
      this.Deadbands = Deadbands;
      this.Points = Points;
    }
    
    /// <summary>
    /// Fresh builder with all fields null.
    /// </summary>
    public static HistoryGroupBuilder Builder() {
      return new HistoryGroupBuilder();
    }

    public HistoryGroupBuilder With()
    {
      // Copies the references to the times objects, Deadbands and Points, so edits to those nested
      // objects are seen by both instances.
      return Builder()
        .IsEnabled(IsEnabled)
        .IsNameByDate(IsNameByDate)
        .Name(Name)
        .Directory(Directory)
        .Extension(Extension)
        .CacheSize(CacheSize)
        .FileRotateTimes(FileRotateTimes)
        .MaxStorageTimes(MaxStorageTimes)
        .FlushTimes(FlushTimes)
        .Deadbands(Deadbands)
        .Points(Points);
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
	    // Equality is by reference. Two groups with the same Name are not equal unless they are
	    // the same object.
	    return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if HistoryGroup instances are equal
    /// </summary>
    /// <param name="other">Instance of HistoryGroup to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(HistoryGroup other)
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

    public static bool operator ==(HistoryGroup left, HistoryGroup right)
    {
	    // object.Equals handles null on either side.
	    return Equals(left, right);
    }

    public static bool operator !=(HistoryGroup left, HistoryGroup right)
    {
	    return !Equals(left, right);
    }
    
    /// <summary>
    /// Mutable builder with no defaults.
    /// </summary>
    public sealed class HistoryGroupBuilder
    {
	    private bool? _IsEnabled;
	    private bool? _IsNameByDate;
	    private string _Name;
	    private string _Directory;
	    private string _Extension;
	    private int? _CacheSize;
	    private HistoryGroupTimes _FileRotateTimes;
	    private HistoryGroupTimes _MaxStorageTimes;
	    private HistoryGroupTimes _FlushTimes;
	    private HistoryGroupDeadbands _Deadbands;
	    private List<string> _Points;
	    
	    internal HistoryGroupBuilder()
	    {
		    SetupDefaults();
	    }
	    
	    void SetupDefaults()
	    {
	    }
	    
	    public HistoryGroupBuilder IsEnabled(bool? value)
	    {
		    this._IsEnabled = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder IsNameByDate(bool? value)
	    {
		    this._IsNameByDate = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder Name(string value)
	    {
		    this._Name = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder Directory(string value)
	    {
		    this._Directory = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder Extension(string value)
	    {
		    this._Extension = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Stored as given. Zero, negative and null values are not rejected.
	    /// </summary>
	    public HistoryGroupBuilder CacheSize(int? value)
	    {
		    this._CacheSize = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder FileRotateTimes(HistoryGroupTimes value)
	    {
		    this._FileRotateTimes = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder MaxStorageTimes(HistoryGroupTimes value)
	    {
		    this._MaxStorageTimes = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder FlushTimes(HistoryGroupTimes value)
	    {
		    this._FlushTimes = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder Deadbands(HistoryGroupDeadbands value)
	    {
		    this._Deadbands = value;
		    return this;
	    }
	    
	    public HistoryGroupBuilder Points(List<string> value)
	    {
		    this._Points = value;
		    return this;
	    }
	    
	    /// <summary>
	    /// Validate is empty, so nothing here checks that Name or Directory is set or that the
	    /// times are consistent.
	    /// </summary>
	    public HistoryGroup Build()
	    {
		    Validate();
		    return new HistoryGroup(_IsEnabled, _IsNameByDate, _Name, _Directory, _Extension, _CacheSize, _FileRotateTimes, _MaxStorageTimes, _FlushTimes, _Deadbands, _Points);
	    }
	    
	    void Validate()
	    {
	    }
    }

  }
}
