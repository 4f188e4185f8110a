/*
 * Pairs a nullable enabled flag with a list of ModbusClientSpec entries, created through a nested
 * builder whose Build() copies both fields into a private constructor. With() starts a builder
 * from an existing object's values. The Clients list is handed on by reference throughout, so the
 * object, a builder made by With(), and anything built from it share one List instance. Equality
 * follows object identity.
 */
using Sharpility.Extensions;
using System;
using System.Collections.Generic;

namespace IO.Swagger.config.Models
{
    public sealed class ModbusClientSettings : IEquatable<ModbusClientSettings>
    {

        public bool? IsEnabled
        { get; set; }

        /// <summary>
        /// Null when Clients was never given to the builder. Because ModbusClientSpec also compares
        /// by reference, Contains or Remove on this list matches only the same spec instance, not
        /// one with equal values.
        /// </summary>
        public List<ModbusClientSpec> Clients
        { get; set; }


        [Obsolete]
        public ModbusClientSettings() { }



        private ModbusClientSettings(
            bool? IsEnabled,
            List<ModbusClientSpec> Clients)
        {
            this.IsEnabled = IsEnabled;
            this.Clients = Clients;
        }

        /// <summary>
        /// Create a ModbusClientSettingsBuilder
        /// </summary>
        public static ModbusClientSettingsBuilder Builder() =>
            new ModbusClientSettingsBuilder();

        /// <summary>
        /// Create a ModbusClientSettingsBuilder populated with current values.
        /// </summary>
        public ModbusClientSettingsBuilder With() =>
            Builder()
                .IsEnabled(IsEnabled)
                .Clients(Clients);

        public override string ToString() =>
            this.PropertiesToString(false);


        /// <summary>
        /// Reference comparison through object.Equals. Two settings objects holding the same flag
        /// and the same list are still unequal unless they are one instance.
        /// </summary>
        public override bool Equals(object obj) =>
            base.Equals(obj);
        public bool Equals(ModbusClientSettings other) =>
            Equals((object)other);
        public override int GetHashCode() =>
            base.GetHashCode();
        public static bool operator ==(ModbusClientSettings left, ModbusClientSettings right) =>
            Equals(left, right);

        public static bool operator !=(ModbusClientSettings left, ModbusClientSettings right) =>
            !Equals(left, right);

        /// <summary>
        /// Builder of ModbusClientSettings objects
        /// </summary>
        public sealed class ModbusClientSettingsBuilder
        {
            bool? _IsEnabled;
            List<ModbusClientSpec> _Clients;


            /// <summary>
            /// Internal, and SetupDefaults is empty, so both fields start null.
            /// </summary>
            internal ModbusClientSettingsBuilder() =>
                SetupDefaults();



            void SetupDefaults()
            {
            }



            /// <summary>
            /// Sets the IsEnabled property on the Builder.
            /// </summary>
            public ModbusClientSettingsBuilder IsEnabled(bool? value)
            {
                _IsEnabled = value;
                return this;
            }

            /// <summary>
            /// Sets the Clients property on the Builder.
            /// </summary>
            public ModbusClientSettingsBuilder Clients(List<ModbusClientSpec> value)
            {
                // Keeps the caller's list reference rather than a copy, so later edits to that
                // list appear in the built object.
                _Clients = value;
                return this;
            }



            /// <summary>
            /// Builds a new ModbusClientSettings object using the set values.
            /// </summary>
            public ModbusClientSettings Build()
            {
                Validate();
                return new ModbusClientSettings(
                    _IsEnabled,
                    _Clients);
            }

            void Validate()
            {
            }
        }
    }
}
