/*
 * Holds a data-domain string and a list of point or range maps, the same two members that lead
 * ModbusClientSpec, without any connection settings. The nested builder has no defaults and no
 * checks, so unset members come out null. With() copies an existing object's values into a new
 * builder that shares the same Points list. Equality follows object identity.
 */
using Sharpility.Extensions;
using System;
using System.Collections.Generic;


namespace IO.Swagger.config.Models
{
    public sealed class ModbusConnectionSpec : IEquatable<ModbusConnectionSpec>
    {

        public string DataDomain
        { get; set; }

        /// <summary>
        /// May be null. Any object built from this one through With() shares this list instance, so
        /// edits made through either are seen by both.
        /// </summary>
        public List<ModbusPointOrRangeMap> Points
        { get; set; }


        [Obsolete]
        public ModbusConnectionSpec() { }



        private ModbusConnectionSpec(
            string DataDomain,
            List<ModbusPointOrRangeMap> Points)
        {
            this.DataDomain = DataDomain;
            this.Points = Points;
        }

        /// <summary>
        /// Create a ModbusConnectionSpecBuilder
        /// </summary>
        public static ModbusConnectionSpecBuilder Builder() =>
            new ModbusConnectionSpecBuilder();

        /// <summary>
        /// Create a ModbusConnectionSpecBuilder populated with current values.
        /// </summary>
        public ModbusConnectionSpecBuilder With() =>
            Builder()
                .DataDomain(DataDomain)
                .Points(Points);

        public override string ToString() =>
            this.PropertiesToString(false);


        /// <summary>
        /// Object identity comparison. Two connection specs with equal DataDomain and the same
        /// Points list are still unequal unless they are one instance; the overload, hash and
        /// operators below reduce to the same check.
        /// </summary>
        public override bool Equals(object obj) =>
            base.Equals(obj);
        public bool Equals(ModbusConnectionSpec other) =>
            Equals((object)other);
        public override int GetHashCode() =>
            base.GetHashCode();
        public static bool operator ==(ModbusConnectionSpec left, ModbusConnectionSpec right) =>
            Equals(left, right);

        public static bool operator !=(ModbusConnectionSpec left, ModbusConnectionSpec right) =>
            !Equals(left, right);

        /// <summary>
        /// Builder of ModbusConnectionSpec objects
        /// </summary>
        public sealed class ModbusConnectionSpecBuilder
        {
            string _DataDomain;
            List<ModbusPointOrRangeMap> _Points;


            /// <summary>
            /// Internal, and SetupDefaults and Validate are both empty, so Builder().Build() yields
            /// a spec with both members null.
            /// </summary>
            internal ModbusConnectionSpecBuilder() =>
                SetupDefaults();



            void SetupDefaults()
            {
            }



            /// <summary>
            /// Sets the DataDomain property on the Builder.
            /// </summary>
            public ModbusConnectionSpecBuilder DataDomain(string value)
            {
                _DataDomain = value;
                return this;
            }

            /// <summary>
            /// Sets the Points property on the Builder.
            /// </summary>
            public ModbusConnectionSpecBuilder Points(List<ModbusPointOrRangeMap> value)
            {
                // Keeps the caller's list reference, so later edits to that list appear in the
                // built object.
                _Points = value;
                return this;
            }



            /// <summary>
            /// Builds a new ModbusConnectionSpec object using the set values.
            /// </summary>
            public ModbusConnectionSpec Build()
            {
                Validate();
                return new ModbusConnectionSpec(
                    _DataDomain,
                    _Points);
            }

            void Validate()
            {
            }
        }
    }
}
