using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Wraps a list of symbol names. Comparison is by reference, not by the names it holds.
    /// </summary>
    public sealed class SymbolList : IEquatable<SymbolList>
    { 
        /// <summary>
        /// Gets or Sets Symbols
        /// </summary>
        public List<string> Symbols { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public SymbolList() { }

        private SymbolList(List<string> Symbols)
        {
            // Stores the given list reference unchanged, null included.
            this.Symbols = Symbols;
        }

        public static SymbolListBuilder Builder()
        {
            return new SymbolListBuilder();
        }

        public SymbolListBuilder With()
        {
            // The copy shares the same list instance as this object.
            return Builder()
                .Symbols(Symbols);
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
        /// Returns true if SymbolList instances are equal
        /// </summary>
        /// <param name="other">Instance of SymbolList to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SymbolList other)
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
        /// Returns true if SymbolList instances are equal
        /// </summary>
        /// <param name="left">Instance of SymbolList to be compared</param>
        /// <param name="right">Instance of SymbolList to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(SymbolList left, SymbolList right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if SymbolList instances are not equal
        /// </summary>
        /// <param name="left">Instance of SymbolList to be compared</param>
        /// <param name="right">Instance of SymbolList to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(SymbolList left, SymbolList right)
        {
            return !Equals(left, right);
        }

        public sealed class SymbolListBuilder
        {
            private List<string> _Symbols;

            internal SymbolListBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public SymbolListBuilder Symbols(List<string> value)
            {
                _Symbols = value;
                return this;
            }
            
            public SymbolList Build()
            {
                Validate();
                // No validation, so Symbols stays null if the builder was never given a list.
                return new SymbolList(_Symbols);
            }

            private void Validate()
            {
            }
        }
    }
}
