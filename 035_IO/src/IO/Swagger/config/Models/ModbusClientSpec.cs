/*
 * Describes one client connection as 22 nullable settings: host, port and unit number, a list of
 * point or range maps, five write-capability flags, three values named in milliseconds, addressing
 * and bit-order flags, and a message length. The nested builder's SetupDefaults gives eleven
 * fields starting values before any setter runs, and Build() copies all fields into the private
 * constructor. With() reloads a builder from an existing spec, overwriting those defaults with the
 * spec's values, nulls included. Properties remain publicly settable, and equality follows object
 * identity.
 */
using Sharpility.Extensions;
using System;
using System.Collections.Generic;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Sealed, and IEquatable reduces to object identity, so two specs with the same host and port
    /// are unequal. List lookups and dictionary keys match only the same instance.
    /// </summary>
    public sealed class ModbusClientSpec : IEquatable<ModbusClientSpec>
    {

        /// <summary>
        /// DataDomain and Points share name and type with ModbusConnectionSpec, but no conversion
        /// between the two types exists here.
        /// </summary>
        public string DataDomain
        { get; set; }

        /// <summary>
        /// Held by reference. A spec made through With().Build() shares this list, so editing one
        /// spec's points changes the other's.
        /// </summary>
        public List<ModbusPointOrRangeMap> Points
        { get; set; }

        public string Host
        { get; set; }

        public string Name
        { get; set; }

        public string Status
        { get; set; }

        /// <summary>
        /// Port and UnitNumber are plain nullable ints with no range check anywhere in this type; a
        /// negative number passes Build unchanged.
        /// </summary>
        public int? Port
        { get; set; }

        public int? UnitNumber
        { get; set; }

        /// <summary>
        /// The five Can... flags all start as true in the builder, so a spec built without naming
        /// them has all five set to true. A spec made with the obsolete constructor has them null
        /// instead.
        /// </summary>
        public bool? CanWriteMultipleCoils
        { get; set; }

        public bool? CanWriteSingleCoil
        { get; set; }

        public bool? CanWriteMultipleRegisters
        { get; set; }

        public bool? CanWriteSingleRegister
        { get; set; }

        public bool? CanMaskWriteRegister
        { get; set; }

        /// <summary>
        /// PollingRateMs, ConnectionRetryMs and ResponseTimeoutMs get no builder default and stay
        /// null unless set.
        /// </summary>
        public int? PollingRateMs
        { get; set; }

        public int? ConnectionRetryMs
        { get; set; }

        public int? ResponseTimeoutMs
        { get; set; }

        /// <summary>
        /// IsEnabled and IsShared start as true in the builder, while OneBasedAddressing,
        /// OneBasedBitAddressing and BitOrderReversed start as false.
        /// </summary>
        public bool? IsEnabled
        { get; set; }

        public bool? IsShared
        { get; set; }

        public bool? OneBasedAddressing
        { get; set; }

        public bool? OneBasedBitAddressing
        { get; set; }

        public bool? BitOrderReversed
        { get; set; }

        /// <summary>
        /// Gets no builder default, unlike SerializeTransactions below, which starts as true.
        /// </summary>
        public int? MaxMessageLength
        { get; set; }

        public bool? SerializeTransactions
        { get; set; }


        /// <summary>
        /// Leaves all 22 properties null and bypasses the builder defaults; for example,
        /// CanWriteSingleCoil is null here but true from Builder().Build(). The Obsolete attribute
        /// makes direct calls in source produce a compiler warning.
        /// </summary>
        [Obsolete]
        public ModbusClientSpec() { }



        /// <summary>
        /// Called from Build() and assigns each argument unchanged. The defaults therefore exist
        /// only in the builder, not in this constructor.
        /// </summary>
        private ModbusClientSpec(
            string DataDomain,
            List<ModbusPointOrRangeMap> Points,
            string Host,
            string Name,
            string Status,
            int? Port,
            int? UnitNumber,
            bool? CanWriteMultipleCoils,
            bool? CanWriteSingleCoil,
            bool? CanWriteMultipleRegisters,
            bool? CanWriteSingleRegister,
            bool? CanMaskWriteRegister,
            int? PollingRateMs,
            int? ConnectionRetryMs,
            int? ResponseTimeoutMs,
            bool? IsEnabled,
            bool? IsShared,
            bool? OneBasedAddressing,
            bool? OneBasedBitAddressing,
            bool? BitOrderReversed,
            int? MaxMessageLength,
            bool? SerializeTransactions)
        {
            // The this. prefix separates each property from its same-named parameter. Without it,
            // the parameter would be assigned to itself and the property would stay null.
            this.DataDomain = DataDomain;
            this.Points = Points;
            this.Host = Host;
            this.Name = Name;
            this.Status = Status;
            this.Port = Port;
            this.UnitNumber = UnitNumber;
            this.CanWriteMultipleCoils = CanWriteMultipleCoils;
            this.CanWriteSingleCoil = CanWriteSingleCoil;
            this.CanWriteMultipleRegisters = CanWriteMultipleRegisters;
            this.CanWriteSingleRegister = CanWriteSingleRegister;
            this.CanMaskWriteRegister = CanMaskWriteRegister;
            this.PollingRateMs = PollingRateMs;
            this.ConnectionRetryMs = ConnectionRetryMs;
            this.ResponseTimeoutMs = ResponseTimeoutMs;
            this.IsEnabled = IsEnabled;
            this.IsShared = IsShared;
            this.OneBasedAddressing = OneBasedAddressing;
            this.OneBasedBitAddressing = OneBasedBitAddressing;
            this.BitOrderReversed = BitOrderReversed;
            this.MaxMessageLength = MaxMessageLength;
            this.SerializeTransactions = SerializeTransactions;
        }

        /// <summary>
        /// Create a ModbusClientSpecBuilder
        /// </summary>
        public static ModbusClientSpecBuilder Builder() =>
            new ModbusClientSpecBuilder();

        /// <summary>
        /// Create a ModbusClientSpecBuilder populated with current values.
        /// </summary>
        public ModbusClientSpecBuilder With() =>
            Builder()
                .DataDomain(DataDomain)
                .Points(Points)
                .Host(Host)
                .Name(Name)
                .Status(Status)
                .Port(Port)
                .UnitNumber(UnitNumber)
                .CanWriteMultipleCoils(CanWriteMultipleCoils)
                .CanWriteSingleCoil(CanWriteSingleCoil)
                .CanWriteMultipleRegisters(CanWriteMultipleRegisters)
                .CanWriteSingleRegister(CanWriteSingleRegister)
                .CanMaskWriteRegister(CanMaskWriteRegister)
                .PollingRateMs(PollingRateMs)
                .ConnectionRetryMs(ConnectionRetryMs)
                .ResponseTimeoutMs(ResponseTimeoutMs)
                .IsEnabled(IsEnabled)
                .IsShared(IsShared)
                .OneBasedAddressing(OneBasedAddressing)
                .OneBasedBitAddressing(OneBasedBitAddressing)
                .BitOrderReversed(BitOrderReversed)
                .MaxMessageLength(MaxMessageLength)
                .SerializeTransactions(SerializeTransactions);

        public override string ToString() =>
            this.PropertiesToString(false);


        /// <summary>
        /// object.Equals compares references. The IEquatable overload, the hash and both operators
        /// below all reduce to this identity check: == is true for two nulls and false when only
        /// one side is null.
        /// </summary>
        public override bool Equals(object obj) =>
            base.Equals(obj);
        public bool Equals(ModbusClientSpec other) =>
            Equals((object)other);
        public override int GetHashCode() =>
            base.GetHashCode();
        public static bool operator ==(ModbusClientSpec left, ModbusClientSpec right) =>
            Equals(left, right);

        public static bool operator !=(ModbusClientSpec left, ModbusClientSpec right) =>
            !Equals(left, right);

        /// <summary>
        /// Builder of ModbusClientSpec objects
        /// </summary>
        public sealed class ModbusClientSpecBuilder
        {
            /// <summary>
            /// These fields mirror the properties. After construction, eleven of them hold defaults
            /// and the rest are null.
            /// </summary>
            string _DataDomain;
            List<ModbusPointOrRangeMap> _Points;
            string _Host;
            string _Name;
            string _Status;
            int? _Port;
            int? _UnitNumber;
            bool? _CanWriteMultipleCoils;
            bool? _CanWriteSingleCoil;
            bool? _CanWriteMultipleRegisters;
            bool? _CanWriteSingleRegister;
            bool? _CanMaskWriteRegister;
            int? _PollingRateMs;
            int? _ConnectionRetryMs;
            int? _ResponseTimeoutMs;
            bool? _IsEnabled;
            bool? _IsShared;
            bool? _OneBasedAddressing;
            bool? _OneBasedBitAddressing;
            bool? _BitOrderReversed;
            int? _MaxMessageLength;
            bool? _SerializeTransactions;


            /// <summary>
            /// Runs SetupDefaults first, so any setter called afterwards, including one passing
            /// null, replaces the default.
            /// </summary>
            internal ModbusClientSpecBuilder() =>
                SetupDefaults();



            /// <summary>
            /// Trace: Builder().Host("plc").Build() yields IsEnabled true, SerializeTransactions
            /// true, OneBasedAddressing false, and Port and PollingRateMs null. With() on a spec
            /// whose IsEnabled is null calls IsEnabled(null), so the new builder holds null instead
            /// of the default true.
            /// </summary>
            void SetupDefaults()
            {
                _CanWriteMultipleCoils = true;
                _CanWriteSingleCoil = true;
                _CanWriteMultipleRegisters = true;
                _CanWriteSingleRegister = true;
                _CanMaskWriteRegister = true;
                _IsEnabled = true;
                _IsShared = true;
                _OneBasedAddressing = false;
                _OneBasedBitAddressing = false;
                _BitOrderReversed = false;
                _SerializeTransactions = true;
            }



            /// <summary>
            /// Sets the DataDomain property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder DataDomain(string value)
            {
                _DataDomain = value;
                return this;
            }

            /// <summary>
            /// Sets the Points property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder Points(List<ModbusPointOrRangeMap> value)
            {
                // Stores the list reference without copying, so changes the caller makes to that
                // list after this call show up in the built spec.
                _Points = value;
                return this;
            }

            /// <summary>
            /// Sets the Host property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder Host(string value)
            {
                _Host = value;
                return this;
            }

            /// <summary>
            /// Sets the Name property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            /// <summary>
            /// Sets the Status property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder Status(string value)
            {
                _Status = value;
                return this;
            }

            /// <summary>
            /// Sets the Port property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder Port(int? value)
            {
                _Port = value;
                return this;
            }

            /// <summary>
            /// Sets the UnitNumber property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder UnitNumber(int? value)
            {
                _UnitNumber = value;
                return this;
            }

            /// <summary>
            /// Sets the CanWriteMultipleCoils property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder CanWriteMultipleCoils(bool? value)
            {
                // Passing null removes a default. For example, CanWriteMultipleCoils(null).Build()
                // gives a spec whose CanWriteMultipleCoils is null rather than true.
                _CanWriteMultipleCoils = value;
                return this;
            }

            /// <summary>
            /// Sets the CanWriteSingleCoil property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder CanWriteSingleCoil(bool? value)
            {
                _CanWriteSingleCoil = value;
                return this;
            }

            /// <summary>
            /// Sets the CanWriteMultipleRegisters property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder CanWriteMultipleRegisters(bool? value)
            {
                _CanWriteMultipleRegisters = value;
                return this;
            }

            /// <summary>
            /// Sets the CanWriteSingleRegister property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder CanWriteSingleRegister(bool? value)
            {
                _CanWriteSingleRegister = value;
                return this;
            }

            /// <summary>
            /// Sets the CanMaskWriteRegister property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder CanMaskWriteRegister(bool? value)
            {
                _CanMaskWriteRegister = value;
                return this;
            }

            /// <summary>
            /// Sets the PollingRateMs property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder PollingRateMs(int? value)
            {
                _PollingRateMs = value;
                return this;
            }

            /// <summary>
            /// Sets the ConnectionRetryMs property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder ConnectionRetryMs(int? value)
            {
                _ConnectionRetryMs = value;
                return this;
            }

            /// <summary>
            /// Sets the ResponseTimeoutMs property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder ResponseTimeoutMs(int? value)
            {
                _ResponseTimeoutMs = value;
                return this;
            }

            /// <summary>
            /// Sets the IsEnabled property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder IsEnabled(bool? value)
            {
                _IsEnabled = value;
                return this;
            }

            /// <summary>
            /// Sets the IsShared property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder IsShared(bool? value)
            {
                _IsShared = value;
                return this;
            }

            /// <summary>
            /// Sets the OneBasedAddressing property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder OneBasedAddressing(bool? value)
            {
                _OneBasedAddressing = value;
                return this;
            }

            /// <summary>
            /// Sets the OneBasedBitAddressing property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder OneBasedBitAddressing(bool? value)
            {
                _OneBasedBitAddressing = value;
                return this;
            }

            /// <summary>
            /// Sets the BitOrderReversed property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder BitOrderReversed(bool? value)
            {
                _BitOrderReversed = value;
                return this;
            }

            /// <summary>
            /// Sets the MaxMessageLength property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder MaxMessageLength(int? value)
            {
                _MaxMessageLength = value;
                return this;
            }

            /// <summary>
            /// Sets the SerializeTransactions property on the Builder.
            /// </summary>
            public ModbusClientSpecBuilder SerializeTransactions(bool? value)
            {
                _SerializeTransactions = value;
                return this;
            }



            /// <summary>
            /// Builds a new ModbusClientSpec object using the set values.
            /// </summary>
            public ModbusClientSpec Build()
            {
                // Validate is empty, so Build accepts any mix of values, including a null Host or
                // Points.
                Validate();
                // Creates a new spec from the current fields on each call. The builder stays
                // usable, and later changes to it do not alter specs already built, apart from the
                // shared Points list.
                return new ModbusClientSpec(
                    _DataDomain,
                    _Points,
                    _Host,
                    _Name,
                    _Status,
                    _Port,
                    _UnitNumber,
                    _CanWriteMultipleCoils,
                    _CanWriteSingleCoil,
                    _CanWriteMultipleRegisters,
                    _CanWriteSingleRegister,
                    _CanMaskWriteRegister,
                    _PollingRateMs,
                    _ConnectionRetryMs,
                    _ResponseTimeoutMs,
                    _IsEnabled,
                    _IsShared,
                    _OneBasedAddressing,
                    _OneBasedBitAddressing,
                    _BitOrderReversed,
                    _MaxMessageLength,
                    _SerializeTransactions);
            }

            void Validate()
            {
            }
        }
    }
}
