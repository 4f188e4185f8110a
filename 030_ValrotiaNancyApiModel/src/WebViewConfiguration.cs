/*
 * Holds a set of optional on/off flags, three text values and three lists (one of WebViewDomain
 * items, two of strings) as a data-contract model that can be written out as JSON and watched for
 * edits. Every property setter compares the new value with the stored one and, only when they
 * differ, stores it and raises PropertyChanged through OnPropertyChanged. CopyFrom pulls every
 * value from another instance, copying nested domains one by one through their own Copy. Copy
 * builds a fresh instance on top of CopyFrom. Equality and hashing are by reference, and
 * validation reports no errors.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Valrotia.RestSharp;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Members are opt-in for data contract serialization. EmitDefaultValue=false leaves out any
    /// member still at its default, which for these nullable flags, strings and collections is
    /// null, so a flag set to false is still written.
    /// </summary>
    [DataContract]
    public class WebViewConfiguration : IEquatable<WebViewConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled { 
			get { return _Enabled; } 
			set 
			{
				// Nullable.Equals treats two nulls as equal but null and false as different. Going
				// from unset to false therefore raises a change, while setting the same value
				// again raises nothing.
				if (Nullable.Equals<bool>(_Enabled, value))
					return;

				_Enabled = value;
				// The event fires only after the field is updated, so a handler reading Enabled
				// sees the new value; every property below follows this same pattern.
				OnPropertyChanged("Enabled");
			}
		}
        private bool? _Enabled;

        /// <summary>
        /// Gets or Sets StartInRunMode
        /// </summary>
        [DataMember(Name="StartInRunMode", EmitDefaultValue=false)]
        public bool? StartInRunMode { 
			get { return _StartInRunMode; } 
			set 
			{
				if (Nullable.Equals<bool>(_StartInRunMode, value))
					return;

				_StartInRunMode = value;
				OnPropertyChanged("StartInRunMode");
			}
		}
        private bool? _StartInRunMode;

        /// <summary>
        /// Gets or Sets StartInKioskMode
        /// </summary>
        [DataMember(Name="StartInKioskMode", EmitDefaultValue=false)]
        public bool? StartInKioskMode { 
			get { return _StartInKioskMode; } 
			set 
			{
				if (Nullable.Equals<bool>(_StartInKioskMode, value))
					return;

				_StartInKioskMode = value;
				OnPropertyChanged("StartInKioskMode");
			}
		}
        private bool? _StartInKioskMode;

        /// <summary>
        /// Gets or Sets DisableDesignMode
        /// </summary>
        [DataMember(Name="DisableDesignMode", EmitDefaultValue=false)]
        public bool? DisableDesignMode { 
			get { return _DisableDesignMode; } 
			set 
			{
				if (Nullable.Equals<bool>(_DisableDesignMode, value))
					return;

				_DisableDesignMode = value;
				OnPropertyChanged("DisableDesignMode");
			}
		}
        private bool? _DisableDesignMode;

        /// <summary>
        /// Gets or Sets DisableDataWrites
        /// </summary>
        [DataMember(Name="DisableDataWrites", EmitDefaultValue=false)]
        public bool? DisableDataWrites { 
			get { return _DisableDataWrites; } 
			set 
			{
				if (Nullable.Equals<bool>(_DisableDataWrites, value))
					return;

				_DisableDataWrites = value;
				OnPropertyChanged("DisableDataWrites");
			}
		}
        private bool? _DisableDataWrites;

        /// <summary>
        /// Gets or Sets EnablePageInformation
        /// </summary>
        [DataMember(Name="EnablePageInformation", EmitDefaultValue=false)]
        public bool? EnablePageInformation { 
			get { return _EnablePageInformation; } 
			set 
			{
				if (Nullable.Equals<bool>(_EnablePageInformation, value))
					return;

				_EnablePageInformation = value;
				OnPropertyChanged("EnablePageInformation");
			}
		}
        private bool? _EnablePageInformation;

        /// <summary>
        /// Gets or Sets LoadPageAtStartup
        /// </summary>
        [DataMember(Name="LoadPageAtStartup", EmitDefaultValue=false)]
        public bool? LoadPageAtStartup { 
			get { return _LoadPageAtStartup; } 
			set 
			{
				if (Nullable.Equals<bool>(_LoadPageAtStartup, value))
					return;

				_LoadPageAtStartup = value;
				OnPropertyChanged("LoadPageAtStartup");
			}
		}
        private bool? _LoadPageAtStartup;

        /// <summary>
        /// Gets or Sets LoadCustomBranding
        /// </summary>
        [DataMember(Name="LoadCustomBranding", EmitDefaultValue=false)]
        public bool? LoadCustomBranding { 
			get { return _LoadCustomBranding; } 
			set 
			{
				if (Nullable.Equals<bool>(_LoadCustomBranding, value))
					return;

				_LoadCustomBranding = value;
				OnPropertyChanged("LoadCustomBranding");
			}
		}
        private bool? _LoadCustomBranding;

        /// <summary>
        /// Gets or Sets ActAsPolicyServer
        /// </summary>
        [DataMember(Name="ActAsPolicyServer", EmitDefaultValue=false)]
        public bool? ActAsPolicyServer { 
			get { return _ActAsPolicyServer; } 
			set 
			{
				if (Nullable.Equals<bool>(_ActAsPolicyServer, value))
					return;

				_ActAsPolicyServer = value;
				OnPropertyChanged("ActAsPolicyServer");
			}
		}
        private bool? _ActAsPolicyServer;

        /// <summary>
        /// Gets or Sets StartupPage
        /// </summary>
        [DataMember(Name="StartupPage", EmitDefaultValue=false)]
        public string StartupPage { 
			get { return _StartupPage; } 
			set 
			{
				// Ordinal comparison is case-sensitive, so changing "Home" to "home" counts as a
				// change and raises StartupPage; two nulls compare equal and raise nothing.
				if (String.Equals(_StartupPage, value, StringComparison.Ordinal))
					return;

				_StartupPage = value;
				OnPropertyChanged("StartupPage");
			}
		}
        private string _StartupPage;

        /// <summary>
        /// Gets or Sets CustomBrandingDirectory
        /// </summary>
        [DataMember(Name="CustomBrandingDirectory", EmitDefaultValue=false)]
        public string CustomBrandingDirectory { 
			get { return _CustomBrandingDirectory; } 
			set 
			{
				if (String.Equals(_CustomBrandingDirectory, value, StringComparison.Ordinal))
					return;

				_CustomBrandingDirectory = value;
				OnPropertyChanged("CustomBrandingDirectory");
			}
		}
        private string _CustomBrandingDirectory;

        /// <summary>
        /// Gets or Sets PolicyXml
        /// </summary>
        [DataMember(Name="PolicyXml", EmitDefaultValue=false)]
        public string PolicyXml { 
			get { return _PolicyXml; } 
			set 
			{
				if (String.Equals(_PolicyXml, value, StringComparison.Ordinal))
					return;

				_PolicyXml = value;
				OnPropertyChanged("PolicyXml");
			}
		}
        private string _PolicyXml;

        /// <summary>
        /// Gets or Sets DataDomains
        /// </summary>
        [DataMember(Name="DataDomains", EmitDefaultValue=false)]
        public ObservableCollection<WebViewDomain> DataDomains { 
			get { return _DataDomains; } 
			set 
			{
				// ObservableCollection does not override Equals, so this is a reference check.
				// Assigning a different collection with the same items still raises DataDomains.
				// Adding or removing items in the current collection raises no PropertyChanged on
				// this object, only the collection's own CollectionChanged.
				if (Object.Equals(_DataDomains, value))
					return;

				_DataDomains = value;
				OnPropertyChanged("DataDomains");
			}
		}
        /// <summary>
        /// Starts null; CopyFrom replaces null with an empty collection, so after a copy this field
        /// is never null.
        /// </summary>
        private ObservableCollection<WebViewDomain> _DataDomains;

        /// <summary>
        /// Gets or Sets Pages
        /// </summary>
        [DataMember(Name="Pages", EmitDefaultValue=false)]
        public ObservableCollection<string> Pages { 
			get { return _Pages; } 
			set 
			{
				// Same reference check as DataDomains; edits inside the list are not reported
				// through this class.
				if (Object.Equals(_Pages, value))
					return;

				_Pages = value;
				OnPropertyChanged("Pages");
			}
		}
        private ObservableCollection<string> _Pages;

        /// <summary>
        /// Gets or Sets BrandingDirectories
        /// </summary>
        [DataMember(Name="BrandingDirectories", EmitDefaultValue=false)]
        public ObservableCollection<string> BrandingDirectories { 
			get { return _BrandingDirectories; } 
			set 
			{
				if (Object.Equals(_BrandingDirectories, value))
					return;

				_BrandingDirectories = value;
				OnPropertyChanged("BrandingDirectories");
			}
		}
        private ObservableCollection<string> _BrandingDirectories;

        /// <summary>
        /// Gets or Sets LimitDomains
        /// </summary>
        [DataMember(Name="LimitDomains", EmitDefaultValue=false)]
        public bool? LimitDomains { 
			get { return _LimitDomains; } 
			set 
			{
				if (Nullable.Equals<bool>(_LimitDomains, value))
					return;

				_LimitDomains = value;
				OnPropertyChanged("LimitDomains");
			}
		}
        private bool? _LimitDomains;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewConfiguration" /> class.
        /// </summary>
        public WebViewConfiguration() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewConfiguration" /> class.
        /// </summary>
        /// <param name="Enabled">Enabled.</param>
        /// <param name="StartInRunMode">StartInRunMode.</param>
        /// <param name="StartInKioskMode">StartInKioskMode.</param>
        /// <param name="DisableDesignMode">DisableDesignMode.</param>
        /// <param name="DisableDataWrites">DisableDataWrites.</param>
        /// <param name="EnablePageInformation">EnablePageInformation.</param>
        /// <param name="LoadPageAtStartup">LoadPageAtStartup.</param>
        /// <param name="LoadCustomBranding">LoadCustomBranding.</param>
        /// <param name="ActAsPolicyServer">ActAsPolicyServer.</param>
        /// <param name="StartupPage">StartupPage.</param>
        /// <param name="CustomBrandingDirectory">CustomBrandingDirectory.</param>
        /// <param name="PolicyXml">PolicyXml.</param>
        /// <param name="DataDomains">DataDomains.</param>
        /// <param name="Pages">Pages.</param>
        /// <param name="BrandingDirectories">BrandingDirectories.</param>
        /// <param name="LimitDomains">LimitDomains.</param>
        public WebViewConfiguration(bool? Enabled = default(bool?), bool? StartInRunMode = default(bool?), bool? StartInKioskMode = default(bool?), bool? DisableDesignMode = default(bool?), bool? DisableDataWrites = default(bool?), bool? EnablePageInformation = default(bool?), bool? LoadPageAtStartup = default(bool?), bool? LoadCustomBranding = default(bool?), bool? ActAsPolicyServer = default(bool?), string StartupPage = default(string), string CustomBrandingDirectory = default(string), string PolicyXml = default(string), ObservableCollection<WebViewDomain> DataDomains = default(ObservableCollection<WebViewDomain>), ObservableCollection<string> Pages = default(ObservableCollection<string>), ObservableCollection<string> BrandingDirectories = default(ObservableCollection<string>), bool? LimitDomains = default(bool?))
        {
            // Assigning through the setters rather than the fields keeps their equality checks.
            // Every field starts null, so a null argument returns early, and no handler can be
            // attached yet, so construction raises no event anyone can observe.
            this.Enabled = Enabled;
            this.StartInRunMode = StartInRunMode;
                        this.StartInKioskMode = StartInKioskMode;
                        this.DisableDesignMode = DisableDesignMode;
                        this.DisableDataWrites = DisableDataWrites;
                        this.EnablePageInformation = EnablePageInformation;
                        this.LoadPageAtStartup = LoadPageAtStartup;
                        this.LoadCustomBranding = LoadCustomBranding;
                        this.ActAsPolicyServer = ActAsPolicyServer;
                        this.StartupPage = StartupPage;
                        this.CustomBrandingDirectory = CustomBrandingDirectory;
                        this.PolicyXml = PolicyXml;
                        this.DataDomains = DataDomains;
                        this.Pages = Pages;
                        this.BrandingDirectories = BrandingDirectories;
                        this.LimitDomains = LimitDomains;
                    }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class WebViewConfiguration {\n");
            // A null flag appends nothing, leaving "  Enabled: " followed by a newline; a set flag
            // prints True or False.
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  StartInRunMode: ").Append(StartInRunMode).Append("\n");
            sb.Append("  StartInKioskMode: ").Append(StartInKioskMode).Append("\n");
            sb.Append("  DisableDesignMode: ").Append(DisableDesignMode).Append("\n");
            sb.Append("  DisableDataWrites: ").Append(DisableDataWrites).Append("\n");
            sb.Append("  EnablePageInformation: ").Append(EnablePageInformation).Append("\n");
            sb.Append("  LoadPageAtStartup: ").Append(LoadPageAtStartup).Append("\n");
            sb.Append("  LoadCustomBranding: ").Append(LoadCustomBranding).Append("\n");
            sb.Append("  ActAsPolicyServer: ").Append(ActAsPolicyServer).Append("\n");
            sb.Append("  StartupPage: ").Append(StartupPage).Append("\n");
            sb.Append("  CustomBrandingDirectory: ").Append(CustomBrandingDirectory).Append("\n");
            sb.Append("  PolicyXml: ").Append(PolicyXml).Append("\n");
            // Collections are appended through their own ToString, which for ObservableCollection
            // gives the type name, not the items.
            sb.Append("  DataDomains: ").Append(DataDomains).Append("\n");
            sb.Append("  Pages: ").Append(Pages).Append("\n");
            sb.Append("  BrandingDirectories: ").Append(BrandingDirectories).Append("\n");
            sb.Append("  LimitDomains: ").Append(LimitDomains).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft honors the DataContract and DataMember attributes, so only the marked
            // members are written, under their DataMember names, indented over several lines.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a WebViewConfiguration, including null, gives false before
            // the typed overload is reached.
            return obj is WebViewConfiguration && Equals((WebViewConfiguration)obj);
        }

        /// <summary>
        /// Returns true if WebViewConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of WebViewConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(WebViewConfiguration other)
        {
            if (other == null)
                return false;

            // base.Equals is object.Equals, so two instances holding identical values are unequal
            // unless they are the same object; property values are never compared.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, matching the reference equality above, so an instance keeps
            // its hash when its properties change.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns value-like inputs unchanged and asks anything else for its own Copy through
        /// dynamic binding, which throws a RuntimeBinderException at run time if the type has no
        /// Copy method. Within this class it is called only with bool? and string values, so the
        /// dynamic branch is not reached here.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            Type t = other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
            {
                t = Nullable.GetUnderlyingType(t);
            }

            // Strings are immutable, and primitives and enums are copied by value, so returning
            // them as they are is enough for a full copy.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return other;
            }

            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Copies data from the object
        /// </summary>
        public virtual void CopyFrom(WebViewConfiguration other)
        {
            // other must not be null, because the first read of other.Enabled throws
            // NullReferenceException. Each assignment goes through a setter, so only values that
            // differ from the current ones raise PropertyChanged.
            this.Enabled = CopyProperty(other.Enabled);

            this.StartInRunMode = CopyProperty(other.StartInRunMode);

            this.StartInKioskMode = CopyProperty(other.StartInKioskMode);

            this.DisableDesignMode = CopyProperty(other.DisableDesignMode);

            this.DisableDataWrites = CopyProperty(other.DisableDataWrites);

            this.EnablePageInformation = CopyProperty(other.EnablePageInformation);

            this.LoadPageAtStartup = CopyProperty(other.LoadPageAtStartup);

            this.LoadCustomBranding = CopyProperty(other.LoadCustomBranding);

            this.ActAsPolicyServer = CopyProperty(other.ActAsPolicyServer);

            this.StartupPage = CopyProperty(other.StartupPage);

            this.CustomBrandingDirectory = CopyProperty(other.CustomBrandingDirectory);

            this.PolicyXml = CopyProperty(other.PolicyXml);

            // The existing collection is kept and refilled rather than replaced, so anything
            // subscribed to its CollectionChanged stays attached, and Clear and each Add raise
            // their own collection events. A null list on other ends up here as an empty list, not
            // null.
            this.DataDomains = this.DataDomains ?? new ObservableCollection<WebViewDomain>();
            this.DataDomains.Clear();
            if (other.DataDomains != null)
            foreach(var item in other.DataDomains) {
                // Each domain is copied through its own Copy, so later edits to the copy do not
                // reach the source; a null entry in other.DataDomains throws
                // NullReferenceException here.
                this.DataDomains.Add(item.Copy());
            }

            this.Pages = this.Pages ?? new ObservableCollection<string>();
            this.Pages.Clear();
            if (other.Pages != null)
            foreach(var item in other.Pages) {
                // Strings are immutable, so adding the same references still gives a list
                // independent of the source.
                this.Pages.Add(item);
            }

            this.BrandingDirectories = this.BrandingDirectories ?? new ObservableCollection<string>();
            this.BrandingDirectories.Clear();
            if (other.BrandingDirectories != null)
            foreach(var item in other.BrandingDirectories) {
                this.BrandingDirectories.Add(item);
            }

            this.LimitDomains = CopyProperty(other.LimitDomains);
        }

        /// <summary>
        /// Makes a copy of this object
        /// </summary>
        public virtual WebViewConfiguration Copy()
        {
            // The new instance starts with all fields null and no subscribers. CopyFrom therefore
            // creates fresh collections for it, and no PropertyChanged handlers of the source
            // carry over.
            var y = new WebViewConfiguration();
            y.CopyFrom(this);
            return y;
        }

        /// <summary>
        /// Event for PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method for raising events
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if(handler != null)
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Reports no validation errors for any instance; no property carries a DataAnnotations
            // attribute, so no constraint is checked.
            yield break;
        }            
    }
}
