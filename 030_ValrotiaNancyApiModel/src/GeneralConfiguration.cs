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
	/// Provides general configuration options.
	/// </summary>
	[DataContract]
	public class GeneralConfiguration : IEquatable<GeneralConfiguration>, IValidatableObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralConfiguration" /> class.
		/// </summary>
		public GeneralConfiguration() { }
	
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralConfiguration" /> class.
		/// </summary>
		/// <param name="TransmitInsignificant">Flag that indicates if not transmitting insignificant data..</param>
		/// <param name="AutoCreateDomains">Flag that indicates if automatically creating data domains in the connected database..</param>
		/// <param name="IgnoreOldData">Flag that indicates if ignoring data that has a timestamp that is older than what has already been archived .</param>
		/// <param name="AutoTimestamp">Flag that indicates if allowing data to have a timestamp of 0 to be automatically timestamped with the current time..</param>
		/// <param name="ShowSplashScreen">Flag that indicates if showing the splash screen each time the application is opened..</param>
		/// <param name="ShowDemoWarning">Flag that indicates if showing the demonstration warning each time the application is opened..</param>
		/// <param name="StartOnLogin">Flag that indicates if starting the programs automatically when you login to Windows..</param>
		/// <param name="AllowOnlyOneInstance">Flag that indicates if preventing multiple instances of System Edit from running at the same time..</param>
		/// <param name="DataDomains">Flag that deterimes which domains are allowed to access the database. May only apply to SQLite.</param>
		public GeneralConfiguration(bool? TransmitInsignificant = default(bool?), bool? AutoCreateDomains = default(bool?), bool? IgnoreOldData = default(bool?), bool? AutoTimestamp = default(bool?), bool? ShowSplashScreen = default(bool?), bool? ShowDemoWarning = default(bool?), bool? StartOnLogin = default(bool?), bool? AllowOnlyOneInstance = default(bool?), ObservableCollection<string> DataDomains = default(ObservableCollection<string>))
		{
			// A new instance has no PropertyChanged subscribers yet, so these setter calls notify
			// no one. Omitted arguments stay null.
			this.TransmitInsignificant = TransmitInsignificant;
			this.AutoCreateDomains = AutoCreateDomains;
			this.IgnoreOldData = IgnoreOldData;
			this.AutoTimestamp = AutoTimestamp;
			this.ShowSplashScreen = ShowSplashScreen;
			this.ShowDemoWarning = ShowDemoWarning;
			this.StartOnLogin = StartOnLogin;
			this.AllowOnlyOneInstance = AllowOnlyOneInstance;
			this.DataDomains = DataDomains;
		}
	
		/// <summary>
		/// Gets or Sets TransmitInsignificant
		/// </summary>
		[DataMember(Name="TransmitInsignificant", EmitDefaultValue=false)]
		public bool? TransmitInsignificant
		{
			// Because EmitDefaultValue is false, a null flag is left out of serialized output. A
			// false flag is still written, since only null is the default of bool?.
			get { return _TransmitInsignificant; }
			set
			{
				// Equal values are skipped, so PropertyChanged fires only on a real change.
				// Setting null over null raises nothing, while null to false raises one event.
				if (_TransmitInsignificant == value)
					return;

				_TransmitInsignificant = value;
				OnPropertyChanged("TransmitInsignificant");
			}
		}
		private bool? _TransmitInsignificant;
	
		/// <summary>
		/// Gets or Sets AutoCreateDomains
		/// </summary>
		[DataMember(Name="AutoCreateDomains", EmitDefaultValue=false)]
		public bool? AutoCreateDomains
		{
			get { return _AutoCreateDomains; }
			set
			{
				if (_AutoCreateDomains == value)
					return;

				_AutoCreateDomains = value;
				OnPropertyChanged("AutoCreateDomains");
			}
		}
		private bool? _AutoCreateDomains;
	
		/// <summary>
		/// Gets or Sets IgnoreOldData
		/// </summary>
		[DataMember(Name="IgnoreOldData", EmitDefaultValue=false)]
		public bool? IgnoreOldData
		{
			get { return _IgnoreOldData; }
			set
			{
				if (_IgnoreOldData == value)
					return;

				_IgnoreOldData = value;
				OnPropertyChanged("IgnoreOldData");
			}
		}
		private bool? _IgnoreOldData;
	
		/// <summary>
		/// Gets or Sets AutoTimestamp
		/// </summary>
		[DataMember(Name="AutoTimestamp", EmitDefaultValue=false)]
		public bool? AutoTimestamp
		{
			get { return _AutoTimestamp; }
			set
			{
				if (_AutoTimestamp == value)
					return;

				_AutoTimestamp = value;
				OnPropertyChanged("AutoTimestamp");
			}
		}
		private bool? _AutoTimestamp;
	
		/// <summary>
		/// Gets or Sets ShowSplashScreen
		/// </summary>
		[DataMember(Name="ShowSplashScreen", EmitDefaultValue=false)]
		public bool? ShowSplashScreen
		{
			get { return _ShowSplashScreen; }
			set
			{
				if (_ShowSplashScreen == value)
					return;

				_ShowSplashScreen = value;
				OnPropertyChanged("ShowSplashScreen");
			}
		}
		private bool? _ShowSplashScreen;
	
		/// <summary>
		/// Gets or Sets ShowDemoWarning
		/// </summary>
		[DataMember(Name="ShowDemoWarning", EmitDefaultValue=false)]
		public bool? ShowDemoWarning
		{
			get { return _ShowDemoWarning; }
			set
			{
				if (_ShowDemoWarning == value)
					return;

				_ShowDemoWarning = value;
				OnPropertyChanged("ShowDemoWarning");
			}
		}
		private bool? _ShowDemoWarning;
	
		/// <summary>
		/// Gets or Sets StartOnLogin
		/// </summary>
		[DataMember(Name="StartOnLogin", EmitDefaultValue=false)]
		public bool? StartOnLogin
		{
			get { return _StartOnLogin; }
			set
			{
				if (_StartOnLogin == value)
					return;

				_StartOnLogin = value;
				OnPropertyChanged("StartOnLogin");
			}
		}
		private bool? _StartOnLogin;
	
		/// <summary>
		/// Gets or Sets AllowOnlyOneInstance
		/// </summary>
		[DataMember(Name="AllowOnlyOneInstance", EmitDefaultValue=false)]
		public bool? AllowOnlyOneInstance
		{
			get { return _AllowOnlyOneInstance; }
			set
			{
				if (_AllowOnlyOneInstance == value)
					return;

				_AllowOnlyOneInstance = value;
				OnPropertyChanged("AllowOnlyOneInstance");
			}
		}
		private bool? _AllowOnlyOneInstance;
	
		/// <summary>
		/// Flag that deterimes which domains are allowed to access the database. May only apply to SQLite
		/// </summary>
		[DataMember(Name="DataDomains", EmitDefaultValue=false)]
		public ObservableCollection<string> DataDomains
		{
			get { return _DataDomains; }
			set
			{
				// This is a reference comparison. Assigning the same collection instance raises
				// nothing. Edits to its items are reported by the collection's own events, not by
				// this property.
				if (_DataDomains == value)
					return;

				_DataDomains = value;
				OnPropertyChanged("DataDomains");
			}
		}
		private ObservableCollection<string> _DataDomains;
	

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("class GeneralConfiguration {\n");
			// A null flag appends nothing, so the line ends after the colon. A true flag prints
			// "True".
			sb.Append("  TransmitInsignificant: ").Append(TransmitInsignificant).Append("\n");
			sb.Append("  AutoCreateDomains: ").Append(AutoCreateDomains).Append("\n");
			sb.Append("  IgnoreOldData: ").Append(IgnoreOldData).Append("\n");
			sb.Append("  AutoTimestamp: ").Append(AutoTimestamp).Append("\n");
			sb.Append("  ShowSplashScreen: ").Append(ShowSplashScreen).Append("\n");
			sb.Append("  ShowDemoWarning: ").Append(ShowDemoWarning).Append("\n");
			sb.Append("  StartOnLogin: ").Append(StartOnLogin).Append("\n");
			sb.Append("  AllowOnlyOneInstance: ").Append(AllowOnlyOneInstance).Append("\n");
			// Appending the collection writes its type name, not the domain strings it holds.
			sb.Append("  DataDomains: ").Append(DataDomains).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}
  
		/// <summary>
		/// Returns the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson()
		{
			// Json.NET follows the DataMember names here, and null members are left out because
			// EmitDefaultValue is false.
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as GeneralConfiguration);
		}

		/// <summary>
		/// Returns true if GeneralConfiguration instances are equal
		/// </summary>
		/// <param name="other">Instance of GeneralConfiguration to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GeneralConfiguration other)
		{
			if (other == null)
				return false;

			// object.Equals compares references, so two instances with identical settings are not
			// equal. An instance and its own Copy() are not equal either.
			return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode()
		{
			// The hash is reference-based, which keeps it consistent with the reference equality
			// in Equals.
			return base.GetHashCode();
		}

		private T CopyProperty<T>(T other)
		{
			// A null value passes through as null.
			if ((object)other == null)
				return other;

			Type type = other.GetType();

			if (Nullable.GetUnderlyingType(type) != null)
				type = Nullable.GetUnderlyingType(type);

			// Primitives, enums and strings are returned as they are, because none of them can be
			// changed through a shared reference.
			if (type.IsPrimitive || type.IsEnum || type == typeof (string))
				return other;

			// Any other type must expose a Copy() method. The call is bound at run time, so a type
			// without one fails here, not at compile time.
			return (T)((dynamic)other).Copy();
		}

		/// <summary>
		/// Helper to create a deep copy of the properties from one object to the current one
		/// </summary>
		/// <param name="other">The object to copy from</param>
		public virtual void CopyFrom(GeneralConfiguration other)
		{
			// other must not be null. Each assignment raises PropertyChanged only where the copied
			// value differs from the current one.
			TransmitInsignificant = CopyProperty(other.TransmitInsignificant);
			AutoCreateDomains = CopyProperty(other.AutoCreateDomains);
			IgnoreOldData = CopyProperty(other.IgnoreOldData);
			AutoTimestamp = CopyProperty(other.AutoTimestamp);
			ShowSplashScreen = CopyProperty(other.ShowSplashScreen);
			ShowDemoWarning = CopyProperty(other.ShowDemoWarning);
			StartOnLogin = CopyProperty(other.StartOnLogin);
			AllowOnlyOneInstance = CopyProperty(other.AllowOnlyOneInstance);
			// An existing collection is reused, so its listeners see a clear and one add per item
			// instead of a property change. other must not be this instance, or Clear would empty
			// the source before it is read.
			if (DataDomains == null)
				DataDomains = new ObservableCollection<string>();
			else
				DataDomains.Clear();
			// A null source list still leaves an empty list here, never null. For example, copying
			// from DataDomains = null gives an empty collection, which is then serialized as []
			// instead of being omitted.
			if (other.DataDomains != null)
				foreach (var item in other.DataDomains)
					DataDomains.Add(item);
		}

		/// <summary>
		/// Create a deep copy of the current instance
		/// </summary>
		/// <returns>A deep copy</returns>
		public virtual GeneralConfiguration Copy()
		{
			// The copy starts with no PropertyChanged subscribers, and none are carried over from
			// this instance.
			GeneralConfiguration copy = new GeneralConfiguration();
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
			// The handler is read into a local first. A handler removed on another thread between
			// the check and the call then cannot cause a null dereference.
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
			// No rules are checked, so validation of this type always succeeds.
			yield break;
		}
	}
}
