using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// One settings entry shown in the configuration interface. Equality is by reference, so
    /// lookups by Name must compare the field rather than the instance.
    /// </summary>
    public sealed class SettingsProperty : IEquatable<SettingsProperty>
    { 
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Category
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or Sets SortOrder
        /// </summary>
        public int? SortOrder { get; set; }

        /// <summary>
        /// Gets or Sets Placeholder
        /// </summary>
        public string Placeholder { get; set; }

        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        public AspPropertyData Data { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets EnumType
        /// </summary>
        public string EnumType { get; set; }

        /// <summary>
        /// Gets or Sets EnumValues
        /// </summary>
        public List<string> EnumValues { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public SettingsProperty() { }

        /// <summary>
        /// Data and EnumValues are stored by reference, not copied.
        /// </summary>
        private SettingsProperty(string Name, string Category, int? SortOrder, string Placeholder, string Label, string Value, AspPropertyData Data, string Type, string EnumType, List<string> EnumValues)
        {
            this.Name = Name;
            this.Category = Category;
            this.SortOrder = SortOrder;
            this.Placeholder = Placeholder;
            this.Label = Label;
            this.Value = Value;
            this.Data = Data;
            this.Type = Type;
            this.EnumType = EnumType;
            this.EnumValues = EnumValues;
        }

        public static SettingsPropertyBuilder Builder()
        {
            return new SettingsPropertyBuilder();
        }

        /// <summary>
        /// The Data object and the EnumValues list are shared with the builder, and so with any
        /// copy built from it; editing either affects both instances.
        /// </summary>
        public SettingsPropertyBuilder With()
        {
            return Builder()
                .Name(Name)
                .Category(Category)
                .SortOrder(SortOrder)
                .Placeholder(Placeholder)
                .Label(Label)
                .Value(Value)
                .Data(Data)
                .Type(Type)
                .EnumType(EnumType)
                .EnumValues(EnumValues);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Reflects over the public properties, including the nested Data object.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Reference equality, matching GetHashCode.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if SettingsProperty instances are equal
        /// </summary>
        /// <param name="other">Instance of SettingsProperty to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SettingsProperty other)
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
        /// Returns true if SettingsProperty instances are equal
        /// </summary>
        /// <param name="left">Instance of SettingsProperty to be compared</param>
        /// <param name="right">Instance of SettingsProperty to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(SettingsProperty left, SettingsProperty right)
        {
            // The static object.Equals accepts null operands.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if SettingsProperty instances are not equal
        /// </summary>
        /// <param name="left">Instance of SettingsProperty to be compared</param>
        /// <param name="right">Instance of SettingsProperty to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(SettingsProperty left, SettingsProperty right)
        {
            return !Equals(left, right);
        }

        public sealed class SettingsPropertyBuilder
        {
            private string _Name;
            private string _Category;
            private int? _SortOrder;
            private string _Placeholder;
            private string _Label;
            private string _Value;
            private AspPropertyData _Data;
            private string _Type;
            private string _EnumType;
            private List<string> _EnumValues;

            internal SettingsPropertyBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public SettingsPropertyBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            public SettingsPropertyBuilder Category(string value)
            {
                _Category = value;
                return this;
            }

            public SettingsPropertyBuilder SortOrder(int? value)
            {
                _SortOrder = value;
                return this;
            }

            public SettingsPropertyBuilder Placeholder(string value)
            {
                _Placeholder = value;
                return this;
            }

            public SettingsPropertyBuilder Label(string value)
            {
                _Label = value;
                return this;
            }

            public SettingsPropertyBuilder Value(string value)
            {
                _Value = value;
                return this;
            }

            public SettingsPropertyBuilder Data(AspPropertyData value)
            {
                _Data = value;
                return this;
            }

            public SettingsPropertyBuilder Type(string value)
            {
                _Type = value;
                return this;
            }

            public SettingsPropertyBuilder EnumType(string value)
            {
                _EnumType = value;
                return this;
            }

            public SettingsPropertyBuilder EnumValues(List<string> value)
            {
                _EnumValues = value;
                return this;
            }
            
            public SettingsProperty Build()
            {
                Validate();
                // No checks run here: SortOrder may be null and EnumValues may be null or empty
                // whatever Type holds.
                return new SettingsProperty(_Name, _Category, _SortOrder, _Placeholder, _Label, _Value, _Data, _Type, _EnumType, _EnumValues);
            }

            private void Validate()
            {
            }
        }
    }
}
