using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Wraps a list of strings for the interface. Two wrappers holding equal lists are still
    /// unequal, because comparison is by reference.
    /// </summary>
    public sealed class StringList : IEquatable<StringList>
    { 
        /// <summary>
        /// Gets or Sets Strings
        /// </summary>
        public List<string> Strings { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public StringList() { }

        private StringList(List<string> Strings)
        {
            // Keeps the caller's list itself; a null list stays null.
            this.Strings = Strings;
        }

        public static StringListBuilder Builder()
        {
            return new StringListBuilder();
        }

        public StringListBuilder With()
        {
            // The copy shares the same list instance as this object.
            return Builder()
                .Strings(Strings);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Reference equality; list contents are never compared.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if StringList instances are equal
        /// </summary>
        /// <param name="other">Instance of StringList to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StringList other)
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
        /// Returns true if StringList instances are equal
        /// </summary>
        /// <param name="left">Instance of StringList to be compared</param>
        /// <param name="right">Instance of StringList to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(StringList left, StringList right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if StringList instances are not equal
        /// </summary>
        /// <param name="left">Instance of StringList to be compared</param>
        /// <param name="right">Instance of StringList to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(StringList left, StringList right)
        {
            return !Equals(left, right);
        }

        public sealed class StringListBuilder
        {
            private List<string> _Strings;

            internal StringListBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public StringListBuilder Strings(List<string> value)
            {
                _Strings = value;
                return this;
            }
            
            public StringList Build()
            {
                Validate();
                // Nothing is validated, so an unset list yields a StringList whose Strings is
                // null.
                return new StringList(_Strings);
            }

            private void Validate()
            {
            }
        }
    }
}
