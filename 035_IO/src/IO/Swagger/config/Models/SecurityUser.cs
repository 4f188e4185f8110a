using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Model for a user account and its group memberships. Comparison is by reference, like the
    /// other models here.
    /// </summary>
    public sealed class SecurityUser : IEquatable<SecurityUser>
    { 
        /// <summary>
        /// Gets or Sets ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or Sets IsSpecial
        /// </summary>
        public bool? IsSpecial { get; set; }

        /// <summary>
        /// Gets or Sets LoginCount
        /// </summary>
        public int? LoginCount { get; set; }

        /// <summary>
        /// Gets or Sets Groups
        /// </summary>
        public List<SecurityUserGroupMembership> Groups { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public SecurityUser() { }

        private SecurityUser(string ID, string UserName, string Password, bool? IsSpecial, int? LoginCount, List<SecurityUserGroupMembership> Groups)
        {
            this.ID = ID;
            this.UserName = UserName;
            this.Password = Password;
            this.IsSpecial = IsSpecial;
            this.LoginCount = LoginCount;
            // Stores the caller's list reference itself, so later changes to that list show up in
            // this user.
            this.Groups = Groups;
        }

        public static SecurityUserBuilder Builder()
        {
            return new SecurityUserBuilder();
        }

        /// <summary>
        /// The Groups list is passed by reference, so the copy and this user share one list;
        /// replace the list rather than editing it to keep them apart.
        /// </summary>
        public SecurityUserBuilder With()
        {
            return Builder()
                .ID(ID)
                .UserName(UserName)
                .Password(Password)
                .IsSpecial(IsSpecial)
                .LoginCount(LoginCount)
                .Groups(Groups);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Reflects over all public properties, so Password appears in this text form as well.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Reference equality: two users with the same ID are unequal unless they are the same
            // instance.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if SecurityUser instances are equal
        /// </summary>
        /// <param name="other">Instance of SecurityUser to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SecurityUser other)
        {
            // Casting to object avoids calling this overload recursively.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns true if SecurityUser instances are equal
        /// </summary>
        /// <param name="left">Instance of SecurityUser to be compared</param>
        /// <param name="right">Instance of SecurityUser to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(SecurityUser left, SecurityUser right)
        {
            // The static object.Equals tolerates null operands.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if SecurityUser instances are not equal
        /// </summary>
        /// <param name="left">Instance of SecurityUser to be compared</param>
        /// <param name="right">Instance of SecurityUser to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(SecurityUser left, SecurityUser right)
        {
            return !Equals(left, right);
        }

        public sealed class SecurityUserBuilder
        {
            private string _ID;
            private string _UserName;
            private string _Password;
            private bool? _IsSpecial;
            private int? _LoginCount;
            private List<SecurityUserGroupMembership> _Groups;

            internal SecurityUserBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public SecurityUserBuilder ID(string value)
            {
                _ID = value;
                return this;
            }

            public SecurityUserBuilder UserName(string value)
            {
                _UserName = value;
                return this;
            }

            public SecurityUserBuilder Password(string value)
            {
                _Password = value;
                return this;
            }

            public SecurityUserBuilder IsSpecial(bool? value)
            {
                _IsSpecial = value;
                return this;
            }

            public SecurityUserBuilder LoginCount(int? value)
            {
                _LoginCount = value;
                return this;
            }

            public SecurityUserBuilder Groups(List<SecurityUserGroupMembership> value)
            {
                _Groups = value;
                return this;
            }
            
            public SecurityUser Build()
            {
                // No validation is done; IsSpecial and LoginCount may stay null, meaning unset.
                Validate();
                return new SecurityUser(_ID, _UserName, _Password, _IsSpecial, _LoginCount, _Groups);
            }

            private void Validate()
            {
            }
        }
    }
}
