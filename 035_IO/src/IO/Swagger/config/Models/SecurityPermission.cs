using System;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Model for one security permission entry. Equality and hash code come from object, so two
    /// instances with identical field values are still unequal; compare fields explicitly when
    /// matching permissions by content.
    /// </summary>
    public sealed class SecurityPermission : IEquatable<SecurityPermission>
    { 
        /// <summary>
        /// Gets or Sets ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or Sets CategoryID
        /// </summary>
        public string CategoryID { get; set; }

        /// <summary>
        /// Gets or Sets CatName
        /// </summary>
        public string CatName { get; set; }

        /// <summary>
        /// Gets or Sets PermName
        /// </summary>
        public string PermName { get; set; }

        /// <summary>
        /// Gets or Sets CombineType
        /// </summary>
        public string CombineType { get; set; }

        /// <summary>
        /// Gets or Sets DataType
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        public string Description { get; set; }
      
        /// <summary>
        /// Marked obsolete so code prefers the builder, yet kept public and parameterless so
        /// serializers and model binders can still create instances.
        /// </summary>
        [Obsolete]
        public SecurityPermission() { }

        /// <summary>
        /// Takes each value as given with no copying or checks; null is allowed for every field.
        /// </summary>
        private SecurityPermission(string ID, string CategoryID, string CatName, string PermName, string CombineType, string DataType, string Value, string Description)
        {
            this.ID = ID;
            this.CategoryID = CategoryID;
            this.CatName = CatName;
            this.PermName = PermName;
            this.CombineType = CombineType;
            this.DataType = DataType;
            this.Value = Value;
            this.Description = Description;
        }

        public static SecurityPermissionBuilder Builder()
        {
            return new SecurityPermissionBuilder();
        }

        /// <summary>
        /// Starts a builder preloaded with this instance's current values, so a changed copy can be
        /// built without altering this one.
        /// </summary>
        public SecurityPermissionBuilder With()
        {
            return Builder()
                .ID(ID)
                .CategoryID(CategoryID)
                .CatName(CatName)
                .PermName(PermName)
                .CombineType(CombineType)
                .DataType(DataType)
                .Value(Value)
                .Description(Description);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The text form is produced by reflecting over the public properties, so adding or
            // renaming a property changes this output.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Defers to reference equality: a rebuilt copy from With().Build() is not equal to its
            // source.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if SecurityPermission instances are equal
        /// </summary>
        /// <param name="other">Instance of SecurityPermission to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SecurityPermission other)
        {
            // Casting to object routes to the override above instead of recursing into this
            // overload.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals; both are reference based, so instances used as
            // dictionary keys match only themselves.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns true if SecurityPermission instances are equal
        /// </summary>
        /// <param name="left">Instance of SecurityPermission to be compared</param>
        /// <param name="right">Instance of SecurityPermission to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(SecurityPermission left, SecurityPermission right)
        {
            // The static object.Equals handles null on either side, so comparing against null
            // never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if SecurityPermission instances are not equal
        /// </summary>
        /// <param name="left">Instance of SecurityPermission to be compared</param>
        /// <param name="right">Instance of SecurityPermission to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(SecurityPermission left, SecurityPermission right)
        {
            return !Equals(left, right);
        }

        public sealed class SecurityPermissionBuilder
        {
            private string _ID;
            private string _CategoryID;
            private string _CatName;
            private string _PermName;
            private string _CombineType;
            private string _DataType;
            private string _Value;
            private string _Description;

            /// <summary>
            /// Internal, so outside this assembly a builder is only obtained through Builder() or
            /// With().
            /// </summary>
            internal SecurityPermissionBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public SecurityPermissionBuilder ID(string value)
            {
                _ID = value;
                return this;
            }

            public SecurityPermissionBuilder CategoryID(string value)
            {
                _CategoryID = value;
                return this;
            }

            public SecurityPermissionBuilder CatName(string value)
            {
                _CatName = value;
                return this;
            }

            public SecurityPermissionBuilder PermName(string value)
            {
                _PermName = value;
                return this;
            }

            public SecurityPermissionBuilder CombineType(string value)
            {
                _CombineType = value;
                return this;
            }

            public SecurityPermissionBuilder DataType(string value)
            {
                _DataType = value;
                return this;
            }

            public SecurityPermissionBuilder Value(string value)
            {
                _Value = value;
                return this;
            }
            
            public SecurityPermissionBuilder Description(string value)
            {
                _Description = value;
                return this;
            }
            
            public SecurityPermission Build()
            {
                // Validate performs no checks, so Build accepts any combination of values,
                // including all nulls.
                Validate();
                return new SecurityPermission(_ID, _CategoryID, _CatName, _PermName, _CombineType, _DataType, _Value, _Description);
            }

            private void Validate()
            {
            }
        }
    }
}
