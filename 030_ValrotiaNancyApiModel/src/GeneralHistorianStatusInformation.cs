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
	/// Provides general historian status information.
	/// </summary>
	[DataContract]
	public class GeneralHistorianStatusInformation : IEquatable<GeneralHistorianStatusInformation>, IValidatableObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralHistorianStatusInformation" /> class.
		/// </summary>
		public GeneralHistorianStatusInformation() { }
	
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralHistorianStatusInformation" /> class.
		/// </summary>
		/// <param name="ClientStatusList">A list of connection status items from the different connection threads. There will be between 0 and X status items included where X is the number of historian connections the experts has.</param>
		public GeneralHistorianStatusInformation(ObservableCollection<ClientConnectionStatus> ClientStatusList = default(ObservableCollection<ClientConnectionStatus>))
		{
			// A new instance has no subscribers, so this assignment notifies no one. A null list
			// is left out of serialized output.
			this.ClientStatusList = ClientStatusList;
		}
	
		/// <summary>
		/// A list of connection status items from the different connection threads. There will be between 0 and X status items included where X is the number of historian connections the experts has.
		/// </summary>
		[DataMember(Name="ClientStatusList", EmitDefaultValue=false)]
		public ObservableCollection<ClientConnectionStatus> ClientStatusList
		{
			get { return _ClientStatusList; }
			set
			{
				// This is a reference comparison. Reassigning the same list raises nothing.
				if (_ClientStatusList == value)
					return;

				_ClientStatusList = value;
				OnPropertyChanged("ClientStatusList");
			}
		}
		private ObservableCollection<ClientConnectionStatus> _ClientStatusList;
	

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("class GeneralHistorianStatusInformation {\n");
			// The list prints as its type name, not as its status items.
			sb.Append("  ClientStatusList: ").Append(ClientStatusList).Append("\n");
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
			return Equals(obj as GeneralHistorianStatusInformation);
		}

		/// <summary>
		/// Returns true if GeneralHistorianStatusInformation instances are equal
		/// </summary>
		/// <param name="other">Instance of GeneralHistorianStatusInformation to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GeneralHistorianStatusInformation other)
		{
			if (other == null)
				return false;

			// This compares references, so a copy with the same statuses is still not equal.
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

			return (T)((dynamic)other).Copy();
		}

		/// <summary>
		/// Helper to create a deep copy of the properties from one object to the current one
		/// </summary>
		/// <param name="other">The object to copy from</param>
		public virtual void CopyFrom(GeneralHistorianStatusInformation other)
		{
			// other must not be null and must not be this instance, because Clear would empty the
			// source before it is read. After this step the list is never null.
			if (ClientStatusList == null)
				ClientStatusList = new ObservableCollection<ClientConnectionStatus>();
			else
				ClientStatusList.Clear();
			// Each status's Copy() result is added in source order. For example, a source with 3
			// statuses yields 3 new status objects, and a null source list yields an empty list.
			if (other.ClientStatusList != null)
				foreach (var item in other.ClientStatusList)
					ClientStatusList.Add(item.Copy());
		}

		/// <summary>
		/// Create a deep copy of the current instance
		/// </summary>
		/// <returns>A deep copy</returns>
		public virtual GeneralHistorianStatusInformation Copy()
		{
			// The copy has no subscribers. A null list in this instance becomes an empty list in
			// the copy.
			GeneralHistorianStatusInformation copy = new GeneralHistorianStatusInformation();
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
			// The handler is read into a local so that a concurrent unsubscribe after the null
			// check cannot cause a null dereference.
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
