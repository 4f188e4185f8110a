using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Describes a table as a list of column schemas. Comparison is by reference, so two schemas
    /// with identical columns are unequal.
    /// </summary>
    public sealed class TableSchema : IEquatable<TableSchema>
    { 
        /// <summary>
        /// Gets or Sets Columns
        /// </summary>
        public List<ColumnSchema> Columns { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public TableSchema() { }

        private TableSchema(List<ColumnSchema> Columns)
        {
            // Keeps the caller's list itself, not a copy.
            this.Columns = Columns;
        }

        public static TableSchemaBuilder Builder()
        {
            return new TableSchemaBuilder();
        }

        public TableSchemaBuilder With()
        {
            // The copy shares the same Columns list as this object.
            return Builder()
                .Columns(Columns);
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
            // Reference equality; columns are never compared.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if TableSchema instances are equal
        /// </summary>
        /// <param name="other">Instance of TableSchema to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(TableSchema other)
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
        /// Returns true if TableSchema instances are equal
        /// </summary>
        /// <param name="left">Instance of TableSchema to be compared</param>
        /// <param name="right">Instance of TableSchema to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(TableSchema left, TableSchema right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if TableSchema instances are not equal
        /// </summary>
        /// <param name="left">Instance of TableSchema to be compared</param>
        /// <param name="right">Instance of TableSchema to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(TableSchema left, TableSchema right)
        {
            return !Equals(left, right);
        }

        public sealed class TableSchemaBuilder
        {
            private List<ColumnSchema> _Columns;

            internal TableSchemaBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public TableSchemaBuilder Columns(List<ColumnSchema> value)
            {
                _Columns = value;
                return this;
            }
            
            public TableSchema Build()
            {
                Validate();
                // Nothing is checked; Columns may be null or empty.
                return new TableSchema(_Columns);
            }

            private void Validate()
            {
            }
        }
    }
}
