/*
 * Holds one ODBC query definition as sixteen settable properties: twelve strings for the query
 * text, the point, value, quality and timestamp column names and their transforms, a label, a
 * data-set point name and a domain substitute, plus four nullable flags. Instances come from the
 * obsolete public constructor, which leaves everything null, or from the nested builder, whose
 * Build hands every staged field to the private constructor. With seeds a new builder from an
 * existing instance, so a changed copy can be built without touching the original. Equality and
 * hashing are by reference, so two instances with the same values are not equal.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    public sealed class ODBCQueryDef: System.IEquatable<ODBCQueryDef>
    {
        public string DataSetPointName { get; set; }
        public string DomainSubstitute { get; set; }
        public string Label { get; set; }
        public string PointColumnName { get; set; }
        public string PointTransform { get; set; }
        public string QualityColumnName { get; set; }
        public string QualityTransform { get; set; }
        public string QueryString { get; set; }
        public string TimestampColumnName { get; set; }
        public string TimestampTransform { get; set; }
        public string ValueColumnName { get; set; }
        public string ValueTransform { get; set; }
        /// <summary>
        /// The four flags are bool?, so each one can be null, true or false; null is what remains
        /// when nothing sets the flag.
        /// </summary>
        public bool? IsExcelDataSet { get; set; }
        public bool? IsFullDataSet { get; set; }
        public bool? IsLocalTime { get; set; }
        public bool? IsOnePointPerRow { get; set; }

        /// <summary>
        /// The Obsolete attribute makes every call to this constructor raise a compiler warning;
        /// the object it creates has every property null until the setters fill it.
        /// </summary>
        [Obsolete]
        public ODBCQueryDef()
        {
        }

        /// <summary>
        /// Arguments are assigned by position, so Build must pass its fields in exactly this order;
        /// twelve parameters share the type string, so swapping two of them still compiles and puts
        /// a value in the wrong property.
        /// </summary>
        private ODBCQueryDef(string DataSetPointName, string DomainSubstitute, string Label, string PointColumnName, string PointTransform, string QualityColumnName, string QualityTransform, string QueryString, string TimestampColumnName, string TimestampTransform, string ValueColumnName, string ValueTransform, bool? IsExcelDataSet, bool? IsFullDataSet, bool? IsLocalTime, bool? IsOnePointPerRow)
        {
            this.DataSetPointName = DataSetPointName;
            this.DomainSubstitute = DomainSubstitute;
            this.Label = Label;
            this.PointColumnName = PointColumnName;
            this.PointTransform = PointTransform;
            this.QualityColumnName = QualityColumnName;
            this.QualityTransform = QualityTransform;
            this.QueryString = QueryString;
            this.TimestampColumnName = TimestampColumnName;
            this.TimestampTransform = TimestampTransform;
            this.ValueColumnName = ValueColumnName;
            this.ValueTransform = ValueTransform;
            this.IsExcelDataSet = IsExcelDataSet;
            this.IsFullDataSet = IsFullDataSet;
            this.IsLocalTime = IsLocalTime;
            this.IsOnePointPerRow = IsOnePointPerRow;
        }

        /// <summary>
        /// Each setter stores its argument and returns the same builder, so calls chain, and a
        /// later call for the same property overwrites the earlier value.
        /// </summary>
        public sealed class ODBCQueryDefBuilder
        {
            private string _DataSetPointName;
            private string _DomainSubstitute;
            private string _Label;
            private string _PointColumnName;
            private string _PointTransform;
            private string _QualityColumnName;
            private string _QualityTransform;
            private string _QueryString;
            private string _TimestampColumnName;
            private string _TimestampTransform;
            private string _ValueColumnName;
            private string _ValueTransform;
            private bool? _IsExcelDataSet;
            private bool? _IsFullDataSet;
            private bool? _IsLocalTime;
            private bool? _IsOnePointPerRow;

            /// <summary>
            /// The constructor is internal, so code outside the assembly gets a builder only
            /// through Builder or With.
            /// </summary>
            internal ODBCQueryDefBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Null is stored like any other value, and a property that is never set stays null in
            /// the built object.
            /// </summary>
            public ODBCQueryDef.ODBCQueryDefBuilder DataSetPointName(string value)
            {
                _DataSetPointName = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder DomainSubstitute(string value)
            {
                _DomainSubstitute = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder Label(string value)
            {
                _Label = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder PointColumnName(string value)
            {
                _PointColumnName = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder PointTransform(string value)
            {
                _PointTransform = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder QualityColumnName(string value)
            {
                _QualityColumnName = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder QualityTransform(string value)
            {
                _QualityTransform = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder QueryString(string value)
            {
                _QueryString = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder TimestampColumnName(string value)
            {
                _TimestampColumnName = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder TimestampTransform(string value)
            {
                _TimestampTransform = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder ValueColumnName(string value)
            {
                _ValueColumnName = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder ValueTransform(string value)
            {
                _ValueTransform = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder IsExcelDataSet(bool? value)
            {
                _IsExcelDataSet = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder IsFullDataSet(bool? value)
            {
                _IsFullDataSet = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder IsLocalTime(bool? value)
            {
                _IsLocalTime = value;
                return this;
            }

            public ODBCQueryDef.ODBCQueryDefBuilder IsOnePointPerRow(bool? value)
            {
                _IsOnePointPerRow = value;
                return this;
            }

            /// <summary>
            /// The staged fields are not reset, so calling Build twice gives two distinct objects
            /// with equal values, and setter calls after Build affect only later builds.
            /// </summary>
            public ODBCQueryDef Build()
            {
                Validate();
                return new ODBCQueryDef(_DataSetPointName, _DomainSubstitute, _Label, _PointColumnName, _PointTransform, _QualityColumnName, _QualityTransform, _QueryString, _TimestampColumnName, _TimestampTransform, _ValueColumnName, _ValueTransform, _IsExcelDataSet, _IsFullDataSet, _IsLocalTime, _IsOnePointPerRow);
            }

            private void Validate()
            {
            }
        }

        /// <summary>
        /// Each call returns a new builder with every field null, so callers never share a builder.
        /// </summary>
        public static ODBCQueryDef.ODBCQueryDefBuilder Builder() => new ODBCQueryDef.ODBCQueryDefBuilder();
        /// <summary>
        /// Copies all sixteen current values into a new builder; for example,
        /// q.With().Label("B").Build() gives a new definition with Label "B" and every other value
        /// taken from q, while q keeps its old Label.
        /// </summary>
        public ODBCQueryDef.ODBCQueryDefBuilder With() => Builder().DataSetPointName(DataSetPointName).DomainSubstitute(DomainSubstitute).Label(Label).PointColumnName(PointColumnName).PointTransform(PointTransform).QualityColumnName(QualityColumnName).QualityTransform(QualityTransform).QueryString(QueryString).TimestampColumnName(TimestampColumnName).TimestampTransform(TimestampTransform).ValueColumnName(ValueColumnName).ValueTransform(ValueTransform).IsExcelDataSet(IsExcelDataSet).IsFullDataSet(IsFullDataSet).IsLocalTime(IsLocalTime).IsOnePointPerRow(IsOnePointPerRow);

        public override string ToString()
        {
            // Calls the PropertiesToString extension from Sharpility.Extensions, which is why that
            // using directive is present.
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Falls back to object.Equals, which compares references for this sealed class, so an
        /// instance equals only itself.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
        /// <summary>
        /// The typed IEquatable overload goes through the object override, so it also compares
        /// references, and a null argument gives false.
        /// </summary>
        public bool Equals(ODBCQueryDef other) => Equals((object)other);

        /// <summary>
        /// The identity hash matches reference equality, so an instance keeps the same hash even
        /// when its properties change while it is a key in a dictionary or set.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// object.Equals(left, right) returns true when both operands are null and false when only
        /// one is; otherwise it calls left.Equals, so the operator does not throw on null.
        /// </summary>
        public static bool operator ==(ODBCQueryDef left, ODBCQueryDef right) => object.Equals(left, right);
        public static bool operator !=(ODBCQueryDef left, ODBCQueryDef right) => !object.Equals(left, right);
    }
}
