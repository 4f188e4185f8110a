/*
 * Four data-contract model classes share one pattern: each field sits behind a property whose
 * setter raises PropertyChanged only when the stored value changes. Each class can render itself
 * as debug text or as indented JSON through Json.NET, which uses the DataMember names. Deep
 * copying runs through Copy, which creates a blank instance and calls CopyFrom. CopyFrom rebuilds
 * collections in place from each element's own Copy and passes single values through CopyProperty,
 * which returns strings and primitives unchanged and otherwise calls Copy dynamically. Equality
 * and hashing rely on object identity, and validation yields no results.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using System.Dynamic;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Holds two collections of Script. Because of the DataContract attribute, serializers write
    /// only the DataMember properties, so the PropertyChanged event is never serialized.
    /// </summary>
    [DataContract]
    public class ScriptingConfig :  IEquatable<ScriptingConfig>, IValidatableObject , INotifyPropertyChanged
    {
        
        public ScriptingConfig() {}
        /// <summary>
        /// Arguments go through the property setters. On a fresh instance no handler can be
        /// attached yet, so no event fires, and a null argument leaves the field null because
        /// Equals(null, null) returns early.
        /// </summary>
        public ScriptingConfig(ObservableCollection<Script> Scripts = null, ObservableCollection<Script> ConfigFiles = null)
        {
            
            this.Scripts = Scripts;
            
            this.ConfigFiles = ConfigFiles;
        }
    
        
        private ObservableCollection<Script> _Scripts;

        /// <summary>
        /// EmitDefaultValue=false means a null collection is left out of the output entirely, while
        /// an empty collection is still written as an empty array.
        /// </summary>
        [DataMember(Name="Scripts", EmitDefaultValue=false)]
        public ObservableCollection<Script> Scripts
        {
            get { return _Scripts; }
            set
            {
                // The two-argument Equals is the static object.Equals. ObservableCollection does
                // not override Equals, so only assigning the very same instance, or null over
                // null, is skipped. Any other collection raises the event, even one with identical
                // items.
                if (Equals(_Scripts, value))
                    return;
                _Scripts = value;
                OnPropertyChanged("Scripts");
            }
        }
        
        private ObservableCollection<Script> _ConfigFiles;

        [DataMember(Name="ConfigFiles", EmitDefaultValue=false)]
        public ObservableCollection<Script> ConfigFiles
        {
            get { return _ConfigFiles; }
            set
            {
                if (Equals(_ConfigFiles, value))
                    return;
                _ConfigFiles = value;
                OnPropertyChanged("ConfigFiles");
            }
        }

        /// <summary>
        /// Collections are appended through their own ToString, which for ObservableCollection
        /// gives the type name rather than the items. A null property appends nothing, leaving a
        /// bare line such as "  Scripts: ".
        /// </summary>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class ScriptingConfig {\n");
            
            sb.Append("  Scripts: ").Append(Scripts).Append("\n");
            sb.Append("  ConfigFiles: ").Append(ConfigFiles).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson() {
            // Keys come from the DataMember names, and null members are omitted as
            // EmitDefaultValue directs.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj) {
            return Equals(obj as ScriptingConfig);
        }

        public virtual bool Equals(ScriptingConfig other) { 
            if (other == null)
                return false;
            // base.Equals is object.Equals, which means reference identity. Two separate instances
            // with identical collections compare unequal, and a Copy never equals its source.
            return base.Equals (other);
        }

        public override int GetHashCode() {
            // Identity-based hash, consistent with the identity-based Equals, so the hash does not
            // change when properties are mutated.
            return base.GetHashCode ();
        }

        /// <summary>
        /// Returns null as null, and returns strings, primitives and enums unchanged, since those
        /// are immutable or copied by value. Any other value must expose a Copy method, which is
        /// resolved at run time through dynamic; if none is found, a RuntimeBinderException is
        /// thrown.
        /// </summary>
        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            var underlying = other.GetType();
            
            if (Nullable.GetUnderlyingType(underlying) != null)
                underlying = Nullable.GetUnderlyingType(underlying);

            if (underlying.IsPrimitive || underlying.IsEnum ||
                underlying == typeof(string))
                return other;
            
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// Mutates this instance to mirror other. Existing collection objects are kept and cleared
        /// rather than replaced, so anyone holding or observing them sees a Reset and then one Add
        /// notification per item. A null other throws NullReferenceException when its collections
        /// are read.
        /// </summary>
        public virtual void CopyFrom(ScriptingConfig other) {
            // A missing target collection is created first, which raises PropertyChanged for it.
            // After CopyFrom both collections are non-null even if the source's were null.
            // Example: a target with 3 scripts and a source with 2 ends with the 2 copies; a
            // source whose Scripts is null leaves the target with an empty list.
            if (Scripts == null)
                Scripts = new ObservableCollection<Script>();
            Scripts.Clear();
            
            if (other.Scripts != null) {
                foreach(var o in other.Scripts) {
                    
                    // Each element is cloned through its own Copy, so the two configs share no
                    // Script instances. A null element in the source throws here.
                    Scripts.Add(o.Copy());
                }
            } if (ConfigFiles == null)
                ConfigFiles = new ObservableCollection<Script>();
            ConfigFiles.Clear();
            
            if (other.ConfigFiles != null) {
                foreach(var o in other.ConfigFiles) {
                    
                    ConfigFiles.Add(o.Copy());
                }
            }
        }

        /// <summary>
        /// Builds a blank instance and fills it through CopyFrom. A copy of a config whose
        /// collections were null therefore has empty collections, which serialize as empty arrays
        /// rather than being omitted.
        /// </summary>
        public virtual ScriptingConfig Copy() {
            var copy = new ScriptingConfig();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when at least one handler is attached. Setters call it after
        /// updating the field, so handlers read the new value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Returns an empty sequence, so validation through IValidatableObject never adds
            // errors for this type. As an explicit implementation it is reachable only through the
            // interface.
            yield break;
        }
    }
}
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Pairs a script's text with an ActionDefinition. Its JSON names are camel-cased (scriptText,
    /// actionDefinition), unlike the other classes here.
    /// </summary>
    [DataContract]
    public class ScriptParameters :  IEquatable<ScriptParameters>, IValidatableObject , INotifyPropertyChanged
    {
        
        public ScriptParameters() {}
        public ScriptParameters(string ScriptText = null, ActionDefinition ActionDefinition = null)
        {
            
            this.ScriptText = ScriptText;
            
            this.ActionDefinition = ActionDefinition;
        }
    
        
        private string _ScriptText;

        [DataMember(Name="scriptText", EmitDefaultValue=false)]
        public string ScriptText
        {
            get { return _ScriptText; }
            set
            {
                // Ordinal comparison means a change in letter case alone still counts as a change
                // and raises PropertyChanged.
                if (String.Equals(_ScriptText, value, StringComparison.Ordinal))
                    return;
                _ScriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }
        
        private ActionDefinition _ActionDefinition;

        [DataMember(Name="actionDefinition", EmitDefaultValue=false)]
        public ActionDefinition ActionDefinition
        {
            get { return _ActionDefinition; }
            set
            {
                // The static object.Equals defers to ActionDefinition's own Equals when both
                // values are non-null, so whether an equal but distinct object is skipped depends
                // on that type.
                if (Equals(_ActionDefinition, value))
                    return;
                _ActionDefinition = value;
                OnPropertyChanged("ActionDefinition");
            }
        }

        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class ScriptParameters {\n");
            
            sb.Append("  ScriptText: ").Append(ScriptText).Append("\n");
            sb.Append("  ActionDefinition: ").Append(ActionDefinition).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj) {
            return Equals(obj as ScriptParameters);
        }

        public virtual bool Equals(ScriptParameters other) { 
            if (other == null)
                return false;
            return base.Equals (other);
        }

        public override int GetHashCode() {
            return base.GetHashCode ();
        }

        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            var underlying = other.GetType();
            
            if (Nullable.GetUnderlyingType(underlying) != null)
                underlying = Nullable.GetUnderlyingType(underlying);

            if (underlying.IsPrimitive || underlying.IsEnum ||
                underlying == typeof(string))
                return other;
            
            // ActionDefinition values reach this dynamic Copy call, while ScriptText returns
            // earlier as the same string.
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// ScriptText keeps the same string reference, since strings are immutable and need no
        /// copy. ActionDefinition is copied through its Copy method, and null in the source becomes
        /// null here. Each setter raises PropertyChanged only when it sees a different value.
        /// </summary>
        public virtual void CopyFrom(ScriptParameters other) {
            
                ScriptText = CopyProperty(other.ScriptText);
            
                ActionDefinition = CopyProperty(other.ActionDefinition);
        }

        public virtual ScriptParameters Copy() {
            var copy = new ScriptParameters();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Keeps users, groups and permissions as three separately observable collections.
    /// </summary>
    [DataContract]
    public class SecurityConfiguration :  IEquatable<SecurityConfiguration>, IValidatableObject , INotifyPropertyChanged
    {
        
        public SecurityConfiguration() {}
        public SecurityConfiguration(ObservableCollection<SecurityUser> Users = null, ObservableCollection<SecurityGroup> Groups = null, ObservableCollection<SecurityPermission> Permissions = null)
        {
            
            this.Users = Users;
            
            this.Groups = Groups;
            
            this.Permissions = Permissions;
        }
    
        
        private ObservableCollection<SecurityUser> _Users;

        [DataMember(Name="Users", EmitDefaultValue=false)]
        public ObservableCollection<SecurityUser> Users
        {
            get { return _Users; }
            set
            {
                // Replacing Users with a new collection raises PropertyChanged even if it holds
                // the same members. Adding to or removing from the existing collection raises only
                // its CollectionChanged, not this event.
                if (Equals(_Users, value))
                    return;
                _Users = value;
                OnPropertyChanged("Users");
            }
        }
        
        private ObservableCollection<SecurityGroup> _Groups;

        [DataMember(Name="Groups", EmitDefaultValue=false)]
        public ObservableCollection<SecurityGroup> Groups
        {
            get { return _Groups; }
            set
            {
                if (Equals(_Groups, value))
                    return;
                _Groups = value;
                OnPropertyChanged("Groups");
            }
        }
        
        private ObservableCollection<SecurityPermission> _Permissions;

        [DataMember(Name="Permissions", EmitDefaultValue=false)]
        public ObservableCollection<SecurityPermission> Permissions
        {
            get { return _Permissions; }
            set
            {
                if (Equals(_Permissions, value))
                    return;
                _Permissions = value;
                OnPropertyChanged("Permissions");
            }
        }

        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class SecurityConfiguration {\n");
            
            sb.Append("  Users: ").Append(Users).Append("\n");
            sb.Append("  Groups: ").Append(Groups).Append("\n");
            sb.Append("  Permissions: ").Append(Permissions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj) {
            return Equals(obj as SecurityConfiguration);
        }

        public virtual bool Equals(SecurityConfiguration other) { 
            if (other == null)
                return false;
            return base.Equals (other);
        }

        public override int GetHashCode() {
            return base.GetHashCode ();
        }

        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            var underlying = other.GetType();
            
            if (Nullable.GetUnderlyingType(underlying) != null)
                underlying = Nullable.GetUnderlyingType(underlying);

            if (underlying.IsPrimitive || underlying.IsEnum ||
                underlying == typeof(string))
                return other;
            
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// Performs the same in-place rebuild as ScriptingConfig.CopyFrom, on Users, Groups and
        /// Permissions in that order. If one element's Copy throws, earlier collections are already
        /// rebuilt, the current one is partly filled, and later ones are untouched.
        /// </summary>
        public virtual void CopyFrom(SecurityConfiguration other) {
            if (Users == null)
                Users = new ObservableCollection<SecurityUser>();
            Users.Clear();
            
            if (other.Users != null) {
                foreach(var o in other.Users) {
                    
                    Users.Add(o.Copy());
                }
            } if (Groups == null)
                Groups = new ObservableCollection<SecurityGroup>();
            Groups.Clear();
            
            if (other.Groups != null) {
                foreach(var o in other.Groups) {
                    
                    Groups.Add(o.Copy());
                }
            } if (Permissions == null)
                Permissions = new ObservableCollection<SecurityPermission>();
            Permissions.Clear();
            
            if (other.Permissions != null) {
                foreach(var o in other.Permissions) {
                    
                    Permissions.Add(o.Copy());
                }
            }
        }

        /// <summary>
        /// Yields an instance whose three collections are always non-null and hold copies of the
        /// source's elements.
        /// </summary>
        public virtual SecurityConfiguration Copy() {
            var copy = new SecurityConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes a group by ID and name, plus its own list of SecurityGroupPermission entries.
    /// </summary>
    [DataContract]
    public class SecurityGroup :  IEquatable<SecurityGroup>, IValidatableObject , INotifyPropertyChanged
    {
        
        public SecurityGroup() {}
        public SecurityGroup(string ID = null, string GroupName = null, ObservableCollection<SecurityGroupPermission> Permissions = null)
        {
            
            this.ID = ID;
            
            this.GroupName = GroupName;
            
            this.Permissions = Permissions;
        }
    
        
        private string _ID;

        [DataMember(Name="ID", EmitDefaultValue=false)]
        public string ID
        {
            get { return _ID; }
            set
            {
                // IDs compare ordinally, so "A1" and "a1" count as different values and switching
                // between them raises PropertyChanged.
                if (String.Equals(_ID, value, StringComparison.Ordinal))
                    return;
                _ID = value;
                OnPropertyChanged("ID");
            }
        }
        
        private string _GroupName;

        [DataMember(Name="GroupName", EmitDefaultValue=false)]
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                if (String.Equals(_GroupName, value, StringComparison.Ordinal))
                    return;
                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }
        
        private ObservableCollection<SecurityGroupPermission> _Permissions;

        [DataMember(Name="Permissions", EmitDefaultValue=false)]
        public ObservableCollection<SecurityGroupPermission> Permissions
        {
            get { return _Permissions; }
            set
            {
                if (Equals(_Permissions, value))
                    return;
                _Permissions = value;
                OnPropertyChanged("Permissions");
            }
        }

        /// <summary>
        /// Example: with ID "g1" and the other properties null, this yields the header, "  ID: g1",
        /// "  GroupName: ", "  Permissions: " and the closing brace.
        /// </summary>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class SecurityGroup {\n");
            
            sb.Append("  ID: ").Append(ID).Append("\n");
            sb.Append("  GroupName: ").Append(GroupName).Append("\n");
            sb.Append("  Permissions: ").Append(Permissions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj) {
            return Equals(obj as SecurityGroup);
        }

        public virtual bool Equals(SecurityGroup other) { 
            if (other == null)
                return false;
            return base.Equals (other);
        }

        public override int GetHashCode() {
            return base.GetHashCode ();
        }

        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            var underlying = other.GetType();
            
            if (Nullable.GetUnderlyingType(underlying) != null)
                underlying = Nullable.GetUnderlyingType(underlying);

            if (underlying.IsPrimitive || underlying.IsEnum ||
                underlying == typeof(string))
                return other;
            
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// ID and GroupName are assigned as the same strings. Permissions is cleared and refilled
        /// with element copies, so afterwards the two groups hold distinct permission objects.
        /// Example: a source with null Permissions and a target holding 4 entries leaves the target
        /// with an empty, non-null list.
        /// </summary>
        public virtual void CopyFrom(SecurityGroup other) {
            
                ID = CopyProperty(other.ID);
            
                GroupName = CopyProperty(other.GroupName);
            if (Permissions == null)
                Permissions = new ObservableCollection<SecurityGroupPermission>();
            Permissions.Clear();
            
            if (other.Permissions != null) {
                foreach(var o in other.Permissions) {
                    
                    Permissions.Add(o.Copy());
                }
            }
        }

        /// <summary>
        /// Because CopyFrom creates Permissions when it is missing, the copy's Permissions is never
        /// null.
        /// </summary>
        public virtual SecurityGroup Copy() {
            var copy = new SecurityGroup();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
