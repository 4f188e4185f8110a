using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Only members marked DataMember are serialized, by both DataContractSerializer and ToJson,
  /// under the Name given. The wire names mix casing ("name", "expiry" beside "FirstExpiry",
  /// "UsesPeak") and must match the service exactly.
  /// </summary>
  [DataContract]
  public class UiLicenseType : IEquatable<UiLicenseType>, IValidatableObject, INotifyPropertyChanged {

    // Constructors
    public UiLicenseType() { }
    /// <summary>
    /// Every argument is optional and defaults to null. Values go through the property setters, so
    /// a null argument leaves its field null because the setter returns early. No handler can be
    /// attached yet, so no change event is seen from here.
    /// </summary>
    public UiLicenseType(string Name = null, int? Failed = null, DateTime? Expiry = null, string Expirydmy = null, DateTime? FirstExpiry = null, int? NumFirst = null, int? UsesInUse = null, int? UsesPeak = null, int? IsUpgrade = null, int? IsUsedUpgrade = null, int? IsChecked = null, int? IsValid = null, string Fromname = null, string Toname = null, ObservableCollection<int?> Expired = null, ObservableCollection<int?> Expiring = null, ObservableCollection<int?> Permanent = null, ObservableCollection<int?> PrereqExpired = null, ObservableCollection<int?> PrereqExpiring = null, ObservableCollection<int?> PrereqPermanent = null) {
      
      this.Name = Name;
      this.Failed = Failed;
      this.Expiry = Expiry;
      this.Expirydmy = Expirydmy;
      this.FirstExpiry = FirstExpiry;
      this.NumFirst = NumFirst;
      this.UsesInUse = UsesInUse;
      this.UsesPeak = UsesPeak;
      this.IsUpgrade = IsUpgrade;
      this.IsUsedUpgrade = IsUsedUpgrade;
      this.IsChecked = IsChecked;
      this.IsValid = IsValid;
      this.Fromname = Fromname;
      this.Toname = Toname;
      this.Expired = Expired;
      this.Expiring = Expiring;
      this.Permanent = Permanent;
      this.PrereqExpired = PrereqExpired;
      this.PrereqExpiring = PrereqExpiring;
      this.PrereqPermanent = PrereqPermanent;
    }
    
    /// <summary>
    /// Name of the license type.
    /// </summary>
    /// <value>Name of the license type.</value>
    [DataMember(Name="name", EmitDefaultValue=false)]
    public string Name { get {
      return _Name;
    }
    set {
      // The ordinal comparison means a case-only difference such as "Abc" to "abc" counts as a
      // change and raises PropertyChanged. Assigning the same value raises nothing.
      if (String.Equals(_Name, value, StringComparison.Ordinal))
        return;

      _Name = value;
      OnPropertyChanged("Name");
    }
    }

    private string _Name;
    /// <summary>
    /// Number of licenses in use of the license type that have failed.
    /// </summary>
    /// <value>Number of licenses in use of the license type that have failed.</value>
    [DataMember(Name="failed", EmitDefaultValue=false)]
    public int? Failed { get {
      return _Failed;
    }
    set {
      // Nullable.Equals treats two nulls as equal but null and 0 as different, so going from 0 to
      // null raises PropertyChanged.
      if (System.Nullable.Equals(_Failed, value))
        return;

      _Failed = value;
      OnPropertyChanged("Failed");
    }
    }

    private int? _Failed;
    /// <summary>
    /// The earliest expiry date of a license of the license type. 
    /// </summary>
    /// <value>The earliest expiry date of a license of the license type. </value>
    [DataMember(Name="expiry", EmitDefaultValue=false)]
    public DateTime? Expiry { get {
      return _Expiry;
    }
    set {
      // Expirydmy is a separate value. Setting Expiry does not update it, so both must be set to
      // stay in step.
      if (System.Nullable.Equals(_Expiry, value))
        return;

      _Expiry = value;
      OnPropertyChanged("Expiry");
    }
    }

    private DateTime? _Expiry;
    /// <summary>
    /// The earliest expiry date of a license of the license type converted to dd/mm/yyyy format. 
    /// </summary>
    /// <value>The earliest expiry date of a license of the license type converted to dd/mm/yyyy format. </value>
    [DataMember(Name="expirydmy", EmitDefaultValue=false)]
    public string Expirydmy { get {
      return _Expirydmy;
    }
    set {
      if (String.Equals(_Expirydmy, value, StringComparison.Ordinal))
        return;

      _Expirydmy = value;
      OnPropertyChanged("Expirydmy");
    }
    }

    private string _Expirydmy;
    /// <summary>
    /// The expiry date of the first expired license of the license type. 
    /// </summary>
    /// <value>The expiry date of the first expired license of the license type. </value>
    [DataMember(Name="FirstExpiry", EmitDefaultValue=false)]
    public DateTime? FirstExpiry { get {
      return _FirstExpiry;
    }
    set {
      if (System.Nullable.Equals(_FirstExpiry, value))
        return;

      _FirstExpiry = value;
      OnPropertyChanged("FirstExpiry");
    }
    }

    private DateTime? _FirstExpiry;
    /// <summary>
    /// The quantity of expired licenses of the type. 
    /// </summary>
    /// <value>The quantity of expired licenses of the type. </value>
    [DataMember(Name="NumFirst", EmitDefaultValue=false)]
    public int? NumFirst { get {
      return _NumFirst;
    }
    set {
      if (System.Nullable.Equals(_NumFirst, value))
        return;

      _NumFirst = value;
      OnPropertyChanged("NumFirst");
    }
    }

    private int? _NumFirst;
    /// <summary>
    /// The quantity of licenses of the license type in use. 
    /// </summary>
    /// <value>The quantity of licenses of the license type in use. </value>
    [DataMember(Name="UsesInUse", EmitDefaultValue=false)]
    public int? UsesInUse { get {
      return _UsesInUse;
    }
    set {
      if (System.Nullable.Equals(_UsesInUse, value))
        return;

      _UsesInUse = value;
      OnPropertyChanged("UsesInUse");
    }
    }

    private int? _UsesInUse;
    /// <summary>
    /// The peak quantity of licenses of the license type in use. 
    /// </summary>
    /// <value>The peak quantity of licenses of the license type in use. </value>
    [DataMember(Name="UsesPeak", EmitDefaultValue=false)]
    public int? UsesPeak { get {
      return _UsesPeak;
    }
    set {
      if (System.Nullable.Equals(_UsesPeak, value))
        return;

      _UsesPeak = value;
      OnPropertyChanged("UsesPeak");
    }
    }

    private int? _UsesPeak;
    /// <summary>
    /// Set to non-zero value if license type license is an upgrade license type. 
    /// </summary>
    /// <value>Set to non-zero value if license type license is an upgrade license type. </value>
    [DataMember(Name="IsUpgrade", EmitDefaultValue=false)]
    public int? IsUpgrade { get {
      return _IsUpgrade;
    }
    set {
      if (System.Nullable.Equals(_IsUpgrade, value))
        return;

      _IsUpgrade = value;
      OnPropertyChanged("IsUpgrade");
    }
    }

    private int? _IsUpgrade;
    /// <summary>
    /// Set to non-zero value if license type license has been upgraded. 
    /// </summary>
    /// <value>Set to non-zero value if license type license has been upgraded. </value>
    [DataMember(Name="IsUsedUpgrade", EmitDefaultValue=false)]
    public int? IsUsedUpgrade { get {
      return _IsUsedUpgrade;
    }
    set {
      if (System.Nullable.Equals(_IsUsedUpgrade, value))
        return;

      _IsUsedUpgrade = value;
      OnPropertyChanged("IsUsedUpgrade");
    }
    }

    private int? _IsUsedUpgrade;
    /// <summary>
    /// Set to non-zero value if license type license is ready for management, including to be saved or removed. 
    /// </summary>
    /// <value>Set to non-zero value if license type license is ready for management, including to be saved or removed. </value>
    [DataMember(Name="IsChecked", EmitDefaultValue=false)]
    public int? IsChecked { get {
      return _IsChecked;
    }
    set {
      if (System.Nullable.Equals(_IsChecked, value))
        return;

      _IsChecked = value;
      OnPropertyChanged("IsChecked");
    }
    }

    private int? _IsChecked;
    /// <summary>
    /// Set to non-zero value if license type license is valid for walk-away, i.e. all license components must be valid 
    /// </summary>
    /// <value>Set to non-zero value if license type license is valid for walk-away, i.e. all license components must be valid </value>
    [DataMember(Name="IsValid", EmitDefaultValue=false)]
    public int? IsValid { get {
      return _IsValid;
    }
    set {
      if (System.Nullable.Equals(_IsValid, value))
        return;

      _IsValid = value;
      OnPropertyChanged("IsValid");
    }
    }

    private int? _IsValid;
    /// <summary>
    /// If this license is an upgrade from another license the original license name 
    /// </summary>
    /// <value>If this license is an upgrade from another license the original license name </value>
    [DataMember(Name="fromname", EmitDefaultValue=false)]
    public string Fromname { get {
      return _Fromname;
    }
    set {
      if (String.Equals(_Fromname, value, StringComparison.Ordinal))
        return;

      _Fromname = value;
      OnPropertyChanged("Fromname");
    }
    }

    private string _Fromname;
    /// <summary>
    /// If this license is replaced by another license the end license name 
    /// </summary>
    /// <value>If this license is replaced by another license the end license name </value>
    [DataMember(Name="toname", EmitDefaultValue=false)]
    public string Toname { get {
      return _Toname;
    }
    set {
      if (String.Equals(_Toname, value, StringComparison.Ordinal))
        return;

      _Toname = value;
      OnPropertyChanged("Toname");
    }
    }

    private string _Toname;
    /// <summary>
    /// List of identifiers of the expired licenses of the license type. 
    /// </summary>
    /// <value>List of identifiers of the expired licenses of the license type. </value>
    [DataMember(Name="expired", EmitDefaultValue=false)]
    public ObservableCollection<int?> Expired { get {
      return _Expired;
    }
    set {
      // Static object.Equals compares these collections by reference. Assigning a different
      // collection with the same ids still raises PropertyChanged. Adding or removing ids inside
      // the current collection raises only its own CollectionChanged, not PropertyChanged.
      if (Equals(_Expired, value))
        return;

      _Expired = value;
      OnPropertyChanged("Expired");
    }
    }

    private ObservableCollection<int?> _Expired;
    /// <summary>
    /// List of identifiers of the expiring licenses of the license type. 
    /// </summary>
    /// <value>List of identifiers of the expiring licenses of the license type. </value>
    [DataMember(Name="expiring", EmitDefaultValue=false)]
    public ObservableCollection<int?> Expiring { get {
      return _Expiring;
    }
    set {
      if (Equals(_Expiring, value))
        return;

      _Expiring = value;
      OnPropertyChanged("Expiring");
    }
    }

    private ObservableCollection<int?> _Expiring;
    /// <summary>
    /// List of identifiers of the permanent licenses of the license type. 
    /// </summary>
    /// <value>List of identifiers of the permanent licenses of the license type. </value>
    [DataMember(Name="permanent", EmitDefaultValue=false)]
    public ObservableCollection<int?> Permanent { get {
      return _Permanent;
    }
    set {
      if (Equals(_Permanent, value))
        return;

      _Permanent = value;
      OnPropertyChanged("Permanent");
    }
    }

    private ObservableCollection<int?> _Permanent;
    /// <summary>
    /// As with every member here, EmitDefaultValue=false drops a null value from the serialized
    /// output, while an empty collection is still written as [].
    /// </summary>
    [DataMember(Name="PrereqExpired", EmitDefaultValue=false)]
    public ObservableCollection<int?> PrereqExpired { get {
      return _PrereqExpired;
    }
    set {
      if (Equals(_PrereqExpired, value))
        return;

      _PrereqExpired = value;
      OnPropertyChanged("PrereqExpired");
    }
    }

    private ObservableCollection<int?> _PrereqExpired;
    [DataMember(Name="PrereqExpiring", EmitDefaultValue=false)]
    public ObservableCollection<int?> PrereqExpiring { get {
      return _PrereqExpiring;
    }
    set {
      if (Equals(_PrereqExpiring, value))
        return;

      _PrereqExpiring = value;
      OnPropertyChanged("PrereqExpiring");
    }
    }

    private ObservableCollection<int?> _PrereqExpiring;
    [DataMember(Name="PrereqPermanent", EmitDefaultValue=false)]
    public ObservableCollection<int?> PrereqPermanent { get {
      return _PrereqPermanent;
    }
    set {
      if (Equals(_PrereqPermanent, value))
        return;

      _PrereqPermanent = value;
      OnPropertyChanged("PrereqPermanent");
    }
    }

    private ObservableCollection<int?> _PrereqPermanent;

    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class UiLicenseType {\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("  Failed: ").Append(Failed).Append("\n");
      // A DateTime? is formatted with the current culture. Null appends nothing, leaving the line
      // as "  Expiry: ".
      sb.Append("  Expiry: ").Append(Expiry).Append("\n");
      sb.Append("  Expirydmy: ").Append(Expirydmy).Append("\n");
      sb.Append("  FirstExpiry: ").Append(FirstExpiry).Append("\n");
      sb.Append("  NumFirst: ").Append(NumFirst).Append("\n");
      sb.Append("  UsesInUse: ").Append(UsesInUse).Append("\n");
      sb.Append("  UsesPeak: ").Append(UsesPeak).Append("\n");
      sb.Append("  IsUpgrade: ").Append(IsUpgrade).Append("\n");
      sb.Append("  IsUsedUpgrade: ").Append(IsUsedUpgrade).Append("\n");
      sb.Append("  IsChecked: ").Append(IsChecked).Append("\n");
      sb.Append("  IsValid: ").Append(IsValid).Append("\n");
      sb.Append("  Fromname: ").Append(Fromname).Append("\n");
      sb.Append("  Toname: ").Append(Toname).Append("\n");
      // A collection is appended through its ToString, which gives the type name rather than the
      // ids it holds.
      sb.Append("  Expired: ").Append(Expired).Append("\n");
      sb.Append("  Expiring: ").Append(Expiring).Append("\n");
      sb.Append("  Permanent: ").Append(Permanent).Append("\n");
      sb.Append("  PrereqExpired: ").Append(PrereqExpired).Append("\n");
      sb.Append("  PrereqExpiring: ").Append(PrereqExpiring).Append("\n");
      sb.Append("  PrereqPermanent: ").Append(PrereqPermanent).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Get the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Newtonsoft.Json honours the DataContract and DataMember attributes, so the output uses the
      // wire names and omits null members.
      return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as UiLicenseType);
    }

    /// <summary>
    /// Returns true if UiLicenseType instances are equal
    /// </summary>
    /// <param name="other">Instance of UiLicenseType to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(UiLicenseType other) {
      if (other == null)
        return false;

      // base.Equals here is object reference equality. Two instances holding identical values are
      // unequal; the result is true only for the same instance.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // The reference-based hash stays consistent with Equals. Changing properties never changes
      // the hash code.
      return base.GetHashCode();
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    private T CopyProperty<T>(T other) {
      // A null value comes back unchanged.
      if (other == null) return other;

      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null)
          type = Nullable.GetUnderlyingType(type);

      // Primitives, enums, strings and dates are returned as they are. Any other value must expose a Copy
      // method, bound at run time through dynamic; if there is none, a RuntimeBinderException is
      // thrown when that value is copied.
      if (type.IsPrimitive || type.IsEnum || (type == typeof(string)) || (type == typeof(DateTime)))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    public virtual void CopyFrom(UiLicenseType other) {
      // other must not be null. Each scalar goes through its setter, so one PropertyChanged is
      // raised per field that actually differs.
      Name = CopyProperty(other.Name);
      Failed = CopyProperty(other.Failed);
      Expiry = CopyProperty(other.Expiry);
      Expirydmy = CopyProperty(other.Expirydmy);
      FirstExpiry = CopyProperty(other.FirstExpiry);
      NumFirst = CopyProperty(other.NumFirst);
      UsesInUse = CopyProperty(other.UsesInUse);
      UsesPeak = CopyProperty(other.UsesPeak);
      IsUpgrade = CopyProperty(other.IsUpgrade);
      IsUsedUpgrade = CopyProperty(other.IsUsedUpgrade);
      IsChecked = CopyProperty(other.IsChecked);
      IsValid = CopyProperty(other.IsValid);
      Fromname = CopyProperty(other.Fromname);
      Toname = CopyProperty(other.Toname);
      // The existing collection instance is kept, cleared and refilled, so handlers on its
      // CollectionChanged stay attached; a new one is created only when the field is null. The
      // list is never null afterwards: a null source list leaves an empty list, which is then
      // serialized as []. If other is this instance, each list is cleared before it is read and
      // ends up empty.
      var cp_Expired = Expired = Expired ?? new ObservableCollection<int?>();
      cp_Expired.Clear();
      if (other.Expired != null)
        foreach(var i in other.Expired)
          cp_Expired.Add(CopyProperty(i));
      var cp_Expiring = Expiring = Expiring ?? new ObservableCollection<int?>();
      cp_Expiring.Clear();
      if (other.Expiring != null)
        foreach(var i in other.Expiring)
          cp_Expiring.Add(CopyProperty(i));
      var cp_Permanent = Permanent = Permanent ?? new ObservableCollection<int?>();
      cp_Permanent.Clear();
      if (other.Permanent != null)
        foreach(var i in other.Permanent)
          cp_Permanent.Add(CopyProperty(i));
      var cp_PrereqExpired = PrereqExpired = PrereqExpired ?? new ObservableCollection<int?>();
      cp_PrereqExpired.Clear();
      if (other.PrereqExpired != null)
        foreach(var i in other.PrereqExpired)
          cp_PrereqExpired.Add(CopyProperty(i));
      var cp_PrereqExpiring = PrereqExpiring = PrereqExpiring ?? new ObservableCollection<int?>();
      cp_PrereqExpiring.Clear();
      if (other.PrereqExpiring != null)
        foreach(var i in other.PrereqExpiring)
          cp_PrereqExpiring.Add(CopyProperty(i));
      var cp_PrereqPermanent = PrereqPermanent = PrereqPermanent ?? new ObservableCollection<int?>();
      cp_PrereqPermanent.Clear();
      if (other.PrereqPermanent != null)
        foreach(var i in other.PrereqPermanent)
          cp_PrereqPermanent.Add(CopyProperty(i));
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    public virtual UiLicenseType Copy() {
      // A fresh instance starts with null lists, so CopyFrom gives the copy its own collections
      // that are never shared with this instance.
      var copy = new UiLicenseType();
      copy.CopyFrom(this);
      return copy;
    }

    /// <summary>
    /// Event that is raised when a property changes value
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when a property changes
    /// </summary>
    /// <param name="propertyName">Property Name</param>
    public virtual void OnPropertyChanged(string propertyName) {
      // Copying the delegate to a local means a handler removed on another thread between the null
      // check and the call cannot cause a NullReferenceException.
      var ev = PropertyChanged;
      if (ev != null) {
        ev(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)  {
      // No rules are checked, so validation always yields no errors.
      yield break;
    }
  }
}
