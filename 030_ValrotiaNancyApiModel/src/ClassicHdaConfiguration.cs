/*
 * Holds a classic HDA configuration as seven nullable flags and a nullable list of
 * ClassicHdaServerConnection objects, each behind a setter that stores the value and raises
 * PropertyChanged only when it differs. ToJson serializes through the DataMember attributes, so
 * only these eight properties are written and null ones are left out, while false is still written
 * because the default of bool? is null. Copy makes a new instance and passes it to CopyFrom, which
 * sends each flag through CopyProperty and the setters, then refills a connection list owned by
 * the target with copies made by each connection's Copy. Equality and hashing stay at object
 * identity, and validation reports no errors.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valrotia.NancyApi.Model
{ 
  [DataContract]
  public class ClassicHdaConfiguration : IEquatable<ClassicHdaConfiguration>, IValidatableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Backing fields for the properties below; null means unset, and only the setters write them,
    /// since the constructor and CopyFrom both go through the properties.
    /// </summary>
    private bool? _Enabled;
    private bool? _AutoStart;
    private bool? _EnableServer;
    private bool? _EnableClient;
    private bool? _MinimumSecurity;
    private bool? _AllowDynamicItems;
    private bool? _DoNotAdjustRegistry;
    private ObservableCollection<ClassicHdaServerConnection> _ClassicHdaServerConnections;

    public ClassicHdaConfiguration() { }
    
    /// <summary>
    /// Each argument goes through its setter, so any non-null value raises PropertyChanged, though
    /// no handler can be attached yet during construction.
    /// </summary>
    public ClassicHdaConfiguration(bool? Enabled = default(bool?), bool? AutoStart = default(bool?), bool? EnableServer = default(bool?), bool? EnableClient = default(bool?), bool? MinimumSecurity = default(bool?), bool? AllowDynamicItems = default(bool?), bool? DoNotAdjustRegistry = default(bool?), ObservableCollection<ClassicHdaServerConnection> ClassicHdaServerConnections = default(ObservableCollection<ClassicHdaServerConnection>))
    {
      this.Enabled = Enabled;
      this.AutoStart = AutoStart;
      this.EnableServer = EnableServer;
      this.EnableClient = EnableClient;
      this.MinimumSecurity = MinimumSecurity;
      this.AllowDynamicItems = AllowDynamicItems;
      this.DoNotAdjustRegistry = DoNotAdjustRegistry;
      this.ClassicHdaServerConnections = ClassicHdaServerConnections;
    }
    
    /// <summary>
    /// Gets or Sets Enabled
    /// </summary>
    [DataMember(Name="Enabled", EmitDefaultValue=false)]
    public bool? Enabled
    {
      get{ return _Enabled;}
      set
      {
        // Nullable.Equals treats two nulls as equal and a null against a value as different, so
        // changing Enabled from null to false raises the event while setting null again does not;
        // the other flag setters follow the same rule.
        if (Nullable.Equals(_Enabled, value)) 
        {
          return;
        }
        _Enabled = value;
        OnPropertyChanged("Enabled");
      }
    }
    
    /// <summary>
    /// Gets or Sets AutoStart
    /// </summary>
    [DataMember(Name="AutoStart", EmitDefaultValue=false)]
    public bool? AutoStart
    {
      get{ return _AutoStart;}
      set
      {
        if (Nullable.Equals(_AutoStart, value)) 
        {
          return;
        }
        _AutoStart = value;
        OnPropertyChanged("AutoStart");
      }
    }
    
    /// <summary>
    /// Gets or Sets EnableServer
    /// </summary>
    [DataMember(Name="EnableServer", EmitDefaultValue=false)]
    public bool? EnableServer
    {
      get{ return _EnableServer;}
      set
      {
        if (Nullable.Equals(_EnableServer, value)) 
        {
          return;
        }
        _EnableServer = value;
        OnPropertyChanged("EnableServer");
      }
    }
    
    /// <summary>
    /// Gets or Sets EnableClient
    /// </summary>
    [DataMember(Name="EnableClient", EmitDefaultValue=false)]
    public bool? EnableClient
    {
      get{ return _EnableClient;}
      set
      {
        if (Nullable.Equals(_EnableClient, value)) 
        {
          return;
        }
        _EnableClient = value;
        OnPropertyChanged("EnableClient");
      }
    }
    
    /// <summary>
    /// Gets or Sets MinimumSecurity
    /// </summary>
    [DataMember(Name="MinimumSecurity", EmitDefaultValue=false)]
    public bool? MinimumSecurity
    {
      get{ return _MinimumSecurity;}
      set
      {
        if (Nullable.Equals(_MinimumSecurity, value)) 
        {
          return;
        }
        _MinimumSecurity = value;
        OnPropertyChanged("MinimumSecurity");
      }
    }
    
    /// <summary>
    /// Gets or Sets AllowDynamicItems
    /// </summary>
    [DataMember(Name="AllowDynamicItems", EmitDefaultValue=false)]
    public bool? AllowDynamicItems
    {
      get{ return _AllowDynamicItems;}
      set
      {
        if (Nullable.Equals(_AllowDynamicItems, value)) 
        {
          return;
        }
        _AllowDynamicItems = value;
        OnPropertyChanged("AllowDynamicItems");
      }
    }
    /// <summary>
    /// Gets or Sets DoNotAdjustRegistry
    /// </summary>
    [DataMember(Name="DoNotAdjustRegistry", EmitDefaultValue=false)]
    public bool? DoNotAdjustRegistry
    {
      get{ return _DoNotAdjustRegistry;}
      set
      {
        if (Nullable.Equals(_DoNotAdjustRegistry, value)) 
        {
          return;
        }
        _DoNotAdjustRegistry = value;
        OnPropertyChanged("DoNotAdjustRegistry");
      }
    }
    
    /// <summary>
    /// Gets or Sets ClassicHdaServerConnections
    /// </summary>
    [DataMember(Name="ClassicHdaServerConnections", EmitDefaultValue=false)]
    public ObservableCollection<ClassicHdaServerConnection> ClassicHdaServerConnections
    {
      get{ return _ClassicHdaServerConnections;}
      set
      {
        // Compares collection references, so a new list with equal contents still raises the
        // event, and edits inside the current list raise none.
        if (object.Equals(_ClassicHdaServerConnections, value)) 
        {
          return;
        }
        _ClassicHdaServerConnections = value;
        OnPropertyChanged("ClassicHdaServerConnections");
      }
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ClassicHdaConfiguration {\n");
      // A null flag appends nothing, giving a line such as "  Enabled: " with no value, while true
      // prints as True.
      sb.Append("  Enabled: ").Append(Enabled).Append("\n");
      sb.Append("  AutoStart: ").Append(AutoStart).Append("\n");
      sb.Append("  EnableServer: ").Append(EnableServer).Append("\n");
      sb.Append("  EnableClient: ").Append(EnableClient).Append("\n");
      sb.Append("  MinimumSecurity: ").Append(MinimumSecurity).Append("\n");
      sb.Append("  AllowDynamicItems: ").Append(AllowDynamicItems).Append("\n");
      sb.Append("  DoNotAdjustRegistry: ").Append(DoNotAdjustRegistry).Append("\n");
      // Prints the collection's type name, not its connections.
      sb.Append("  ClassicHdaServerConnections: ").Append(ClassicHdaServerConnections).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as ClassicHdaConfiguration);
    }

    public virtual bool Equals(ClassicHdaConfiguration other)
    {
      if (other == null)
        return false;
      // Falls back to reference comparison, so two configurations with identical settings compare
      // unequal unless they are the same instance; GetHashCode matches that.
      return base.Equals(other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Returns null, primitives, enums and strings unchanged and calls Copy on anything else
    /// through dynamic binding, which throws at run time if the type has no such method. For a
    /// bool? holding true, boxing yields a bool, which is primitive, so the value comes back as is.
    /// </summary>
    private T CopyProperty<T>(T obj) {
        if (obj == null) { return obj; }
        Type type = obj.GetType();
        if (Nullable.GetUnderlyingType(type) != null) { type = Nullable.GetUnderlyingType(type); }
        if (type.IsPrimitive || type.IsEnum || type.Equals(typeof(string)))
        {
            return obj;
        }
        else
        {
            return ((dynamic)obj).Copy();
        }
    }

    public virtual void CopyFrom(ClassicHdaConfiguration other) {
      // Each flag passes through its setter, so this raises PropertyChanged only for flags whose
      // value differs from the source.
      this.Enabled = CopyProperty(other.Enabled);
      this.AutoStart = CopyProperty(other.AutoStart);
      this.EnableServer = CopyProperty(other.EnableServer);
      this.EnableClient = CopyProperty(other.EnableClient);
      this.MinimumSecurity = CopyProperty(other.MinimumSecurity);
      this.AllowDynamicItems = CopyProperty(other.AllowDynamicItems);
      this.DoNotAdjustRegistry = CopyProperty(other.DoNotAdjustRegistry);
      // The existing connection list is kept and refilled rather than replaced, so no
      // ClassicHdaServerConnections event fires and holders of the list see the new contents; a
      // null source list leaves an empty list, not null. A null other throws on its first property
      // read.
      var temp_ClassicHdaServerConnections = ClassicHdaServerConnections;
      if (temp_ClassicHdaServerConnections == null)
      {
        ClassicHdaServerConnections = temp_ClassicHdaServerConnections = new ObservableCollection<ClassicHdaServerConnection>();
      }
      temp_ClassicHdaServerConnections.Clear();
      if (other.ClassicHdaServerConnections != null)
      {
        foreach (ClassicHdaServerConnection item in other.ClassicHdaServerConnections)
        {
          // Stores what each connection's Copy returns, cast back to ClassicHdaServerConnection;
          // the cast throws if Copy returns an incompatible type.
          temp_ClassicHdaServerConnections.Add((ClassicHdaServerConnection)item.Copy());
        }
      }
    }

    public virtual ClassicHdaConfiguration Copy() {
      // A new instance starts with a null list, so CopyFrom creates a fresh one for the copy
      // instead of reusing the source's.
      var copy = new ClassicHdaConfiguration();
      copy.CopyFrom(this);
      return copy;
    }

    /// <summary>
    /// Implements INotifyPropertyChanged interface
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notify changes to property of the object
    /// </summary>
    public virtual void OnPropertyChanged(string propertyName)
    {
        // The event is read once into a local so that the delegate checked for null is the same
        // one invoked, even if handlers are removed in between.
        var handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // Yields an empty sequence, so validation through IValidatableObject finds no errors for any
      // values.
      yield break;
    }
  }
}
