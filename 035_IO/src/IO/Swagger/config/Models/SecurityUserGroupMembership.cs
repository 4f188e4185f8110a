using System;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Links a user to a group for the interface. Comparison is by reference, so duplicate entries
    /// with the same IDs are not detected by Equals.
    /// </summary>
    public sealed class SecurityUserGroupMembership : IEquatable<SecurityUserGroupMembership>
    { 
        /// <summary>
        /// Gets or Sets GroupName
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or Sets GroupID
        /// </summary>
        public string GroupID { get; set; }

        /// <summary>
        /// Gets or Sets UserID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// Gets or Sets IsSelected
        /// </summary>
        public bool? IsSelected { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public SecurityUserGroupMembership() { }

        private SecurityUserGroupMembership(string GroupName, string GroupID, string UserID, bool? IsSelected)
        {
            this.GroupName = GroupName;
            this.GroupID = GroupID;
            this.UserID = UserID;
            this.IsSelected = IsSelected;
        }

        public static SecurityUserGroupMembershipBuilder Builder()
        {
            return new SecurityUserGroupMembershipBuilder();
        }

        /// <summary>
        /// Returns a builder seeded with every current field so a variant can be built without
        /// changing this instance.
        /// </summary>
        public SecurityUserGroupMembershipBuilder With()
        {
            return Builder()
                .GroupName(GroupName)
                .GroupID(GroupID)
                .UserID(UserID)
                .IsSelected(IsSelected);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Text form is built from the public properties by reflection.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Reference equality, kept in step with GetHashCode.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if SecurityUserGroupMembership instances are equal
        /// </summary>
        /// <param name="other">Instance of SecurityUserGroupMembership to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SecurityUserGroupMembership other)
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
        /// Returns true if SecurityUserGroupMembership instances are equal
        /// </summary>
        /// <param name="left">Instance of SecurityUserGroupMembership to be compared</param>
        /// <param name="right">Instance of SecurityUserGroupMembership to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(SecurityUserGroupMembership left, SecurityUserGroupMembership right)
        {
            // Handles null on either side without throwing.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if SecurityUserGroupMembership instances are not equal
        /// </summary>
        /// <param name="left">Instance of SecurityUserGroupMembership to be compared</param>
        /// <param name="right">Instance of SecurityUserGroupMembership to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(SecurityUserGroupMembership left, SecurityUserGroupMembership right)
        {
            return !Equals(left, right);
        }

        public sealed class SecurityUserGroupMembershipBuilder
        {
            private string _GroupName;
            private string _GroupID;
            private string _UserID;
            private bool? _IsSelected;

            internal SecurityUserGroupMembershipBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public SecurityUserGroupMembershipBuilder GroupName(string value)
            {
                _GroupName = value;
                return this;
            }

            public SecurityUserGroupMembershipBuilder GroupID(string value)
            {
                _GroupID = value;
                return this;
            }

            public SecurityUserGroupMembershipBuilder UserID(string value)
            {
                _UserID = value;
                return this;
            }

            public SecurityUserGroupMembershipBuilder IsSelected(bool? value)
            {
                _IsSelected = value;
                return this;
            }
            
            public SecurityUserGroupMembership Build()
            {
                Validate();
                // Fields pass through unchecked; IsSelected may be null.
                return new SecurityUserGroupMembership(_GroupName, _GroupID, _UserID, _IsSelected);
            }

            private void Validate()
            {
            }
        }
    }
}
