using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
	/// <summary>
	/// Provides general historian configuration options.
	/// </summary>
	[DataContract]
	public class GeneralHistorianConfiguration : IEquatable<GeneralHistorianConfiguration>, IValidatableObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralHistorianConfiguration" /> class.
		/// </summary>
		public GeneralHistorianConfiguration() { }
	
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralHistorianConfiguration" /> class.
		/// </summary>
		/// <param name="Connections">A list of historian connections that have been added to your configuration..</param>
		/// <param name="ForwardingStrategies">A list of forwarding strategies that have been added to your configuration..</param>
		/// <param name="HistorianTypes">A list of historian types that are available for use in your configuration..</param>
		/// <param name="HistorianConnectionTemplates">A list of templates that define the base default connection options for each historian.</param>
		public GeneralHistorianConfiguration(ObservableCollection<HistorianConnection> Connections = default(ObservableCollection<HistorianConnection>), ObservableCollection<ForwardingStrategy> ForwardingStrategies = default(ObservableCollection<ForwardingStrategy>), ObservableCollection<HistorianPluginType> HistorianTypes = default(ObservableCollection<HistorianPluginType>), ObservableCollection<HistorianConnection> HistorianConnectionTemplates = default(ObservableCollection<HistorianConnection>))
		{
			// A new instance has no subscribers yet, so these assignments notify no one. Omitted
			// lists stay null and are left out of serialized output.
			this.Connections = Connections;
			this.ForwardingStrategies = ForwardingStrategies;
			this.HistorianTypes = HistorianTypes;
			this.HistorianConnectionTemplates = HistorianConnectionTemplates;
		}
	
		/// <summary>
		/// A list of historian connections that have been added to your configuration.
		/// </summary>
		[DataMember(Name="Connections", EmitDefaultValue=false)]
		public ObservableCollection<HistorianConnection> Connections
		{
			get { return _Connections; }
			set
			{
				// This is a reference comparison. Assigning the same list raises nothing, and item
				// changes surface only through the collection's own events.
				if (_Connections == value)
					return;

				_Connections = value;
				OnPropertyChanged("Connections");
			}
		}
		private ObservableCollection<HistorianConnection> _Connections;
	
		/// <summary>
		/// A list of forwarding strategies that have been added to your configuration.
		/// </summary>
		[DataMember(Name="ForwardingStrategies", EmitDefaultValue=false)]
		public ObservableCollection<ForwardingStrategy> ForwardingStrategies
		{
			get { return _ForwardingStrategies; }
			set
			{
				if (_ForwardingStrategies == value)
					return;

				_ForwardingStrategies = value;
				OnPropertyChanged("ForwardingStrategies");
			}
		}
		private ObservableCollection<ForwardingStrategy> _ForwardingStrategies;
	
		/// <summary>
		/// A list of historian types that are available for use in your configuration.
		/// </summary>
		[DataMember(Name="HistorianTypes", EmitDefaultValue=false)]
		public ObservableCollection<HistorianPluginType> HistorianTypes
		{
			get { return _HistorianTypes; }
			set
			{
				if (_HistorianTypes == value)
					return;

				_HistorianTypes = value;
				OnPropertyChanged("HistorianTypes");
			}
		}
		private ObservableCollection<HistorianPluginType> _HistorianTypes;
	
		/// <summary>
		/// A list of templates that define the base default connection options for each historian
		/// </summary>
		[DataMember(Name="HistorianConnectionTemplates", EmitDefaultValue=false)]
		public ObservableCollection<HistorianConnection> HistorianConnectionTemplates
		{
			get { return _HistorianConnectionTemplates; }
			set
			{
				if (_HistorianConnectionTemplates == value)
					return;

				_HistorianConnectionTemplates = value;
				OnPropertyChanged("HistorianConnectionTemplates");
			}
		}
		private ObservableCollection<HistorianConnection> _HistorianConnectionTemplates;
	

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("class GeneralHistorianConfiguration {\n");
			// Each list prints as its type name, not as its items.
			sb.Append("  Connections: ").Append(Connections).Append("\n");
			sb.Append("  ForwardingStrategies: ").Append(ForwardingStrategies).Append("\n");
			sb.Append("  HistorianTypes: ").Append(HistorianTypes).Append("\n");
			sb.Append("  HistorianConnectionTemplates: ").Append(HistorianConnectionTemplates).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}
  
		/// <summary>
		/// Returns the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as GeneralHistorianConfiguration);
		}

		/// <summary>
		/// Returns true if GeneralHistorianConfiguration instances are equal
		/// </summary>
		/// <param name="other">Instance of GeneralHistorianConfiguration to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GeneralHistorianConfiguration other)
		{
			if (other == null)
				return false;

			// This compares references, so an instance never equals its own Copy() even when every
			// list matches.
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

		private T CopyProperty<T>(T other)
		{
			if ((object)other == null)
				return other;

			Type type = other.GetType();

			if (Nullable.GetUnderlyingType(type) != null)
				type = Nullable.GetUnderlyingType(type);

			if (type.IsPrimitive || type.IsEnum || type == typeof (string))
				return other;

			// The Copy() call is bound at run time, so a type without such a method fails here,
			// not at compile time.
			return (T)((dynamic)other).Copy();
		}

		/// <summary>
		/// Helper to create a deep copy of the properties from one object to the current one
		/// </summary>
		/// <param name="other">The object to copy from</param>
		public virtual void CopyFrom(GeneralHistorianConfiguration other)
		{
			// All four lists follow one pattern: reused and cleared when present, created when
			// null. After the call none of them is null. other must not be null and must not be
			// this instance, or Clear would empty the source first.
			if (Connections == null)
				Connections = new ObservableCollection<HistorianConnection>();
			else
				Connections.Clear();
			// Each item's Copy() result is added, not the source item itself, and the source order
			// is kept.
			if (other.Connections != null)
				foreach (var item in other.Connections)
					Connections.Add(item.Copy());
			if (ForwardingStrategies == null)
				ForwardingStrategies = new ObservableCollection<ForwardingStrategy>();
			else
				ForwardingStrategies.Clear();
			if (other.ForwardingStrategies != null)
				foreach (var item in other.ForwardingStrategies)
					ForwardingStrategies.Add(item.Copy());
			if (HistorianTypes == null)
				HistorianTypes = new ObservableCollection<HistorianPluginType>();
			else
				HistorianTypes.Clear();
			if (other.HistorianTypes != null)
				foreach (var item in other.HistorianTypes)
					HistorianTypes.Add(item.Copy());
			// Templates have the same element type as Connections but are kept and copied as a
			// separate list.
			if (HistorianConnectionTemplates == null)
				HistorianConnectionTemplates = new ObservableCollection<HistorianConnection>();
			else
				HistorianConnectionTemplates.Clear();
			if (other.HistorianConnectionTemplates != null)
				foreach (var item in other.HistorianConnectionTemplates)
					HistorianConnectionTemplates.Add(item.Copy());
		}

		/// <summary>
		/// Create a deep copy of the current instance
		/// </summary>
		/// <returns>A deep copy</returns>
		public virtual GeneralHistorianConfiguration Copy()
		{
			// The copy starts without subscribers. Any list that is null in this instance becomes
			// an empty list in the copy.
			GeneralHistorianConfiguration copy = new GeneralHistorianConfiguration();
			copy.CopyFrom(this);
			return copy;
		}
		
		/// <summary>
		/// Implementation of INotifyPropertyChanged interface
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Implementation of INotifyPropertyChanged interface
		/// </summary>
		/// <param name="propertyName"></param>
		public virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is read into a local first, so one removed on another thread after the
			// null check is still safe to call.
			var eventHandler = PropertyChanged;

			if (eventHandler != null)
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// To validate all properties of the instance
		/// </summary>
		/// <param name="validationContext">Validation context</param>
		/// <returns>Validation result</returns>
		IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
		{
			// No rules are checked, so validation always succeeds.
			yield break;
		}
	}
}
