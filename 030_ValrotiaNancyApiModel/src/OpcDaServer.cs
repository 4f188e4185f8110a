using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
	/// <summary>
	/// OPC DA 표준 서버 정보 정의
	/// </summary>
	[DataContract]
	public class OpcDaServer : IEquatable<OpcDaServer>, IValidatableObject, INotifyPropertyChanged {
		/// <summary>
		/// Backing fields are not data members. Only the properties are serialized, under their
		/// DataMember names.
		/// </summary>
		private string _Url;
		private string _Appid;
		private string _Name;
		private string _Guid;
		
		public OpcDaServer(){
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OpcDaServer" /> class 
		/// </summary>
		/// <param name="Url">Url.</param>
		/// <param name="Appid">Appid.</param>
		/// <param name="Name">Name.</param>
		/// <param name="Guid">Guid.</param>
		public OpcDaServer(string Url = null, string Appid = null, string Name = null, string Guid = null){
			// These assignments go through the setters, but no handler can be attached yet, so
			// these change events reach no one.
			this.Url = Url;
			this.Appid = Appid;
			this.Name = Name;
			this.Guid = Guid;
		}
		
		/// <summary>
		/// [OPC DA URL 서버 URL](http://www.matrikonopc.com/support/auto-naming.aspx) 참조. 형식: opcda://(hostname|localhost)[:서버 포트 번호,OPCEnum 서버포트 번호, 기본 135]/서버ProgID(예: Demo.DataAccessServer)/GUID(예:{~~}) 규칙 따름
		/// </summary>
		/// <value>[OPC DA URL 서버 URL](http://www.matrikonopc.com/support/auto-naming.aspx) 참조. 형식: opcda://(hostname|localhost)[:서버 포트 번호,OPCEnum 서버포트 번호, 기본 135]/서버ProgID(예: Demo.DataAccessServer)/GUID(예:{~~}) 규칙 따름</value>
		[DataMember(Name="Url", EmitDefaultValue=false)]
		public string Url {
			get { return _Url;}
			set {
				// The comparison is ordinal and case-sensitive. URLs that differ only in letter
				// case still count as a change and raise an event.
				if (string.Equals(_Url, value))
					return;
				_Url = value;
				OnPropertyChanged("Url");
			}
		}

		/// <summary>
		/// [Ttext(https://msdn.microsoft.com/ko-kr/library/windows/desktop/ms686952(v=vs.85).aspx) 참조. 형식: {GUID값} GUID값}
		/// </summary>
		/// <value>[Ttext(https://msdn.microsoft.com/ko-kr/library/windows/desktop/ms686952(v=vs.85).aspx) 참조. 형식: {GUID값} GUID값}</value>
		[DataMember(Name="Appid", EmitDefaultValue=false)]
		public string Appid {
			get { return _Appid;}
			set {
				if (string.Equals(_Appid, value))
					return;
				_Appid = value;
				OnPropertyChanged("Appid");
			}
		}

		/// <summary>
		/// 서버 프로그램 이름
		/// </summary>
		/// <value>서버 프로그램 이름</value>
		[DataMember(Name="Name", EmitDefaultValue=false)]
		public string Name {
			get { return _Name;}
			set {
				if (string.Equals(_Name, value))
					return;
				_Name = value;
				OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// [GUID 설명 참조](https://msdn.microsoft.com/ko-kr/library/windows/desktop/ms682289(v=vs.85).aspx#guids_and_file_name_extensions), 형식 : {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, 서버유틸(opcenumproxy.exe)로 확인된 서버 목록에 대해 자동 확인됨
		/// </summary>
		/// <value>[GUID 설명 참조](https://msdn.microsoft.com/ko-kr/library/windows/desktop/ms682289(v=vs.85).aspx#guids_and_file_name_extensions), 형식 : {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, 서버유틸(opcenumproxy.exe)로 확인된 서버 목록에 대해 자동 확인됨</value>
		[DataMember(Name="Guid", EmitDefaultValue=false)]
		public string Guid {
			// Inside this class the name Guid refers to this property, so the System.Guid type
			// must be written out in full here.
			get { return _Guid;}
			set {
				if (string.Equals(_Guid, value))
					return;
				_Guid = value;
				OnPropertyChanged("Guid");
			}
		}
		
		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.Append("class OpcDaServer {\n");
			sb.Append("  Url: ").Append(Url).Append("\n");
			sb.Append("  Appid: ").Append(Appid).Append("\n");
			sb.Append("  Name: ").Append(Name).Append("\n");
			sb.Append("  Guid: ").Append(Guid).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}
		
		/// <summary>
		/// Gets the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson() {
			// Null members are omitted because of EmitDefaultValue=false. Key names come from the
			// DataMember attributes.
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}
		
		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
			return Equals(obj as OpcDaServer);
		}

		/// <summary>
		/// Returns true if OpcDaServer instances are equal
		/// </summary>
		/// <param name="other">Instance of OpcDaServer to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(OpcDaServer other) {
			if (other == null)
				return false;
				
			// base.Equals is reference equality, so two servers with identical values are not
			// equal, and a copy never equals its source.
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
	
			// Every member copied in this class is a string, so each call returns here.
			if(t.IsPrimitive || t.IsEnum || t == typeof(string))
				return other;
	
	        dynamic o = (dynamic) other;
	        return (T) o.Copy();
		}
		
		/// <summary>
		/// Copy values from another instance
		/// </summary>
		public virtual void CopyFrom(OpcDaServer other) {
			// other must not be null. The copy shares the source's string instances, which cannot
			// change.
			Url = CopyProperty(other.Url);
			Appid = CopyProperty(other.Appid);
			Name = CopyProperty(other.Name);
			Guid = CopyProperty(other.Guid);
		}
		
		/// <summary>
		/// Creates a copy of this instance
		/// </summary>
		public virtual OpcDaServer Copy() {
			// Handlers on the source are not copied, so the new instance starts without
			// subscribers.
			var copy = new OpcDaServer();
			copy.CopyFrom(this);
			return copy;
		}


		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			// The local copy keeps the null check and the invocation on the same delegate, even if
			// a handler is removed in between.
			var x = PropertyChanged;
			if(x != null)
				x(this, new PropertyChangedEventArgs(propertyName));
		}
		
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is checked here, so validation always reports no errors.
            yield break;		
        }
	}
}
