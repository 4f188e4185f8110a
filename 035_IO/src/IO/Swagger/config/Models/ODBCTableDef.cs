/*
 * Describes an ODBC table target by a table name, two nullable update and insert flags, and a
 * reference to an ODBCPointSet. An instance is built through the nested builder or created empty
 * by the obsolete constructor. With copies the four values into a new builder, and equality
 * compares references rather than values.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    public sealed class ODBCTableDef: System.IEquatable<ODBCTableDef>
    {
        public bool? IsUpdate { get; set; }
        public bool? IsInsert { get; set; }
        public string Tablename { get; set; }
        /// <summary>
        /// The property and its type share the name ODBCPointSet, so With reads it as
        /// this.ODBCPointSet to make clear that it means the property.
        /// </summary>
        public ODBCPointSet ODBCPointSet { get; set; }

        [Obsolete]
        public ODBCTableDef()
        {
        }

        /// <summary>
        /// The parameter order must match the call in Build; IsUpdate and IsInsert are both bool?,
        /// so exchanging them would still compile.
        /// </summary>
        private ODBCTableDef(bool? IsUpdate, bool? IsInsert, string Tablename, ODBCPointSet ODBCPointSet)
        {
            this.IsUpdate = IsUpdate;
            this.IsInsert = IsInsert;
            this.Tablename = Tablename;
            this.ODBCPointSet = ODBCPointSet;
        }

        public sealed class ODBCTableDefBuilder
        {
            private bool? _IsUpdate;
            private bool? _IsInsert;
            private string _Tablename;
            private ODBCPointSet _ODBCPointSet;

            internal ODBCTableDefBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public ODBCTableDef.ODBCTableDefBuilder IsUpdate(bool? value)
            {
                _IsUpdate = value;
                return this;
            }

            public ODBCTableDef.ODBCTableDefBuilder IsInsert(bool? value)
            {
                _IsInsert = value;
                return this;
            }

            public ODBCTableDef.ODBCTableDefBuilder Tablename(string value)
            {
                _Tablename = value;
                return this;
            }

            public ODBCTableDef.ODBCTableDefBuilder ODBCPointSet(ODBCPointSet value)
            {
                _ODBCPointSet = value;
                return this;
            }

            public ODBCTableDef Build()
            {
                Validate();
                return new ODBCTableDef(_IsUpdate, _IsInsert, _Tablename, _ODBCPointSet);
            }

            private void Validate()
            {
            }
        }

        public static ODBCTableDef.ODBCTableDefBuilder Builder() => new ODBCTableDef.ODBCTableDefBuilder();
        /// <summary>
        /// The copy refers to the same ODBCPointSet object as the original rather than to a
        /// duplicate, so a change made through one instance's point set shows in the other.
        /// </summary>
        public ODBCTableDef.ODBCTableDefBuilder With() => Builder().IsUpdate(IsUpdate).IsInsert(IsInsert).Tablename(Tablename).ODBCPointSet(this.ODBCPointSet);

        public override string ToString()
        {
            return this.PropertiesToString(false);
        }

        public override bool Equals(object obj) => base.Equals(obj);
        public bool Equals(ODBCTableDef other) => Equals((object)other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Two null operands are equal, and a null operand against an instance is not equal, with
        /// no exception in either case.
        /// </summary>
        public static bool operator ==(ODBCTableDef left, ODBCTableDef right) => object.Equals(left, right);
        public static bool operator !=(ODBCTableDef left, ODBCTableDef right) => !object.Equals(left, right);
    }
}
