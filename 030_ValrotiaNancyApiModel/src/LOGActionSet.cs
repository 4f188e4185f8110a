using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// A set of database logging actions exchanged with the web API. Unset values are left out of the
  /// serialized form.
  /// </summary>
  [DataContract]
  public class LOGActionSet : IEquatable<LOGActionSet>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LOGActionSet" /> class.
    /// </summary>
    public LOGActionSet()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LOGActionSet" /> class with the given actions.
    /// </summary>
    public LOGActionSet(ObservableCollection<ODBCAction> ODBCActions = null)
    {
      this.ODBCActions = ODBCActions;
    }

    /// <summary>
    /// Collection of ODBC actions on the server
    /// </summary>
    /// <value>Collection of ODBC actions on the server</value>
    
    [DataMember(Name="ODBCActions", EmitDefaultValue=false)]
    public ObservableCollection<ODBCAction> ODBCActions {
      get {
        return _ODBCActions;
      }
      set {
        // This is a reference check on the collection. Assigning a different collection with equal
        // actions still raises the event.
        if (Object.Equals(_ODBCActions, value))
          return;
        _ODBCActions = value;
        OnPropertyChanged("ODBCActions");
      }
    }

    private ObservableCollection<ODBCAction> _ODBCActions;
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("class LOGActionSet {\n");
      // This appends the collection's type name, not the actions it holds.
      sb.Append("  ODBCActions: ").Append(ODBCActions).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Get the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // Newtonsoft honours the DataContract attributes, so a null ODBCActions is left out.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as LOGActionSet);
		}

		/// <summary>
		/// Returns true if LOGActionSet instances are equal
		/// </summary>
		/// <param name="other">Instance of LOGActionSet to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(LOGActionSet other)
		{

			if (other == null)
				return false;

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

	private T CopyProperty<T>(T other) {
		if (other == null)
			return other;
		Type otherType = other.GetType();
		if (Nullable.GetUnderlyingType(otherType) != null)
			otherType = Nullable.GetUnderlyingType(otherType);
		
		if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
			return other;
		dynamic dThis = this;
		return (T)dThis.Copy(other);
	}
	/// <summary>
	/// Set all properties to match other instance
	/// </summary>
	public virtual void CopyFrom(LOGActionSet other) {
    
    // The existing collection is kept and refilled rather than replaced, so CollectionChanged
    // handlers stay attached. Clear raises one Reset, then each Add raises its own event. A null
    // other throws.
    if (ODBCActions == null)
    	ODBCActions = new ObservableCollection<ODBCAction>();
    ODBCActions.Clear();
    // A null source list leaves this one empty, not null. Each action goes through its own Copy,
    // so the lists hold no shared instance. A null item would throw.
    if (other.ODBCActions != null)
    	foreach (var item in other.ODBCActions)
    		ODBCActions.Add(item.Copy());
	}
	/// <summary>
	/// Create a copy of this instance
	/// </summary>
	public virtual LOGActionSet Copy() {
		// CopyFrom finds the collection null here, so the copy always gets a new one.
		LOGActionSet copy = new LOGActionSet();
		copy.CopyFrom(this);
		return copy;
	}

	/// <summary>
	/// Property Changed event
	/// </summary>
	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	
	/// <summary>
	/// Raises event to indicate property has changed
	/// </summary>
	public virtual void OnPropertyChanged(string propertyName) {
	    // Reading the delegate once means a handler removed between the check and the call cannot
	    // leave a null to invoke.
	    var ev = PropertyChanged;
	    if (ev != null) {
        ev(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    	}
	}

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // No rules apply, so validation always yields no results.
      yield break;
    }
  }
}
