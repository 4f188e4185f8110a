/*
 * Models a security user with an identity, a user name, a password, a special flag, a login
 * counter and an observable list of group memberships. It is serialized by data contract, and each
 * setter raises PropertyChanged on a change. Scalar values copy as in the other model types.
 * CopyFrom, however, rebuilds the Groups list item by item using each membership's own Copy, so a
 * copied user does not share membership objects with its source. Equality is by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
    [DataContract]
    public class SecurityUser : IEquatable<SecurityUser>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        private string _ID;
        private string _UserName;
        private string _Password;
        private bool? _IsSpecial;
        private int? _LoginCount;
        /// <summary>
        /// The collection is held by reference. Adding to or removing from it raises the
        /// collection's own events, not a "Groups" PropertyChanged on the user.
        /// </summary>
        private ObservableCollection<SecurityUserGroupMembership> _Groups;

        public SecurityUser() { }
        /// <summary>
        /// The Groups argument is stored as the same collection object, not copied, so changes the
        /// caller makes to it later show up in this user.
        /// </summary>
        public SecurityUser(string ID = default(string), string UserName = default(string), string Password = default(string), bool? IsSpecial = default(bool?), int? LoginCount = default(int?), ObservableCollection<SecurityUserGroupMembership> Groups = default(ObservableCollection<SecurityUserGroupMembership>))
        {
            this.ID = ID;
            this.UserName = UserName;
            this.Password = Password;
            this.IsSpecial = IsSpecial;
            this.LoginCount = LoginCount;
            this.Groups = Groups;
        }
        
        [DataMember(Name="ID", EmitDefaultValue=false)]
        public string ID
        {
            get { return _ID; }
            set
            {
                if (string.Equals(_ID, value, StringComparison.Ordinal))
                    return;
                _ID = value;
                OnPropertyChanged("ID");
            }
        }
        
        [DataMember(Name="UserName", EmitDefaultValue=false)]
        public string UserName
        {
            get { return _UserName; }
            set
            {
                if (string.Equals(_UserName, value, StringComparison.Ordinal))
                    return;
                _UserName = value;
                OnPropertyChanged("UserName");
            }
        }
        
        [DataMember(Name="Password", EmitDefaultValue=false)]
        public string Password
        {
            get { return _Password; }
            set
            {
                if (string.Equals(_Password, value, StringComparison.Ordinal))
                    return;
                _Password = value;
                OnPropertyChanged("Password");
            }
        }
        
        [DataMember(Name="IsSpecial", EmitDefaultValue=false)]
        public bool? IsSpecial
        {
            get { return _IsSpecial; }
            set
            {
                if (Equals(_IsSpecial, value))
                    return;
                _IsSpecial = value;
                OnPropertyChanged("IsSpecial");
            }
        }
        
        [DataMember(Name="LoginCount", EmitDefaultValue=false)]
        public int? LoginCount
        {
            get { return _LoginCount; }
            set
            {
                // Compares the nullable counts as values: 3 against 3 is no change, and null
                // against 0 is a change.
                if (Equals(_LoginCount, value))
                    return;
                _LoginCount = value;
                OnPropertyChanged("LoginCount");
            }
        }
        
        [DataMember(Name="Groups", EmitDefaultValue=false)]
        public ObservableCollection<SecurityUserGroupMembership> Groups
        {
            get { return _Groups; }
            set
            {
                // ObservableCollection inherits reference Equals, so only assigning a different
                // collection object counts as a change. A second list with the same items still
                // counts as one.
                if (Equals(_Groups, value))
                    return;
                _Groups = value;
                OnPropertyChanged("Groups");
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SecurityUser {\n");
            sb.Append("  ID: ").Append(ID).Append("\n");
            sb.Append("  UserName: ").Append(UserName).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("  IsSpecial: ").Append(IsSpecial).Append("\n");
            sb.Append("  LoginCount: ").Append(LoginCount).Append("\n");
            // Appending the collection writes its type name rather than the memberships inside it.
            sb.Append("  Groups: ").Append(Groups).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityUser);
        }

        /// <summary>
        /// Reference identity only: a user and its Copy() never compare equal.
        /// </summary>
        public virtual bool Equals(SecurityUser other)
        {
            if (other == null) { return false; }
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The nullable scalars box to their underlying bool or int and return at the primitive
        /// check. Only non-primitive values would reach the dynamic Copy call.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if ((object)other == null) { return other; }
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) { type = Nullable.GetUnderlyingType(type); }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) { return other; }
            return (T)(other as dynamic).Copy();
        }

        /// <summary>
        /// Scalars are assigned first and the list is rebuilt last. Every scalar that differs
        /// raises its own PropertyChanged.
        /// </summary>
        public virtual void CopyFrom(SecurityUser other)
        {
            ID = CopyProperty(other.ID);
            UserName = CopyProperty(other.UserName);
            Password = CopyProperty(other.Password);
            IsSpecial = CopyProperty(other.IsSpecial);
            LoginCount = CopyProperty(other.LoginCount);
            // The existing collection instance is kept and cleared, so anything bound to it sees a
            // Reset followed by Adds. A new collection, and a "Groups" notification, appear only
            // when Groups was null. For example, a target holding 3 memberships that copies from a
            // source with 2 ends with 2 copies in the same collection object.
            Groups = Groups ?? new ObservableCollection<SecurityUserGroupMembership>(); Groups.Clear();
            // A null source list leaves this user with an empty list, not null. Each membership is
            // copied through its own Copy method, so a null entry in the source list throws.
            if (other.Groups != null) { foreach (var item in other.Groups) { Groups.Add(item.Copy()); } }
        }

        /// <summary>
        /// Because CopyFrom creates the collection when it is null, a copy always has a non-null
        /// Groups, even when the source's Groups is null.
        /// </summary>
        public virtual SecurityUser Copy()
        {
            var copy = new SecurityUser();
            copy.CopyFrom(this);
            return copy;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null) { handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        }
        /// <summary>
        /// Yields no results, so this user never reports a validation error of its own.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
