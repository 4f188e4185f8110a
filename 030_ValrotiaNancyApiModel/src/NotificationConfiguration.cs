/*
 * Holds notification settings as a serializable data contract: an IsEnabled flag plus seven
 * observable collections of action definitions, notifiers, templates, plugin types and processors.
 * Each member sits behind a property that raises PropertyChanged only when the stored value
 * changes. CopyFrom does most of the work. It copies the flag, then for each collection keeps this
 * instance's own collection object, empties it and refills it with the Copy of every source item,
 * so anything bound to the existing collections sees their contents change in place. Copy builds a
 * new instance through CopyFrom. Equality and hashing are those of object.
 */
namespace Valrotia.NancyApi.Model
{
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
    using RestSharp;
    [DataContract]
    public class NotificationConfiguration :  IEquatable<NotificationConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields. The collection fields hold references, so a collection handed to the
        /// constructor or a setter is the same object the caller still holds, and CopyFrom later
        /// empties and refills that shared object rather than replacing it.
        /// </summary>
        bool? _IsEnabled;
        ObservableCollection<ActionDefinition> _ActionDefinitions;
        ObservableCollection<Notifier> _Notifiers;
        ObservableCollection<Notifier> _NotifierTemplates;
        ObservableCollection<HistorianPluginType> _NotifierTypes;
        ObservableCollection<HistorianPluginType> _ProcessorList;
        ObservableCollection<ActionTemplate> _ActionTemplates;
        ObservableCollection<Processor> _ProcessorTemplates;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationConfiguration" /> class.
        /// </summary>
        public NotificationConfiguration() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="ActionDefinitions">ActionDefinitions.</param>
        /// <param name="Notifiers">Notifiers.</param>
        /// <param name="NotifierTemplates">NotifierTemplates.</param>
        /// <param name="NotifierTypes">NotifierTypes.</param>
        /// <param name="ProcessorList">ProcessorList.</param> 
        /// <param name="ActionTemplates">ActionTemplates.</param>
        /// <param name="ProcessorTemplates">ProcessorTemplates.</param>         
        public NotificationConfiguration(bool? IsEnabled = default(bool?), ObservableCollection<ActionDefinition> ActionDefinitions = default(ObservableCollection<ActionDefinition>), ObservableCollection<Notifier> Notifiers = default(ObservableCollection<Notifier>), ObservableCollection<Notifier> NotifierTemplates = default(ObservableCollection<Notifier>), ObservableCollection<HistorianPluginType> NotifierTypes = default(ObservableCollection<HistorianPluginType>), ObservableCollection<HistorianPluginType> ProcessorList = default(ObservableCollection<HistorianPluginType>), ObservableCollection<ActionTemplate> ActionTemplates = default(ObservableCollection<ActionTemplate>), ObservableCollection<Processor> ProcessorTemplates = default(ObservableCollection<Processor>))
        {
            // Collections passed in are stored by reference, not copied, so later changes the
            // caller makes to them show up in this instance too.
            this.IsEnabled = IsEnabled;
            this.ActionDefinitions = ActionDefinitions;
            this.Notifiers = Notifiers;
            this.NotifierTemplates = NotifierTemplates;
            this.NotifierTypes = NotifierTypes;
            this.ProcessorList = ProcessorList;
            this.ActionTemplates = ActionTemplates;
            this.ProcessorTemplates = ProcessorTemplates;            
        }
        

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Compares the boxed nullables by value: null over null or true over true is
                // silent, while any real change raises PropertyChanged.
                if (!object.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ActionDefinitions
        /// </summary>
        [DataMember(Name="ActionDefinitions", EmitDefaultValue=false)]
        public ObservableCollection<ActionDefinition> ActionDefinitions
        {
            get
            {
                return _ActionDefinitions;
            }
            set
            {
                // ObservableCollection does not override Equals, so this compares references.
                // Assigning the same collection object is silent, while assigning a different one
                // raises PropertyChanged even if its items are identical. Adding or removing items
                // never passes through this setter and is reported only by the collection's own
                // CollectionChanged.
                if (!object.Equals(_ActionDefinitions, value))
                {
                    _ActionDefinitions = value;
                    OnPropertyChanged("ActionDefinitions");
                }
            }
        }

        /// <summary>
        /// Gets or Sets Notifiers
        /// </summary>
        [DataMember(Name="Notifiers", EmitDefaultValue=false)]
        public ObservableCollection<Notifier> Notifiers
        {
            get
            {
                return _Notifiers;
            }
            set
            {
                if (!object.Equals(_Notifiers, value))
                {
                    _Notifiers = value;
                    OnPropertyChanged("Notifiers");
                }
            }
        }

        /// <summary>
        /// Gets or Sets NotifierTemplates
        /// </summary>
        [DataMember(Name="NotifierTemplates", EmitDefaultValue=false)]
        public ObservableCollection<Notifier> NotifierTemplates
        {
            get
            {
                return _NotifierTemplates;
            }
            set
            {
                if (!object.Equals(_NotifierTemplates, value))
                {
                    _NotifierTemplates = value;
                    OnPropertyChanged("NotifierTemplates");
                }
            }
        }

        /// <summary>
        /// Gets or Sets NotifierTypes
        /// </summary>
        [DataMember(Name="NotifierTypes", EmitDefaultValue=false)]
        public ObservableCollection<HistorianPluginType> NotifierTypes
        {
            get
            {
                return _NotifierTypes;
            }
            set
            {
                if (!object.Equals(_NotifierTypes, value))
                {
                    _NotifierTypes = value;
                    OnPropertyChanged("NotifierTypes");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ProcessorList
        /// </summary>
        [DataMember(Name="ProcessorList", EmitDefaultValue=false)]
        public ObservableCollection<HistorianPluginType> ProcessorList
        {
            get
            {
                return _ProcessorList;
            }
            set
            {
                if (!object.Equals(_ProcessorList, value))
                {
                    _ProcessorList = value;
                    OnPropertyChanged("ProcessorList");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ActionTemplates
        /// </summary>
        [DataMember(Name="ActionTemplates", EmitDefaultValue=false)]
        public ObservableCollection<ActionTemplate> ActionTemplates
        {
            get
            {
                return _ActionTemplates;
            }
            set
            {
                if (!object.Equals(_ActionTemplates, value))
                {
                    _ActionTemplates = value;
                    OnPropertyChanged("ActionTemplates");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ProcessorTemplates
        /// </summary>
        [DataMember(Name="ProcessorTemplates", EmitDefaultValue=false)]
        public ObservableCollection<Processor> ProcessorTemplates
        {
            get
            {
                return _ProcessorTemplates;
            }
            set
            {
                if (!object.Equals(_ProcessorTemplates, value))
                {
                    _ProcessorTemplates = value;
                    OnPropertyChanged("ProcessorTemplates");
                }
            }
        }
                
        
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class NotificationConfiguration {\n");
            // Each collection is appended through its ToString, which for ObservableCollection
            // gives the type name, so the items themselves do not appear in this text. A null
            // collection leaves its value empty, and IsEnabled prints as True, False or nothing.
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  ActionDefinitions: ").Append(ActionDefinitions).Append("\n");
            sb.Append("  Notifiers: ").Append(Notifiers).Append("\n");
            sb.Append("  NotifierTemplates: ").Append(NotifierTemplates).Append("\n");
            sb.Append("  NotifierTypes: ").Append(NotifierTypes).Append("\n");
            sb.Append("  ProcessorList: ").Append(ProcessorList).Append("\n");
            sb.Append("  ActionTemplates: ").Append(ActionTemplates).Append("\n");
            sb.Append("  ProcessorTemplates: ").Append(ProcessorTemplates).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET writes only the DataMember-marked properties of this class, and serializes
            // each collection item by item using the item types' own settings.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast gives null for null or for any object of another type, and the typed
            // overload then returns false.
            return Equals(obj as NotificationConfiguration);
        }

        /// <summary>
        /// Returns true if NotificationConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of NotificationConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(NotificationConfiguration other)
        {
            if (other == null)
                return false;

            // base.Equals is object's reference comparison, so this is true only for the same
            // instance; neither the flag nor any collection is compared.
            return 
                base.Equals(other)
            ;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Uses object's identity hash, which matches the reference equality above.
            return base.GetHashCode();
        }
        #region CopyFrom

        /// <summary>
        /// In this class CopyProperty handles only IsEnabled. Null returns null, and a set value is
        /// a boxed bool, which is primitive, so it comes back unchanged. The collections never pass
        /// through it.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }

            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(String))
            {
                return other;
            }

            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Set values of the current instance to other instance's properties.
        /// </summary>
        /// <param name="other">Instance from which to copy</param>
        public virtual void CopyFrom(NotificationConfiguration other)
        { 
            
            // other must not be null, since reading its first property would throw before anything
            // is copied.
            IsEnabled = CopyProperty(other.IsEnabled);

            // The existing collection object is reused. When it is null, a new empty one is
            // created and assigned through the setter, which raises PropertyChanged for
            // ActionDefinitions. Otherwise the same object stays in place, no PropertyChanged
            // fires for it, and only the collection's own Clear and Add notifications report the
            // change.
            var ActionDefinitionsList = ActionDefinitions;
            if (ActionDefinitionsList == null)
            {
                ActionDefinitions = ActionDefinitionsList = new System.Collections.ObjectModel.ObservableCollection<ActionDefinition>();
            }
            // Clearing before filling makes the result match the source rather than adding to the
            // old items. Because of this order, other must not be this instance, and its
            // collection must not be this same object, or it would be emptied before its items
            // were read.
            ActionDefinitionsList.Clear();
            // A null source collection leaves this one empty rather than null. For example, with
            // other.ActionDefinitions null, ActionDefinitions ends as an empty collection, so
            // after CopyFrom every collection property here is non-null.
            if (other.ActionDefinitions != null)
            {
                foreach (var item in other.ActionDefinitions)
                {
                    // Each item is added as the result of its own Copy, so this list holds
                    // different objects from the source's list. A null item in the source throws
                    // here, leaving this collection partly filled and the collections after it not
                    // yet copied.
                    ActionDefinitionsList.Add(item.Copy());
                }
            }

            
            // The same reuse, clear and refill steps repeat for each remaining collection, in
            // field order.
            var NotifiersList = Notifiers;
            if (NotifiersList == null)
            {
                Notifiers = NotifiersList = new System.Collections.ObjectModel.ObservableCollection<Notifier>();
            }
            NotifiersList.Clear();
            if (other.Notifiers != null)
            {
                foreach (var item in other.Notifiers)
                {
                    NotifiersList.Add(item.Copy());
                }
            }

            
            var NotifierTemplatesList = NotifierTemplates;
            if (NotifierTemplatesList == null)
            {
                NotifierTemplates = NotifierTemplatesList = new System.Collections.ObjectModel.ObservableCollection<Notifier>();
            }
            NotifierTemplatesList.Clear();
            if (other.NotifierTemplates != null)
            {
                foreach (var item in other.NotifierTemplates)
                {
                    NotifierTemplatesList.Add(item.Copy());
                }
            }

            
            var NotifierTypesList = NotifierTypes;
            if (NotifierTypesList == null)
            {
                NotifierTypes = NotifierTypesList = new System.Collections.ObjectModel.ObservableCollection<HistorianPluginType>();
            }
            NotifierTypesList.Clear();
            if (other.NotifierTypes != null)
            {
                foreach (var item in other.NotifierTypes)
                {
                    NotifierTypesList.Add(item.Copy());
                }
            }

            
            // ProcessorList holds the same item type as NotifierTypes but is copied on its own, so
            // after a copy the two collections share no item objects with each other or with the
            // source.
            var ProcessorListList = ProcessorList;
            if (ProcessorListList == null)
            {
                ProcessorList = ProcessorListList = new System.Collections.ObjectModel.ObservableCollection<HistorianPluginType>();
            }
            ProcessorListList.Clear();
            if (other.ProcessorList != null)
            {
                foreach (var item in other.ProcessorList)
                {
                    ProcessorListList.Add(item.Copy());
                }
            }

            
            var ActionTemplatesList = ActionTemplates;
            if (ActionTemplatesList == null)
            {
                ActionTemplates = ActionTemplatesList = new System.Collections.ObjectModel.ObservableCollection<ActionTemplate>();
            }
            ActionTemplatesList.Clear();
            if (other.ActionTemplates != null)
            {
                foreach (var item in other.ActionTemplates)
                {
                    ActionTemplatesList.Add(item.Copy());
                }
            }

            
            var ProcessorTemplatesList = ProcessorTemplates;
            if (ProcessorTemplatesList == null)
            {
                ProcessorTemplates = ProcessorTemplatesList = new System.Collections.ObjectModel.ObservableCollection<Processor>();
            }
            ProcessorTemplatesList.Clear();
            if (other.ProcessorTemplates != null)
            {
                foreach (var item in other.ProcessorTemplates)
                {
                    ProcessorTemplatesList.Add(item.Copy());
                }
            }
            
        }

        /// <summary>
        /// Return a copy of this instance
        /// </summary>
        public virtual NotificationConfiguration Copy()
        {
            // A new instance starts with every collection null, so CopyFrom creates a fresh
            // collection for each one and the copy shares no collection object with the source.
            var copy = new NotificationConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means that a handler removed on another
            // thread between the null check and the call cannot turn the invocation into a call on
            // null. The method is public and virtual, so callers and subclasses can raise the
            // event for any property name.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so validation through IValidatableObject accepts every
            // instance, including one with all collections null or IsEnabled unset. The method is
            // implemented explicitly and is reached only through the interface.
            yield break;
        }
    }
}
