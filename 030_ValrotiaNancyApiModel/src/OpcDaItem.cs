using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
	/// <summary>
	/// OPC DA Item Definition
	/// </summary>
	[DataContract]
	public class OpcDaItem : IEquatable<OpcDaItem>, IValidatableObject, INotifyPropertyChanged {
		/// <summary>
		/// Backing fields carry no DataMember attribute, so only the properties below are
		/// serialized, under their DataMember names.
		/// </summary>
		private string _ParentLabel;
		private int? _Flags;
		private int? _PropId;
		private string _ItemName;
		private bool? _WriteTo;
		private string _PointName;
		private ObservableCollection<string> _Path;
		
		/// <summary>
		/// Calling new OpcDaItem() with no arguments binds here, because C# prefers the overload
		/// that needs no omitted optional parameters.
		/// </summary>
		public OpcDaItem(){
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OpcDaItem" /> class 
		/// </summary>
		/// <param name="ParentLabel">ParentLabel.</param>
		/// <param name="Flags">Flags.</param>
		/// <param name="PropId">PropId.</param>
		/// <param name="ItemName">ItemName.</param>
		/// <param name="WriteTo">WriteTo.</param>
		/// <param name="PointName">PointName.</param>
		/// <param name="Path">Path.</param>
		public OpcDaItem(string ParentLabel = null, int? Flags = null, int? PropId = null, string ItemName = null, bool? WriteTo = null, string PointName = null, ObservableCollection<string> Path = null){
			// These assignments go through the property setters, but a new instance has no
			// subscribers yet, so no handler sees these change events.
			this.ParentLabel = ParentLabel;
			this.Flags = Flags;
			this.PropId = PropId;
			this.ItemName = ItemName;
			this.WriteTo = WriteTo;
			this.PointName = PointName;
			this.Path = Path;
		}
		
		/// <summary>
		/// Gets or Sets ParentLabel.
		/// </summary>
		[DataMember(Name="ParentLabel", EmitDefaultValue=false)]
		public string ParentLabel {
			get { return _ParentLabel;}
			set {
				// The comparison is ordinal and case-sensitive. Setting the same text again raises
				// no change event.
				if (string.Equals(_ParentLabel, value))
					return;
				_ParentLabel = value;
				OnPropertyChanged("ParentLabel");
			}
		}

		/// <summary>
		/// Gets or Sets Flags.
		/// </summary>
		[DataMember(Name="Flags", EmitDefaultValue=false)]
		public int? Flags {
			get { return _Flags;}
			set {
				if (Equals(_Flags, value))
					return;
				_Flags = value;
				OnPropertyChanged("Flags");
			}
		}

		/// <summary>
		/// Gets or Sets PropId.
		/// </summary>
		[DataMember(Name="PropId", EmitDefaultValue=false)]
		public int? PropId {
			get { return _PropId;}
			set {
				if (Equals(_PropId, value))
					return;
				_PropId = value;
				OnPropertyChanged("PropId");
			}
		}

		/// <summary>
		/// Gets or Sets ItemName.
		/// </summary>
		[DataMember(Name="ItemName", EmitDefaultValue=false)]
		public string ItemName {
			get { return _ItemName;}
			set {
				if (string.Equals(_ItemName, value))
					return;
				_ItemName = value;
				OnPropertyChanged("ItemName");
			}
		}

		/// <summary>
		/// Gets or Sets WriteTo.
		/// </summary>
		[DataMember(Name="WriteTo", EmitDefaultValue=false)]
		public bool? WriteTo {
			get { return _WriteTo;}
			set {
				if (Equals(_WriteTo, value))
					return;
				_WriteTo = value;
				OnPropertyChanged("WriteTo");
			}
		}

		/// <summary>
		/// Gets or Sets PointName.
		/// </summary>
		[DataMember(Name="PointName", EmitDefaultValue=false)]
		public string PointName {
			get { return _PointName;}
			set {
				if (string.Equals(_PointName, value))
					return;
				_PointName = value;
				OnPropertyChanged("PointName");
			}
		}

		/// <summary>
		/// Gets or Sets Path.
		/// </summary>
		[DataMember(Name="Path", EmitDefaultValue=false)]
		public ObservableCollection<string> Path {
			get { return _Path;}
			set {
				// This compares collection references, not contents. A different collection with
				// the same items still raises a change, and edits inside the current collection
				// never raise one here.
				if (Equals(_Path, value))
					return;
				_Path = value;
				OnPropertyChanged("Path");
			}
		}
		
		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.Append("class OpcDaItem {\n");
			sb.Append("  ParentLabel: ").Append(ParentLabel).Append("\n");
			// A null nullable value appends nothing, which leaves the label followed by an empty
			// value.
			sb.Append("  Flags: ").Append(Flags).Append("\n");
			sb.Append("  PropId: ").Append(PropId).Append("\n");
			sb.Append("  ItemName: ").Append(ItemName).Append("\n");
			sb.Append("  WriteTo: ").Append(WriteTo).Append("\n");
			sb.Append("  PointName: ").Append(PointName).Append("\n");
			// Append(object) writes the collection's own ToString result, not its items.
			sb.Append("  Path: ").Append(Path).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}
		
		/// <summary>
		/// Gets the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson() {
			// Newtonsoft.Json honours the DataContract attributes. Null properties are left out
			// because of EmitDefaultValue=false, and the event is not written.
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}
		
		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
			return Equals(obj as OpcDaItem);
		}

		/// <summary>
		/// Returns true if OpcDaItem instances are equal
		/// </summary>
		/// <param name="other">Instance of OpcDaItem to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(OpcDaItem other) {
			if (other == null)
				return false;
				
			// base.Equals compares references, so a Copy() never equals its source. GetHashCode
			// follows the same rule.
			return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		
		private T CopyProperty<T>(T other) {
			if(other == null)
				return other;
				
			var t = other.GetType();
			var u = Nullable.GetUnderlyingType(t);
			if(u != null) 
				t = u;
	
			// Strings, primitives and enums are immutable, so returning the same value is already
			// a full copy.
			if(t.IsPrimitive || t.IsEnum || t == typeof(string))
				return other;
	
	        // Any other type must have a Copy() method at run time, or this dynamic call throws.
	        // Every member copied in this class is a string, int? or bool?, so each call returns
	        // before reaching this point.
	        dynamic o = (dynamic) other;
	        return (T) o.Copy();
		}
		
		/// <summary>
		/// Copy values from another instance
		/// </summary>
		public virtual void CopyFrom(OpcDaItem other) {
			// other must not be null. Each assignment raises a change event on this instance only
			// when the value differs.
			ParentLabel = CopyProperty(other.ParentLabel);
			Flags = CopyProperty(other.Flags);
			PropId = CopyProperty(other.PropId);
			ItemName = CopyProperty(other.ItemName);
			WriteTo = CopyProperty(other.WriteTo);
			PointName = CopyProperty(other.PointName);
			
			// The existing collection is reused and refilled, so handlers attached to it keep
			// working and the two instances never share one list. For example, a source of
			// ["a","b"] and a target of ["x"] gives one Reset notification, then two Add
			// notifications.
			var xPath = Path;
			if(xPath == null)
				Path = xPath = new ObservableCollection<string>();
			// When other.Path is null, this Path ends as an empty collection, not null.
			xPath.Clear();
			if(other.Path != null)
				foreach(var x in other.Path){
					xPath.Add(x);
				}
		}
		
		/// <summary>
		/// Creates a copy of this instance
		/// </summary>
		public virtual OpcDaItem Copy() {
			// Handlers on the source are not carried over, so the new instance starts with none.
			var copy = new OpcDaItem();
			copy.CopyFrom(this);
			return copy;
		}


		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			// Reading the delegate once makes the null check and the call use the same handler
			// list, even if a handler is removed in between.
			var x = PropertyChanged;
			if(x != null)
				x(this, new PropertyChangedEventArgs(propertyName));
		}
		
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No rules are checked, so validation always succeeds.
            yield break;		
        }
	}
}
