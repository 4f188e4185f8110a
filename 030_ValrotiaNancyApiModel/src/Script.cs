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
  /// A script as exchanged with the server, with a file name, body, language and enabled flag. Each
  /// member is optional and is dropped from JSON output when null.
  /// </summary>
  [DataContract]
  public class Script : IEquatable<Script>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="Script" /> class.
    /// </summary>
    public Script() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="Script" /> class.
    /// </summary>
    /// <param name="FileName">FileName.</param>
    /// <param name="Body">Body.</param>
    /// <param name="IsEnabled">IsEnabled.</param>
    /// <param name="Language">Language.</param>
    public Script(string FileName = null, string Body = null, bool? IsEnabled = null, string Language = null)
    {
        // new Script() binds to the parameterless constructor, not this one, because C# prefers a
        // candidate that needs no default arguments.
        this.FileName = FileName;
        this.Body = Body;
        this.IsEnabled = IsEnabled;
        this.Language = Language;
    }

    /// <summary>
    /// Gets or Sets FileName
    /// </summary>
    [DataMember(Name="FileName", EmitDefaultValue=false)]
    public string FileName {
        get { return _FileName;}
        set {
          // The comparison is ordinal and null-aware, so the event fires only on an actual change
          // of text.
          if (!string.Equals(_FileName, value)) {
            _FileName = value;
            OnPropertyChanged("FileName");
          }
        }
    }
    private string _FileName;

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
    /// Gets or Sets IsEnabled
    /// </summary>
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled {
        get { return _IsEnabled;}
        set {
          // null, true and false are three distinct states here, and each change between them
          // raises the event.
          if (_IsEnabled!=value) {
            _IsEnabled = value;
            OnPropertyChanged("IsEnabled");
          }
        }
    }
    private bool? _IsEnabled;

    /// <summary>
    /// Gets or Sets Language
    /// </summary>
    [DataMember(Name="Language", EmitDefaultValue=false)]
    public string Language {
        get { return _Language;}
        set {
          if (!string.Equals(_Language, value)) {
            _Language = value;
            OnPropertyChanged("Language");
          }
        }
    }
    private string _Language;


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class Script {\n");
      sb.Append("  FileName: ").Append(FileName).Append("\n");
      sb.Append("  Body: ").Append(Body).Append("\n");
      // A null flag appends nothing, leaving "IsEnabled: " with an empty value.
      sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
      sb.Append("  Language: ").Append(Language).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // Only DataMember properties are written. The PropertyChanged event and the backing fields
      // are not.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      return Equals(obj as Script);
    }

    /// <summary>
    /// Returns true if Script instances are equal
    /// </summary>
    /// <param name="other">Instance of Script to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(Script other)
    {
      // Falls back to reference identity, so a Copy() of this script is never equal to it.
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


    /// <summary>
    /// Private helper method for merging array &amp; object properties.
    /// </summary>
    private T CopyProperty<T>(T other)
    {
      // Null passes through unchanged.
      if (other == null)
        return other;

      var t = other.GetType();
      if (Nullable.GetUnderlyingType(t) != null)
        t = Nullable.GetUnderlyingType(t);

      // Strings and boxed primitives are immutable and are returned as the same reference.
      if (t.IsPrimitive || t.IsEnum || t == typeof(string))
        return other;

      // Reached only for other types, which must provide a public Copy(). A missing method fails
      // at run time, not compile time.
      dynamic otherDyn = other;
      return otherDyn.Copy();
    }

    /// <summary>
    /// Copies all property values from the supplied instance of Script
    /// to "this" instance.
    /// 
    /// Property values that are arrays or objects (complex types), themselves,
    /// have a Copy() method that is invoked to reset their values before copying
    /// over the other instance's value.
    /// 
    /// Primitive &amp; simple properties are reset to the other instance's value with
    /// no additional calls.
    /// </summary>
    /// <param name="other">Instance of Script to be copied</param>
    public virtual void CopyFrom(Script other)
    {
      // other must not be null. Every member is assigned, so a null in other overwrites a value
      // here.
      FileName = CopyProperty<string>(other.FileName);
      
      Body = CopyProperty<string>(other.Body);
      
      IsEnabled = CopyProperty<bool?>(other.IsEnabled);
      
      Language = CopyProperty<string>(other.Language);
      
    }

    /// <summary>
    /// Instantiates a clone of "this" Script.
    /// </summary>
    /// <returns>A clone of this Script.</returns>
    public virtual Script Copy()
    {
      var clone = new Script();
      clone.CopyFrom(this);
      return clone;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // The local copy keeps the handler from becoming null between the check and the call.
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
      // An empty result means validation always passes.
      yield break;
    }
  }
}
