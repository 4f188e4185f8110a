using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;


namespace Valrotia.NancyApi.Model
{
  /// <summary>
  /// Request body for saving a report template. All four members are optional, and a null member is
  /// left out of the serialized output because EmitDefaultValue is false.
  /// </summary>
  [DataContract]
  public class SaveTemplateParameters : IEquatable<SaveTemplateParameters>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="SaveTemplateParameters" /> class.
    /// </summary>
    public SaveTemplateParameters() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SaveTemplateParameters" /> class.
    /// </summary>
    /// <param name="TemplateType">TemplateType.</param>
    /// <param name="TemplateName">TemplateName.</param>
    /// <param name="Body">Body.</param>
    /// <param name="AllowOverwrite">AllowOverwrite.</param>
    public SaveTemplateParameters(string TemplateType = null, string TemplateName = null, string Body = null, bool? AllowOverwrite = null)
    {
        // Assignments go through the setters, so OnPropertyChanged is called for each non-null
        // argument, but no handler can be subscribed yet.
        this.TemplateType = TemplateType;
        this.TemplateName = TemplateName;
        this.Body = Body;
        this.AllowOverwrite = AllowOverwrite;
    }

    /// <summary>
    /// Gets or Sets TemplateType
    /// </summary>
    [DataMember(Name="TemplateType", EmitDefaultValue=false)]
    public string TemplateType {
        get { return _TemplateType;}
        set {
          // string.Equals is an ordinal comparison and treats two nulls as equal. Reassigning the
          // same text, or null over null, raises no event.
          if (!string.Equals(_TemplateType, value)) {
            _TemplateType = value;
            OnPropertyChanged("TemplateType");
          }
        }
    }
    private string _TemplateType;

    /// <summary>
    /// Gets or Sets TemplateName
    /// </summary>
    [DataMember(Name="TemplateName", EmitDefaultValue=false)]
    public string TemplateName {
        get { return _TemplateName;}
        set {
          if (!string.Equals(_TemplateName, value)) {
            _TemplateName = value;
            OnPropertyChanged("TemplateName");
          }
        }
    }
    private string _TemplateName;

    /// <summary>
    /// Gets or Sets Body
    /// </summary>
    [DataMember(Name="Body", EmitDefaultValue=false)]
    public string Body {
        get { return _Body;}
        set {
          if (!string.Equals(_Body, value)) {
            _Body = value;
            OnPropertyChanged("Body");
          }
        }
    }
    private string _Body;

    /// <summary>
    /// Gets or Sets AllowOverwrite
    /// </summary>
    [DataMember(Name="AllowOverwrite", EmitDefaultValue=false)]
    public bool? AllowOverwrite {
        get { return _AllowOverwrite;}
        set {
          // Lifted comparison: null differs from both false and true, so going from null to false
          // raises the event.
          if (_AllowOverwrite!=value) {
            _AllowOverwrite = value;
            OnPropertyChanged("AllowOverwrite");
          }
        }
    }
    private bool? _AllowOverwrite;


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class SaveTemplateParameters {\n");
      sb.Append("  TemplateType: ").Append(TemplateType).Append("\n");
      sb.Append("  TemplateName: ").Append(TemplateName).Append("\n");
      sb.Append("  Body: ").Append(Body).Append("\n");
      sb.Append("  AllowOverwrite: ").Append(AllowOverwrite).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // Newtonsoft.Json honors the DataContract attributes here. Only DataMember properties are
      // written, under their Name, and null members are omitted.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      return Equals(obj as SaveTemplateParameters);
    }

    /// <summary>
    /// Returns true if SaveTemplateParameters instances are equal
    /// </summary>
    /// <param name="other">Instance of SaveTemplateParameters to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(SaveTemplateParameters other)
    {
      // Past the null check, equality is by reference, so two instances holding the same values
      // are not equal.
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
      // The hash is reference-based, matching Equals, so it does not change when properties change
      // and instances stay findable as dictionary keys.
      return base.GetHashCode();
    }


    /// <summary>
    /// Private helper method for merging array &amp; object properties.
    /// </summary>
    private T CopyProperty<T>(T other)
    {
      // Null is returned as is, so a null source member clears the target member.
      if (other == null)
        return other;

      var t = other.GetType();
      // A boxed bool? reports bool from GetType, so nullable values reach the primitive check
      // below as their underlying type.
      if (Nullable.GetUnderlyingType(t) != null)
        t = Nullable.GetUnderlyingType(t);

      // Strings and primitives are immutable, so sharing the value is enough.
      if (t.IsPrimitive || t.IsEnum || t == typeof(string))
        return other;

      // Any other type must expose a public Copy() method. Otherwise the dynamic call throws
      // RuntimeBinderException at run time.
      dynamic otherDyn = other;
      return otherDyn.Copy();
    }

    /// <summary>
    /// Copies all property values from the supplied instance of SaveTemplateParameters
    /// to "this" instance.
    /// 
    /// Property values that are arrays or objects (complex types), themselves,
    /// have a Copy() method that is invoked to reset their values before copying
    /// over the other instance's value.
    /// 
    /// Primitive &amp; simple properties are reset to the other instance's value with
    /// no additional calls.
    /// </summary>
    /// <param name="other">Instance of SaveTemplateParameters to be copied</param>
    public virtual void CopyFrom(SaveTemplateParameters other)
    {
      // other must not be null, because its members are read without a check. Each assignment goes
      // through a setter, so only members that change raise PropertyChanged.
      TemplateType = CopyProperty<string>(other.TemplateType);
      
      TemplateName = CopyProperty<string>(other.TemplateName);
      
      Body = CopyProperty<string>(other.Body);
      
      AllowOverwrite = CopyProperty<bool?>(other.AllowOverwrite);
      
    }

    /// <summary>
    /// Instantiates a clone of "this" SaveTemplateParameters.
    /// </summary>
    /// <returns>A clone of this SaveTemplateParameters.</returns>
    public virtual SaveTemplateParameters Copy()
    {
      var clone = new SaveTemplateParameters();
      // CopyFrom fills the fresh instance through its setters. The clone has no subscribers yet,
      // so nothing is notified.
      clone.CopyFrom(this);
      return clone;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is read once into a local, so an unsubscribe on another thread between the
      // check and the call cannot leave it null.
      var handler = PropertyChanged;
      if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
    {
      // Yields nothing, so this check accepts any combination of values.
      yield break;
    }
  }
}
