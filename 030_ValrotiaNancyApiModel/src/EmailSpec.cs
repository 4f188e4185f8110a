/*
 * Holds seven optional strings as a data contract that Json.NET or a DataContract serializer reads
 * and writes by member name. Every assignment, whether from the constructor, CopyFrom or caller
 * code, goes through a setter that stores the value only when its contents differ and then raises
 * PropertyChanged. Copy makes an empty instance and fills it through CopyFrom, and because every
 * member is an immutable string, the copy shares the source's string references. Equality and hash
 * codes are those of object, and validation never reports an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Text;

namespace Valrotia.NancyApi.Model
{
    [DataContract]
    public partial class EmailSpec : IEquatable<EmailSpec>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// All seven backing fields start null, which serialization leaves out and ToString prints
        /// as nothing after the label.
        /// </summary>
        private string __Attachment = null;
        
        private string __Recipients = null;
        
        private string __SrcFile = null;
        
        private string __SrcText = null;
        
        private string __SrcType = null;
        
        private string __Subject = null;
        
        private string __Type = null;

        /// <summary>
        /// Leaves all seven strings null; a call with no arguments binds here, not to the
        /// all-optional constructor.
        /// </summary>
        public EmailSpec(){}

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailSpec" /> class.
        /// </summary>
        /// <param name="Attachment">Attachment.</param>
        /// <param name="Recipients">Recipients.</param>
        /// <param name="SrcFile">SrcFile.</param>
        /// <param name="SrcText">SrcText.</param>
        /// <param name="SrcType">SrcType.</param>
        /// <param name="Subject">Subject.</param>
        /// <param name="Type">Type.</param>
        public EmailSpec(string Attachment = null, string Recipients = null, string SrcFile = null, string SrcText = null, string SrcType = null, string Subject = null, string Type = null)
        {
            // Arguments go through the setters: a null argument matches the null field and raises
            // nothing, and the event has no subscribers yet in any case.
            this.Attachment = Attachment;
            this.Recipients = Recipients;
            this.SrcFile = SrcFile;
            this.SrcText = SrcText;
            this.SrcType = SrcType;
            this.Subject = Subject;
            this.Type = Type;
        }

        
        /// <summary>
        /// Gets or Sets Attachment
        /// </summary>
        [DataMember(Name = "Attachment", EmitDefaultValue = false)]
        public string Attachment { 
            // With EmitDefaultValue false a null Attachment is left out of serialized output, but
            // an empty string is still written, since only null is the default for string.
            get { return __Attachment; }
            set
            {
                // Compares string contents, not references: replacing "a.txt" with another "a.txt"
                // instance stores nothing and raises no event, while changing from null to ""
                // counts as a change.
                if (__Attachment != value)
                {
                    __Attachment = value;
                    OnPropertyChanged("Attachment");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Recipients
        /// </summary>
        [DataMember(Name = "Recipients", EmitDefaultValue = false)]
        public string Recipients { 
            get { return __Recipients; }
            set
            {
                if (__Recipients != value)
                {
                    __Recipients = value;
                    OnPropertyChanged("Recipients");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SrcFile
        /// </summary>
        [DataMember(Name = "SrcFile", EmitDefaultValue = false)]
        public string SrcFile { 
            get { return __SrcFile; }
            set
            {
                if (__SrcFile != value)
                {
                    __SrcFile = value;
                    OnPropertyChanged("SrcFile");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SrcText
        /// </summary>
        [DataMember(Name = "SrcText", EmitDefaultValue = false)]
        public string SrcText { 
            get { return __SrcText; }
            set
            {
                // SrcFile, SrcText and SrcType are set independently; the class neither requires
                // one source to be present nor checks SrcType against them.
                if (__SrcText != value)
                {
                    __SrcText = value;
                    OnPropertyChanged("SrcText");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SrcType
        /// </summary>
        [DataMember(Name = "SrcType", EmitDefaultValue = false)]
        public string SrcType { 
            get { return __SrcType; }
            set
            {
                if (__SrcType != value)
                {
                    __SrcType = value;
                    OnPropertyChanged("SrcType");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Subject
        /// </summary>
        [DataMember(Name = "Subject", EmitDefaultValue = false)]
        public string Subject { 
            get { return __Subject; }
            set
            {
                if (__Subject != value)
                {
                    __Subject = value;
                    OnPropertyChanged("Subject");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string Type { 
            get { return __Type; }
            set
            {
                if (__Type != value)
                {
                    __Type = value;
                    OnPropertyChanged("Type");
                    
                }
            }
        }
        

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each label is followed by the raw value, or by nothing when null; for example,
            // Subject "Hi" with all else unset gives "  Subject: Hi" among six empty labels.
            var sb = new StringBuilder();
            sb.Append("class EmailSpec {\n");
            sb.Append("  Attachment: ").Append(Attachment).Append("\n");
            sb.Append("  Recipients: ").Append(Recipients).Append("\n");
            sb.Append("  SrcFile: ").Append(SrcFile).Append("\n");
            sb.Append("  SrcText: ").Append(SrcText).Append("\n");
            sb.Append("  SrcType: ").Append(SrcType).Append("\n");
            sb.Append("  Subject: ").Append(Subject).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
        // Json.NET writes only the DataMember properties, under their Name, skips the null ones
        // and leaves out the PropertyChanged event.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns any non-EmailSpec object into null, which the typed overload
            // answers with false.
            return Equals(obj as EmailSpec);
        }
        /// <summary>
        /// Returns true if EmailSpec instances are equal
        /// </summary>
        /// <param name="other">Instance of EmailSpec to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EmailSpec other)
        {
            if (other == null)
                return false;

            // base is object, so two distinct instances with identical strings are unequal; only
            // the same reference is equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, consistent with the reference equality above and unchanged by
            // property updates.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null and strings as they are, since sharing an immutable string is as good as
        /// copying it, and would clone any other type through a Copy method resolved at runtime,
        /// throwing RuntimeBinderException if none exists.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if(other == null) return other;

            var type = other.GetType();
            if(Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Replaces each property with other's value through the setters, raising PropertyChanged
        /// for each one that differs; a null other throws NullReferenceException on the first read.
        /// </summary>
        public virtual void CopyFrom(EmailSpec other)
        {
            
            this.Attachment = CopyProperty(other.Attachment);
            
            this.Recipients = CopyProperty(other.Recipients);
            
            this.SrcFile = CopyProperty(other.SrcFile);
            
            this.SrcText = CopyProperty(other.SrcText);
            
            this.SrcType = CopyProperty(other.SrcType);
            
            this.Subject = CopyProperty(other.Subject);
            
            this.Type = CopyProperty(other.Type);
        }

        /// <summary>
        /// The new instance shares the source's strings and has no subscribers while it is filled;
        /// Equals still reports it unequal to the source because equality compares references.
        /// </summary>
        public virtual EmailSpec Copy()
        {
            var copiedEmailSpec = new EmailSpec();
            copiedEmailSpec.CopyFrom(this);
            return copiedEmailSpec;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the event into a local first so that a handler removed on another thread after the
        /// null check cannot cause a null delegate call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Explicit implementation, reached only through IValidatableObject; it yields nothing, so
        /// every EmailSpec validates, even one with no recipients or subject.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
        
    }
}
