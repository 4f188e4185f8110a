/*
 * Holds the settings of one camera as nullable values plus a collection of per-camera property
 * objects, and carries them through data-contract and JSON serialization, change notification and
 * deep copying. Each public setter compares the incoming value with its backing field. Only when
 * the value differs does it store the value and raise PropertyChanged through OnPropertyChanged,
 * so listeners see each real change once. Copy creates an empty instance and fills it with
 * CopyFrom, which routes every scalar through CopyProperty and rebuilds the Properties collection
 * from copies of the source elements. Equality and hashing fall through to object, so two
 * instances are equal only when they are the same reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Marking the class as a data contract makes serializers that honour these attributes,
    /// Newtonsoft.Json among them, pick up only the members tagged with DataMember, so the
    /// PropertyChanged event and the private backing fields stay out of the serialized form.
    /// </summary>
    [DataContract]
    public class Camera : IEquatable<Camera>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Camera" /> class.
        /// </summary>
        public Camera() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Camera" /> class.
        /// </summary>
        public Camera(
            
            bool? IsEnabled = default(bool?), 
            
            string Name = default(string), 
            
            string Moniker = default(string), 
            
            int? Width = default(int?), 
            
            int? Height = default(int?), 
            
            int? ScaleWidth = default(int?), 
            
            int? ScaleHeight = default(int?), 
            
            bool? PreserveAspectRatio = default(bool?), 
            
            int? FrameMs = default(int?), 
            
            string RtspUrl = default(string), 
            
            string MjpegUrl = default(string), 
            
            string UserName = default(string), 
            
            string Password = default(string), 
            
            string JpegUrl = default(string), 
            
            int? Quality = default(int?), 
            
            bool? IsScaled = default(bool?), 
            
            string Resolution = default(string), 
            
            string DataDomain = default(string), 
            
            string PointPrefix = default(string), 
            
            string Id = default(string), 
            
            int? CameraType = default(int?),
            
            ObservableCollection<CameraProperty> Properties = default(ObservableCollection<CameraProperty>))
        {
            // Each assignment goes through the public setter. A null argument matches the null
            // field of a fresh instance and returns early, and a non-null one calls
            // OnPropertyChanged while the event has no handlers yet, so construction notifies
            // nobody.
            this.IsEnabled = IsEnabled;
            this.Name = Name;
            this.Moniker = Moniker;
            this.Width = Width;
            this.Height = Height;
            this.ScaleWidth = ScaleWidth;
            this.ScaleHeight = ScaleHeight;
            this.PreserveAspectRatio = PreserveAspectRatio;
            this.FrameMs = FrameMs;
            this.RtspUrl = RtspUrl;
            this.MjpegUrl = MjpegUrl;
            this.UserName = UserName;
            this.Password = Password;
            this.JpegUrl = JpegUrl;
            this.Quality = Quality;
            this.IsScaled = IsScaled;
            this.Resolution = Resolution;
            this.DataDomain = DataDomain;
            this.PointPrefix = PointPrefix;
            this.Id = Id;
            this.CameraType = CameraType;
            // The collection passed in is assigned by reference, not copied, so the caller and
            // this instance share the same ObservableCollection afterwards.
            this.Properties = Properties;
        }
        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled {
            get {
                return this._IsEnabled;
            }
            set {
                // Lifted equality on bool? treats null and null as equal and null against true or
                // false as different, so assigning null over null returns here without an event,
                // while changing null to false raises one.
                if (this._IsEnabled == value) {
                    return;
                }

                // The field is written before the notification so that handlers reading IsEnabled
                // during the event see the new value.
                this._IsEnabled = value;


                // Listeners receive only this string to tell which property changed, so it must
                // match the property name exactly; renaming the property without changing the
                // literal leaves listeners watching a name that never fires.
                this.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Backing field touched only by the IsEnabled accessors; writing it directly from
        /// elsewhere in the class would skip the change notification.
        /// </summary>
        private bool? _IsEnabled;
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name {
            get {
                return this._Name;
            }
            set {
                // Ordinal comparison looks at raw characters, so changing "cam1" to "Cam1" counts
                // as a change and raises the event, while null over null is treated as equal and
                // returns early.
                if (string.Equals(this._Name, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._Name = value;


                this.OnPropertyChanged("Name");
            }
        }

        private string _Name;
        
        /// <summary>
        /// Gets or Sets Moniker
        /// </summary>
        [DataMember(Name="Moniker", EmitDefaultValue=false)]
        public string Moniker {
            get {
                return this._Moniker;
            }
            set {
                if (string.Equals(this._Moniker, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._Moniker = value;


                this.OnPropertyChanged("Moniker");
            }
        }

        private string _Moniker;
        
        /// <summary>
        /// Gets or Sets Width
        /// </summary>
        [DataMember(Name="Width", EmitDefaultValue=false)]
        public int? Width {
            get {
                return this._Width;
            }
            set {
                // Example: with Width at 640, setting 640 returns here silently, setting 1280
                // stores it and raises PropertyChanged("Width"), and setting null afterwards
                // raises it again because null and 1280 differ.
                if (this._Width == value) {
                    return;
                }

                this._Width = value;


                this.OnPropertyChanged("Width");
            }
        }

        private int? _Width;
        
        /// <summary>
        /// Gets or Sets Height
        /// </summary>
        [DataMember(Name="Height", EmitDefaultValue=false)]
        public int? Height {
            get {
                return this._Height;
            }
            set {
                if (this._Height == value) {
                    return;
                }

                this._Height = value;


                this.OnPropertyChanged("Height");
            }
        }

        private int? _Height;
        
        /// <summary>
        /// Gets or Sets ScaleWidth
        /// </summary>
        [DataMember(Name="ScaleWidth", EmitDefaultValue=false)]
        public int? ScaleWidth {
            get {
                return this._ScaleWidth;
            }
            set {
                // The scaled sizes are stored independently of Width, Height and
                // PreserveAspectRatio; no setter checks them against each other, so any
                // combination of values is accepted.
                if (this._ScaleWidth == value) {
                    return;
                }

                this._ScaleWidth = value;


                this.OnPropertyChanged("ScaleWidth");
            }
        }

        private int? _ScaleWidth;
        
        /// <summary>
        /// Gets or Sets ScaleHeight
        /// </summary>
        [DataMember(Name="ScaleHeight", EmitDefaultValue=false)]
        public int? ScaleHeight {
            get {
                return this._ScaleHeight;
            }
            set {
                if (this._ScaleHeight == value) {
                    return;
                }

                this._ScaleHeight = value;


                this.OnPropertyChanged("ScaleHeight");
            }
        }

        private int? _ScaleHeight;
        
        /// <summary>
        /// Gets or Sets PreserveAspectRatio
        /// </summary>
        [DataMember(Name="PreserveAspectRatio", EmitDefaultValue=false)]
        public bool? PreserveAspectRatio {
            get {
                return this._PreserveAspectRatio;
            }
            set {
                if (this._PreserveAspectRatio == value) {
                    return;
                }

                this._PreserveAspectRatio = value;


                this.OnPropertyChanged("PreserveAspectRatio");
            }
        }

        private bool? _PreserveAspectRatio;
        
        /// <summary>
        /// Gets or Sets FrameMs
        /// </summary>
        [DataMember(Name="FrameMs", EmitDefaultValue=false)]
        public int? FrameMs {
            get {
                return this._FrameMs;
            }
            set {
                // No range check is made here, so zero or negative values are stored and reported
                // like any other number.
                if (this._FrameMs == value) {
                    return;
                }

                this._FrameMs = value;


                this.OnPropertyChanged("FrameMs");
            }
        }

        private int? _FrameMs;
        
        /// <summary>
        /// Gets or Sets RtspUrl
        /// </summary>
        [DataMember(Name="RtspUrl", EmitDefaultValue=false)]
        public string RtspUrl {
            get {
                return this._RtspUrl;
            }
            set {
                if (string.Equals(this._RtspUrl, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._RtspUrl = value;


                this.OnPropertyChanged("RtspUrl");
            }
        }

        private string _RtspUrl;
        
        /// <summary>
        /// Gets or Sets MjpegUrl
        /// </summary>
        [DataMember(Name="MjpegUrl", EmitDefaultValue=false)]
        public string MjpegUrl {
            get {
                return this._MjpegUrl;
            }
            set {
                if (string.Equals(this._MjpegUrl, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._MjpegUrl = value;


                this.OnPropertyChanged("MjpegUrl");
            }
        }

        private string _MjpegUrl;
        
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [DataMember(Name="UserName", EmitDefaultValue=false)]
        public string UserName {
            get {
                return this._UserName;
            }
            set {
                if (string.Equals(this._UserName, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._UserName = value;


                this.OnPropertyChanged("UserName");
            }
        }

        private string _UserName;
        
        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name="Password", EmitDefaultValue=false)]
        public string Password {
            get {
                return this._Password;
            }
            set {
                // The value is compared and stored like any other string, with no transformation
                // before it is kept or serialized.
                if (string.Equals(this._Password, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._Password = value;


                this.OnPropertyChanged("Password");
            }
        }

        private string _Password;
        
        /// <summary>
        /// Gets or Sets JpegUrl
        /// </summary>
        [DataMember(Name="JpegUrl", EmitDefaultValue=false)]
        public string JpegUrl {
            get {
                return this._JpegUrl;
            }
            set {
                if (string.Equals(this._JpegUrl, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._JpegUrl = value;


                this.OnPropertyChanged("JpegUrl");
            }
        }

        private string _JpegUrl;
        
        /// <summary>
        /// Gets or Sets Quality
        /// </summary>
        [DataMember(Name="Quality", EmitDefaultValue=false)]
        public int? Quality {
            get {
                return this._Quality;
            }
            set {
                if (this._Quality == value) {
                    return;
                }

                this._Quality = value;


                this.OnPropertyChanged("Quality");
            }
        }

        private int? _Quality;
        
        /// <summary>
        /// Gets or Sets IsScaled
        /// </summary>
        [DataMember(Name="IsScaled", EmitDefaultValue=false)]
        public bool? IsScaled {
            get {
                return this._IsScaled;
            }
            set {
                if (this._IsScaled == value) {
                    return;
                }

                this._IsScaled = value;


                this.OnPropertyChanged("IsScaled");
            }
        }

        private bool? _IsScaled;
        
        /// <summary>
        /// Gets or Sets Resolution
        /// </summary>
        [DataMember(Name="Resolution", EmitDefaultValue=false)]
        public string Resolution {
            get {
                return this._Resolution;
            }
            set {
                if (string.Equals(this._Resolution, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._Resolution = value;


                this.OnPropertyChanged("Resolution");
            }
        }

        private string _Resolution;
        
        /// <summary>
        /// Gets or Sets DataDomain
        /// </summary>
        [DataMember(Name="DataDomain", EmitDefaultValue=false)]
        public string DataDomain {
            get {
                return this._DataDomain;
            }
            set {
                if (string.Equals(this._DataDomain, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._DataDomain = value;


                this.OnPropertyChanged("DataDomain");
            }
        }

        private string _DataDomain;
        
        /// <summary>
        /// Gets or Sets PointPrefix
        /// </summary>
        [DataMember(Name="PointPrefix", EmitDefaultValue=false)]
        public string PointPrefix {
            get {
                return this._PointPrefix;
            }
            set {
                if (string.Equals(this._PointPrefix, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._PointPrefix = value;


                this.OnPropertyChanged("PointPrefix");
            }
        }

        private string _PointPrefix;
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id {
            get {
                return this._Id;
            }
            set {
                if (string.Equals(this._Id, value, System.StringComparison.Ordinal)) {
                    return;
                }

                this._Id = value;


                this.OnPropertyChanged("Id");
            }
        }

        private string _Id;
        
        /// <summary>
        /// Gets or Sets CameraType
        /// </summary>
        [DataMember(Name="CameraType", EmitDefaultValue=false)]
        public int? CameraType {
            get {
                return this._CameraType;
            }
            set {
                // Stored as a plain nullable int with no mapping to named values, so any integer
                // is accepted.
                if (this._CameraType == value) {
                    return;
                }

                this._CameraType = value;


                this.OnPropertyChanged("CameraType");
            }
        }

        private int? _CameraType;
        
        /// <summary>
        /// Gets or Sets Properties
        /// </summary>
        [DataMember(Name="Properties", EmitDefaultValue=false)]
        public ObservableCollection<CameraProperty> Properties {
            get {
                return this._Properties;
            }
            set {
                // The static object.Equals returns true for two nulls and otherwise uses the
                // collection's own Equals, which for ObservableCollection compares references.
                // Assigning the same instance again raises nothing, while assigning a different
                // collection with identical items still raises PropertyChanged.
                if (Equals(this._Properties, value)) {
                    return;
                }

                // Only the reference is replaced; handlers attached to the old collection's
                // CollectionChanged stay on the old instance and are not moved to the new one.
                this._Properties = value;


                this.OnPropertyChanged("Properties");
            }
        }

        private ObservableCollection<CameraProperty> _Properties;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class Camera {\n");
            
            // A null nullable value boxes to null, and StringBuilder.Append(object) adds nothing
            // for null, so an unset IsEnabled prints as an empty value after its label.
            sb.Append("  IsEnabled: ").Append(this.IsEnabled).Append("\n");
            
            sb.Append("  Name: ").Append(this.Name).Append("\n");
            
            sb.Append("  Moniker: ").Append(this.Moniker).Append("\n");
            
            sb.Append("  Width: ").Append(this.Width).Append("\n");
            
            sb.Append("  Height: ").Append(this.Height).Append("\n");
            
            sb.Append("  ScaleWidth: ").Append(this.ScaleWidth).Append("\n");
            
            sb.Append("  ScaleHeight: ").Append(this.ScaleHeight).Append("\n");
            
            sb.Append("  PreserveAspectRatio: ").Append(this.PreserveAspectRatio).Append("\n");
            
            sb.Append("  FrameMs: ").Append(this.FrameMs).Append("\n");
            
            sb.Append("  RtspUrl: ").Append(this.RtspUrl).Append("\n");
            
            sb.Append("  MjpegUrl: ").Append(this.MjpegUrl).Append("\n");
            
            sb.Append("  UserName: ").Append(this.UserName).Append("\n");
            
            sb.Append("  Password: ").Append(this.Password).Append("\n");
            
            sb.Append("  JpegUrl: ").Append(this.JpegUrl).Append("\n");
            
            sb.Append("  Quality: ").Append(this.Quality).Append("\n");
            
            sb.Append("  IsScaled: ").Append(this.IsScaled).Append("\n");
            
            sb.Append("  Resolution: ").Append(this.Resolution).Append("\n");
            
            sb.Append("  DataDomain: ").Append(this.DataDomain).Append("\n");
            
            sb.Append("  PointPrefix: ").Append(this.PointPrefix).Append("\n");
            
            sb.Append("  Id: ").Append(this.Id).Append("\n");
            
            sb.Append("  CameraType: ").Append(this.CameraType).Append("\n");
            
            // Append(object) uses the collection's ToString, which for ObservableCollection gives
            // its type name rather than its items, so the elements are not listed here.
            sb.Append("  Properties: ").Append(this.Properties).Append("\n");
            
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Newtonsoft.Json writes indented output and, because of the DataContract attribute,
            // includes only the DataMember properties, under the names given in those attributes.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // The as cast yields null for a null or non-Camera argument, which the typed overload
            // turns into false.
            return this.Equals(obj as Camera);
        }

        /// <summary>
        /// Returns true if Camera instances are equal
        /// </summary>
        /// <param name="other">Instance of Camera to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(Camera other) {
            if (other == null)
                return false;

            // object.Equals here compares references, so two separate instances holding identical
            // values are not equal, and a result of Copy is never equal to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // The object hash code is tied to the instance, which keeps it consistent with the
            // reference equality above and unchanged when properties are edited.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns values that need no duplication unchanged and duplicates anything else through
        /// its own Copy method; null passes straight through.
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
            // Primitives and enums are values and strings cannot be modified, so returning the
            // same value cannot let a later edit on one instance show up in another.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
        
            // Dynamic binding finds Copy at run time, so a type without an accessible
            // parameterless Copy makes this throw a RuntimeBinderException. CopyFrom passes only
            // bool?, int? and string values, so it never reaches this line.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copies properties from "other" to "this"
        /// </summary>
        /// <param name="other">Other</param>
        public virtual void CopyFrom(Camera other) {
            // other must not be null: reading its first property throws NullReferenceException
            // before anything on this instance changes. Each assignment goes through a setter, so
            // every property whose value differs raises its own PropertyChanged, one after another
            // in this order.
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.Name = CopyProperty(other.Name);
            this.Moniker = CopyProperty(other.Moniker);
            this.Width = CopyProperty(other.Width);
            this.Height = CopyProperty(other.Height);
            this.ScaleWidth = CopyProperty(other.ScaleWidth);
            this.ScaleHeight = CopyProperty(other.ScaleHeight);
            this.PreserveAspectRatio = CopyProperty(other.PreserveAspectRatio);
            this.FrameMs = CopyProperty(other.FrameMs);
            this.RtspUrl = CopyProperty(other.RtspUrl);
            this.MjpegUrl = CopyProperty(other.MjpegUrl);
            this.UserName = CopyProperty(other.UserName);
            this.Password = CopyProperty(other.Password);
            this.JpegUrl = CopyProperty(other.JpegUrl);
            this.Quality = CopyProperty(other.Quality);
            this.IsScaled = CopyProperty(other.IsScaled);
            this.Resolution = CopyProperty(other.Resolution);
            this.DataDomain = CopyProperty(other.DataDomain);
            this.PointPrefix = CopyProperty(other.PointPrefix);
            this.Id = CopyProperty(other.Id);
            this.CameraType = CopyProperty(other.CameraType);
            // The existing collection is kept rather than replaced so that code holding it or
            // listening to its CollectionChanged keeps seeing updates. A new one is made only when
            // none exists yet, as for an instance created by Copy.
            if (this.Properties == null) {
                this.Properties = new ObservableCollection<CameraProperty>();
            }
            // The source items are copied into a list before Clear, because when other is this, or
            // both share one collection, clearing would empty the source first. For example,
            // camera.CopyFrom(camera) with two items keeps both in the list, clears, and adds two
            // copies back.
            var sourceProperties = other.Properties == null ? null : new List<CameraProperty>(other.Properties);
            // Clear raises a single Reset notification, followed below by one Add notification per
            // element; a null source collection leaves this collection empty rather than null.
            this.Properties.Clear();
            if (sourceProperties != null)
            {
                foreach(var p in sourceProperties)
                {
                    // Each element is replaced by the result of its own Copy, so the two cameras
                    // hold separate CameraProperty objects. A null element throws here, after the
                    // collection has already been cleared.
                    this.Properties.Add(p.Copy());
                }
            }
        }

        /// <summary>
        /// Copies the conent of this object into a new instance
        /// </summary>
        /// <returns>Copy of the current object</returns>
        public virtual Camera Copy()
        {
            // A fresh instance has a null Properties collection and no subscribers, so CopyFrom
            // builds a new collection for it and no PropertyChanged handler runs during the copy.
            var copy = new Camera();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Not a data member, so subscriptions are neither serialized nor carried over by Copy or
        /// CopyFrom.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter reports through this method; because it is virtual, a subclass override
        /// that skips the base call stops the event from being raised at all.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read once into a local so that a handler removed on another thread
            // between the null check and the call cannot cause a call on null.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext){
            yield break;
        }
    }
}
