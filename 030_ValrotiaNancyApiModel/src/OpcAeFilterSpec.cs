using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
  /// <summary>
  /// Event filtering rules. Each FilterBy flag switches one kind of test, and the severity bounds
  /// and the three string lists hold the values those tests use. Serialization follows the
  /// DataMember attributes only, under the names given.
  /// </summary>
  [DataContract]
  public class OpcAeFilterSpec : IEquatable<OpcAeFilterSpec>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcAeFilterSpec" /> class.
    /// </summary>
    public OpcAeFilterSpec()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpcAeFilterSpec" /> class with the given values.
    /// </summary>
    public OpcAeFilterSpec(bool? FilterByEventType = null, bool? FilterBySimpleEvent = null, bool? FilterByTrackingEvent = null, bool? FilterByConditionEvent = null, bool? FilterBySeverity = null, bool? FilterByCategory = null, bool? FilterByArea = null, bool? FilterBySource = null, int? MinSeverity = null, int? MaxSeverity = null, ObservableCollection<string> CategoryFilters = null, ObservableCollection<string> SourceFilters = null, ObservableCollection<string> AreaFilters = null)
    {
      // Assignment runs through the setters, which raise PropertyChanged with no subscribers
      // attached yet. The three lists are kept by reference, so the caller's later edits show
      // through this instance.
      this.FilterByEventType = FilterByEventType;
      this.FilterBySimpleEvent = FilterBySimpleEvent;
      this.FilterByTrackingEvent = FilterByTrackingEvent;
      this.FilterByConditionEvent = FilterByConditionEvent;
      this.FilterBySeverity = FilterBySeverity;
      this.FilterByCategory = FilterByCategory;
      this.FilterByArea = FilterByArea;
      this.FilterBySource = FilterBySource;
      this.MinSeverity = MinSeverity;
      this.MaxSeverity = MaxSeverity;
      this.CategoryFilters = CategoryFilters;
      this.SourceFilters = SourceFilters;
      this.AreaFilters = AreaFilters;
    }

    bool? _FilterByEventType;
    /// <summary>
    /// Enables event message filtering by type
    /// </summary>
    /// <value>Enables event message filtering by type</value>
    [DataMember(Name="FilterByEventType", EmitDefaultValue=false)]
    public bool? FilterByEventType
    {
      get { return _FilterByEventType; }
      set
      {
        // Static object.Equals handles null on either side, so reassigning the current value, null
        // included, raises nothing.
        if (Equals(_FilterByEventType, value))
          return;

        _FilterByEventType = value;
        OnPropertyChanged("FilterByEventType");
      }
    }
    bool? _FilterBySimpleEvent;
    /// <summary>
    /// Pass simple event messages
    /// </summary>
    /// <value>Pass simple event messages</value>
    [DataMember(Name="FilterBySimpleEvent", EmitDefaultValue=false)]
    public bool? FilterBySimpleEvent
    {
      get { return _FilterBySimpleEvent; }
      set
      {
        if (Equals(_FilterBySimpleEvent, value))
          return;

        _FilterBySimpleEvent = value;
        OnPropertyChanged("FilterBySimpleEvent");
      }
    }
    bool? _FilterByTrackingEvent;
    /// <summary>
    /// Pass tracking event messages
    /// </summary>
    /// <value>Pass tracking event messages</value>
    [DataMember(Name="FilterByTrackingEvent", EmitDefaultValue=false)]
    public bool? FilterByTrackingEvent
    {
      get { return _FilterByTrackingEvent; }
      set
      {
        if (Equals(_FilterByTrackingEvent, value))
          return;

        _FilterByTrackingEvent = value;
        OnPropertyChanged("FilterByTrackingEvent");
      }
    }
    bool? _FilterByConditionEvent;
    /// <summary>
    /// Pass condition event messages
    /// </summary>
    /// <value>Pass condition event messages</value>
    [DataMember(Name="FilterByConditionEvent", EmitDefaultValue=false)]
    public bool? FilterByConditionEvent
    {
      get { return _FilterByConditionEvent; }
      set
      {
        if (Equals(_FilterByConditionEvent, value))
          return;

        _FilterByConditionEvent = value;
        OnPropertyChanged("FilterByConditionEvent");
      }
    }
    bool? _FilterBySeverity;
    /// <summary>
    /// Enables event message filtering by severity
    /// </summary>
    /// <value>Enables event message filtering by severity</value>
    [DataMember(Name="FilterBySeverity", EmitDefaultValue=false)]
    public bool? FilterBySeverity
    {
      get { return _FilterBySeverity; }
      set
      {
        if (Equals(_FilterBySeverity, value))
          return;

        _FilterBySeverity = value;
        OnPropertyChanged("FilterBySeverity");
      }
    }
    bool? _FilterByCategory;
    /// <summary>
    /// Enables event message filtering by category
    /// </summary>
    /// <value>Enables event message filtering by category</value>
    [DataMember(Name="FilterByCategory", EmitDefaultValue=false)]
    public bool? FilterByCategory
    {
      get { return _FilterByCategory; }
      set
      {
        if (Equals(_FilterByCategory, value))
          return;

        _FilterByCategory = value;
        OnPropertyChanged("FilterByCategory");
      }
    }
    bool? _FilterByArea;
    /// <summary>
    /// Enables event message filtering by area
    /// </summary>
    /// <value>Enables event message filtering by area</value>
    [DataMember(Name="FilterByArea", EmitDefaultValue=false)]
    public bool? FilterByArea
    {
      get { return _FilterByArea; }
      set
      {
        if (Equals(_FilterByArea, value))
          return;

        _FilterByArea = value;
        OnPropertyChanged("FilterByArea");
      }
    }
    bool? _FilterBySource;
    /// <summary>
    /// Enables event message filtering by source
    /// </summary>
    /// <value>Enables event message filtering by source</value>
    [DataMember(Name="FilterBySource", EmitDefaultValue=false)]
    public bool? FilterBySource
    {
      get { return _FilterBySource; }
      set
      {
        if (Equals(_FilterBySource, value))
          return;

        _FilterBySource = value;
        OnPropertyChanged("FilterBySource");
      }
    }
    int? _MinSeverity;
    /// <summary>
    /// Sets the minimum severity for inclusion
    /// </summary>
    /// <value>Sets the minimum severity for inclusion</value>
    [DataMember(Name="MinSeverity", EmitDefaultValue=false)]
    public int? MinSeverity
    {
      get { return _MinSeverity; }
      set
      {
        // With EmitDefaultValue false, null is left out of the JSON, but 0 is still written, since
        // null is the default of int?. For example, MinSeverity 0 gives "MinSeverity": 0, and null
        // gives no key at all.
        if (Equals(_MinSeverity, value))
          return;

        _MinSeverity = value;
        OnPropertyChanged("MinSeverity");
      }
    }
    int? _MaxSeverity;
    /// <summary>
    /// Assign the maximum severity for inclusion
    /// </summary>
    /// <value>Assign the maximum severity for inclusion</value>
    [DataMember(Name="MaxSeverity", EmitDefaultValue=false)]
    public int? MaxSeverity
    {
      get { return _MaxSeverity; }
      set
      {
        if (Equals(_MaxSeverity, value))
          return;

        _MaxSeverity = value;
        OnPropertyChanged("MaxSeverity");
      }
    }

    /// <summary>
    /// Event messages passed must have a category within this list
    /// </summary>
    /// <value>Event messages passed must have a category within this list</value>
    ObservableCollection<string> _CategoryFilters;
    /// <summary>
    /// Event messages passed must have a category within this list
    /// </summary>
    /// <value>Event messages passed must have a category within this list</value>
    [DataMember(Name="CategoryFilters", EmitDefaultValue=false)]
    public ObservableCollection<string> CategoryFilters
    {
      get { return _CategoryFilters; }
      set
      {
        // Only references are compared, so assigning a different list with the same strings still
        // notifies. Editing the list in place raises CollectionChanged on the list, not
        // PropertyChanged here.
        if (Equals(_CategoryFilters, value))
          return;

        _CategoryFilters = value;
        OnPropertyChanged("CategoryFilters");
      }
    }

    /// <summary>
    /// Event messages passed must have sources that are within this list
    /// </summary>
    /// <value>Event messages passed must have sources that are within this list</value>
    ObservableCollection<string> _SourceFilters;
    /// <summary>
    /// Event messages passed must have sources that are within this list
    /// </summary>
    /// <value>Event messages passed must have sources that are within this list</value>
    [DataMember(Name="SourceFilters", EmitDefaultValue=false)]
    public ObservableCollection<string> SourceFilters
    {
      get { return _SourceFilters; }
      set
      {
        if (Equals(_SourceFilters, value))
          return;

        _SourceFilters = value;
        OnPropertyChanged("SourceFilters");
      }
    }

    /// <summary>
    /// Event messages passed must have areas that are within this list
    /// </summary>
    /// <value>Event messages passed must have areas that are within this list</value>
    ObservableCollection<string> _AreaFilters;
    /// <summary>
    /// Event messages passed must have areas that are within this list
    /// </summary>
    /// <value>Event messages passed must have areas that are within this list</value>
    [DataMember(Name="AreaFilters", EmitDefaultValue=false)]
    public ObservableCollection<string> AreaFilters
    {
      get { return _AreaFilters; }
      set
      {
        if (Equals(_AreaFilters, value))
          return;

        _AreaFilters = value;
        OnPropertyChanged("AreaFilters");
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      StringBuilder sb = new StringBuilder();
      sb.Append("class OpcAeFilterSpec {\n");
      sb.Append("  FilterByEventType: ").Append(FilterByEventType).Append("\n");
      sb.Append("  FilterBySimpleEvent: ").Append(FilterBySimpleEvent).Append("\n");
      sb.Append("  FilterByTrackingEvent: ").Append(FilterByTrackingEvent).Append("\n");
      sb.Append("  FilterByConditionEvent: ").Append(FilterByConditionEvent).Append("\n");
      sb.Append("  FilterBySeverity: ").Append(FilterBySeverity).Append("\n");
      sb.Append("  FilterByCategory: ").Append(FilterByCategory).Append("\n");
      sb.Append("  FilterByArea: ").Append(FilterByArea).Append("\n");
      sb.Append("  FilterBySource: ").Append(FilterBySource).Append("\n");
      sb.Append("  MinSeverity: ").Append(MinSeverity).Append("\n");
      sb.Append("  MaxSeverity: ").Append(MaxSeverity).Append("\n");
      // Collections print their type name rather than their strings.
      sb.Append("  CategoryFilters: ").Append(CategoryFilters).Append("\n");
      sb.Append("  SourceFilters: ").Append(SourceFilters).Append("\n");
      sb.Append("  AreaFilters: ").Append(AreaFilters).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // An argument that is not an OpcAeFilterSpec becomes null through the as cast and so
      // compares false.
      return this.Equals(obj as OpcAeFilterSpec);
    }

    /// <summary>
    /// Returns true if OpcAeFilterSpec instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcAeFilterSpec to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcAeFilterSpec other)
    {
      // Check if the other object is null
      if (other == null)
        return false;

      // Equality is reference identity, so a copy never equals its source. GetHashCode matches
      // that rule.
      return base.Equals(other);
    }
  
    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Return a new instance of 'other' if its a reference class, else it might as well be a primitive
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (other == null)
        return other;

      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null)
          type = Nullable.GetUnderlyingType(type);
      // Strings, primitives and enums are immutable and are returned as they are. Any other type
      // must have a public Copy method, bound at run time, or the call throws. For int? and bool?
      // the value itself comes back, so MinSeverity 3 copies as 3.
      if (type.IsPrimitive || type.IsEnum || (type == typeof(string)))
        return other;

      return (T)((dynamic)other).Copy();
    }

    /// <summary>
    /// other must not be null. Each scalar assignment goes through its setter, so a differing value
    /// raises its own notification and an equal one raises none.
    /// </summary>
    public virtual void CopyFrom(OpcAeFilterSpec other) {
      FilterByEventType = CopyProperty(other.FilterByEventType);
      FilterBySimpleEvent = CopyProperty(other.FilterBySimpleEvent);
      FilterByTrackingEvent = CopyProperty(other.FilterByTrackingEvent);
      FilterByConditionEvent = CopyProperty(other.FilterByConditionEvent);
      FilterBySeverity = CopyProperty(other.FilterBySeverity);
      FilterByCategory = CopyProperty(other.FilterByCategory);
      FilterByArea = CopyProperty(other.FilterByArea);
      FilterBySource = CopyProperty(other.FilterBySource);
      MinSeverity = CopyProperty(other.MinSeverity);
      MaxSeverity = CopyProperty(other.MaxSeverity);
      // The existing list is reused, cleared and refilled, so views bound to it keep their
      // subscription and see a reset followed by one add per string. PropertyChanged for the list
      // fires only when it was null and a new one is created here.
      var _CategoryFiltersList = CategoryFilters;
      if (_CategoryFiltersList == null)
        CategoryFilters = _CategoryFiltersList = new ObservableCollection<string>();
      _CategoryFiltersList.Clear();
      // Strings are immutable, so adding the same references still gives a list that can change
      // independently of the source's.
      if (other.CategoryFilters != null)
        foreach (var _item in other.CategoryFilters)
          _CategoryFiltersList.Add(_item);
      var _SourceFiltersList = SourceFilters;
      if (_SourceFiltersList == null)
        SourceFilters = _SourceFiltersList = new ObservableCollection<string>();
      _SourceFiltersList.Clear();
      if (other.SourceFilters != null)
        foreach (var _item in other.SourceFilters)
          _SourceFiltersList.Add(_item);
      var _AreaFiltersList = AreaFilters;
      if (_AreaFiltersList == null)
        AreaFilters = _AreaFiltersList = new ObservableCollection<string>();
      _AreaFiltersList.Clear();
      if (other.AreaFilters != null)
        foreach (var _item in other.AreaFilters)
          _AreaFiltersList.Add(_item);
    }

    /// <summary>
    /// The new instance starts with null lists, so CopyFrom gives each one a collection. A source
    /// with null AreaFilters yields a copy whose AreaFilters is empty and serializes as
    /// "AreaFilters": [] rather than being left out.
    /// </summary>
    public virtual OpcAeFilterSpec Copy() {
      var result = new OpcAeFilterSpec();
      result.CopyFrom(this);
      return result;
    }

    #region INotifyPropertyChanged
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the event to a local keeps a handler removed on another thread between the check
      // and the call from causing a null reference.
      var eh = PropertyChanged;
      if (eh != null)
        eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
      IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
  }
}
