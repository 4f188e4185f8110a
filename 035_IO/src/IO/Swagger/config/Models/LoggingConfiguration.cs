/*
 * Holds 23 nullable settings named for logging, writing and querying, plus two LOGActionSet
 * values, and builds them through a nested builder. Builder() returns an empty builder, and With()
 * returns one preloaded from an existing object. Setter calls replace single fields, and Build()
 * runs the empty Validate step before copying every field into the private constructor. Every
 * property also has a public setter, so a built object can still be changed afterwards. Equality
 * and hashing follow object identity rather than content.
 */
using Sharpility.Extensions;
using System;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Sealed, so no subclass can override the identity-based equality below. IEquatable is
    /// implemented but reduces to object identity, so two configurations with identical values
    /// compare unequal.
    /// </summary>
    public sealed class LoggingConfiguration : IEquatable<LoggingConfiguration>
    {

        /// <summary>
        /// Every property is nullable and publicly settable. Null is what a property holds when the
        /// builder never set it, and nothing in this type replaces null with a default, so readers
        /// must handle null for each one.
        /// </summary>
        public bool? Enable
        { get; set; }

        public bool? EnableOdbc
        { get; set; }

        public bool? EnableQuery
        { get; set; }

        public bool? EnableText
        { get; set; }

        public int? WriteFlags
        { get; set; }

        /// <summary>
        /// Stored as the string passed, with no path check; null and an empty string both pass
        /// through Build unchanged.
        /// </summary>
        public string WriteCacheFolder
        { get; set; }

        /// <summary>
        /// The only floating-point setting. A fractional value such as 0.5 is kept as passed
        /// through the builder.
        /// </summary>
        public double? WriteCacheMB
        { get; set; }

        public int? WriteReconnectSecs
        { get; set; }

        public int? WriteMaxTransactions
        { get; set; }

        public bool? EnableStoreAndForward
        { get; set; }

        public bool? AlwaysWriteToDisk
        { get; set; }

        public bool? NeverWriteToDisk
        { get; set; }

        public bool? DelayWriteToDisk
        { get; set; }

        public bool? AllowDuplicates
        { get; set; }

        public bool? WriteShowStatistics
        { get; set; }

        public bool? WriteShowDiagnostics
        { get; set; }

        public int? QueryFlags
        { get; set; }

        public int? QueryReconnectSecs
        { get; set; }

        public bool? QueryShowStatistics
        { get; set; }

        public bool? QueryShowDiagnostics
        { get; set; }

        public int? QueryMaxTransactions
        { get; set; }

        /// <summary>
        /// LogActions and QueryActions hold whatever LOGActionSet value the builder or a caller
        /// supplies; this type does not inspect or validate it.
        /// </summary>
        public LOGActionSet LogActions
        { get; set; }

        public LOGActionSet QueryActions
        { get; set; }


        /// <summary>
        /// Leaves all 23 properties null. The Obsolete attribute makes any direct call in source
        /// produce a compiler warning, while setting properties afterwards still works.
        /// </summary>
        [Obsolete]
        public LoggingConfiguration() { }



        /// <summary>
        /// Build() in the nested builder is the caller in this file; a nested type may call private
        /// members of its enclosing type. Each argument is assigned unchanged to the property of
        /// the same name, so a null argument yields a null property.
        /// </summary>
        private LoggingConfiguration(
            bool? Enable,
            bool? EnableOdbc,
            bool? EnableQuery,
            bool? EnableText,
            int? WriteFlags,
            string WriteCacheFolder,
            double? WriteCacheMB,
            int? WriteReconnectSecs,
            int? WriteMaxTransactions,
            bool? EnableStoreAndForward,
            bool? AlwaysWriteToDisk,
            bool? NeverWriteToDisk,
            bool? DelayWriteToDisk,
            bool? AllowDuplicates,
            bool? WriteShowStatistics,
            bool? WriteShowDiagnostics,
            int? QueryFlags,
            int? QueryReconnectSecs,
            bool? QueryShowStatistics,
            bool? QueryShowDiagnostics,
            int? QueryMaxTransactions,
            LOGActionSet LogActions,
            LOGActionSet QueryActions)
        {
            // The parameters share the property names, so the this. prefix is what makes each line
            // write the property. Without it, the parameter would be assigned to itself and the
            // property would stay null.
            this.Enable = Enable;
            this.EnableOdbc = EnableOdbc;
            this.EnableQuery = EnableQuery;
            this.EnableText = EnableText;
            this.WriteFlags = WriteFlags;
            this.WriteCacheFolder = WriteCacheFolder;
            this.WriteCacheMB = WriteCacheMB;
            this.WriteReconnectSecs = WriteReconnectSecs;
            this.WriteMaxTransactions = WriteMaxTransactions;
            this.EnableStoreAndForward = EnableStoreAndForward;
            this.AlwaysWriteToDisk = AlwaysWriteToDisk;
            this.NeverWriteToDisk = NeverWriteToDisk;
            this.DelayWriteToDisk = DelayWriteToDisk;
            this.AllowDuplicates = AllowDuplicates;
            this.WriteShowStatistics = WriteShowStatistics;
            this.WriteShowDiagnostics = WriteShowDiagnostics;
            this.QueryFlags = QueryFlags;
            this.QueryReconnectSecs = QueryReconnectSecs;
            this.QueryShowStatistics = QueryShowStatistics;
            this.QueryShowDiagnostics = QueryShowDiagnostics;
            this.QueryMaxTransactions = QueryMaxTransactions;
            this.LogActions = LogActions;
            this.QueryActions = QueryActions;
        }

        /// <summary>
        /// Create a LoggingConfigurationBuilder
        /// </summary>
        public static LoggingConfigurationBuilder Builder() =>
            new LoggingConfigurationBuilder();

        /// <summary>
        /// Create a LoggingConfigurationBuilder populated with current values.
        /// </summary>
        public LoggingConfigurationBuilder With() =>
            Builder()
                .Enable(Enable)
                .EnableOdbc(EnableOdbc)
                .EnableQuery(EnableQuery)
                .EnableText(EnableText)
                .WriteFlags(WriteFlags)
                .WriteCacheFolder(WriteCacheFolder)
                .WriteCacheMB(WriteCacheMB)
                .WriteReconnectSecs(WriteReconnectSecs)
                .WriteMaxTransactions(WriteMaxTransactions)
                .EnableStoreAndForward(EnableStoreAndForward)
                .AlwaysWriteToDisk(AlwaysWriteToDisk)
                .NeverWriteToDisk(NeverWriteToDisk)
                .DelayWriteToDisk(DelayWriteToDisk)
                .AllowDuplicates(AllowDuplicates)
                .WriteShowStatistics(WriteShowStatistics)
                .WriteShowDiagnostics(WriteShowDiagnostics)
                .QueryFlags(QueryFlags)
                .QueryReconnectSecs(QueryReconnectSecs)
                .QueryShowStatistics(QueryShowStatistics)
                .QueryShowDiagnostics(QueryShowDiagnostics)
                .QueryMaxTransactions(QueryMaxTransactions)
                .LogActions(LogActions)
                .QueryActions(QueryActions);

        /// <summary>
        /// Delegates the text to the PropertiesToString extension from Sharpility.Extensions, so
        /// the format follows that library, applied to the current property values.
        /// </summary>
        public override string ToString() =>
            this.PropertiesToString(false);


        /// <summary>
        /// Calls object.Equals, which compares references. For example,
        /// Builder().Enable(true).Build() == Builder().Enable(true).Build() is false, because two
        /// separate instances are created.
        /// </summary>
        public override bool Equals(object obj) =>
            base.Equals(obj);
        /// <summary>
        /// The cast to object makes the call resolve to the Equals(object) override above instead
        /// of recursing into this overload. The result is the same reference check, and a null
        /// argument returns false.
        /// </summary>
        public bool Equals(LoggingConfiguration other) =>
            Equals((object)other);
        /// <summary>
        /// Returns object's identity hash, which stays consistent with the reference equality
        /// above. A configuration used as a dictionary key is found only through the same instance,
        /// not through an equal-valued copy.
        /// </summary>
        public override int GetHashCode() =>
            base.GetHashCode();
        /// <summary>
        /// Resolves to the static object.Equals(object, object). It returns true when both sides
        /// are null or are the same instance and false when exactly one is null; otherwise it calls
        /// the instance Equals above, again a reference check.
        /// </summary>
        public static bool operator ==(LoggingConfiguration left, LoggingConfiguration right) =>
            Equals(left, right);

        /// <summary>
        /// Negates the same static comparison, so for any pair exactly one of == and != is true.
        /// </summary>
        public static bool operator !=(LoggingConfiguration left, LoggingConfiguration right) =>
            !Equals(left, right);

        /// <summary>
        /// Builder of LoggingConfiguration objects
        /// </summary>
        public sealed class LoggingConfigurationBuilder
        {
            /// <summary>
            /// These fields mirror the 23 properties one to one. Each starts null because
            /// SetupDefaults assigns nothing, and each keeps the last value a setter gave it until
            /// Build copies it out.
            /// </summary>
            bool? _Enable;
            bool? _EnableOdbc;
            bool? _EnableQuery;
            bool? _EnableText;
            int? _WriteFlags;
            string _WriteCacheFolder;
            double? _WriteCacheMB;
            int? _WriteReconnectSecs;
            int? _WriteMaxTransactions;
            bool? _EnableStoreAndForward;
            bool? _AlwaysWriteToDisk;
            bool? _NeverWriteToDisk;
            bool? _DelayWriteToDisk;
            bool? _AllowDuplicates;
            bool? _WriteShowStatistics;
            bool? _WriteShowDiagnostics;
            int? _QueryFlags;
            int? _QueryReconnectSecs;
            bool? _QueryShowStatistics;
            bool? _QueryShowDiagnostics;
            int? _QueryMaxTransactions;
            LOGActionSet _LogActions;
            LOGActionSet _QueryActions;


            /// <summary>
            /// Internal, so code outside this assembly can get a builder only through
            /// LoggingConfiguration.Builder() or With(). SetupDefaults runs before any setter can
            /// be called.
            /// </summary>
            internal LoggingConfigurationBuilder() =>
                SetupDefaults();



            /// <summary>
            /// Empty, so Builder().Build() produces a configuration with every property null. Any
            /// default placed here would still be overwritten by With(), which re-sets every field
            /// from the source object, nulls included.
            /// </summary>
            void SetupDefaults()
            {
            }



            /// <summary>
            /// Sets the Enable property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder Enable(bool? value)
            {
                // Each setter stores the value and returns the same builder, so calls chain.
                // Calling a setter twice keeps only the later value, and passing null clears a
                // value set earlier.
                _Enable = value;
                return this;
            }

            /// <summary>
            /// Sets the EnableOdbc property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder EnableOdbc(bool? value)
            {
                _EnableOdbc = value;
                return this;
            }

            /// <summary>
            /// Sets the EnableQuery property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder EnableQuery(bool? value)
            {
                _EnableQuery = value;
                return this;
            }

            /// <summary>
            /// Sets the EnableText property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder EnableText(bool? value)
            {
                _EnableText = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteFlags property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteFlags(int? value)
            {
                _WriteFlags = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteCacheFolder property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteCacheFolder(string value)
            {
                // The string reference is stored as given; nothing trims it or checks it for null
                // or empty here or in Validate.
                _WriteCacheFolder = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteCacheMB property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteCacheMB(double? value)
            {
                _WriteCacheMB = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteReconnectSecs property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteReconnectSecs(int? value)
            {
                _WriteReconnectSecs = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteMaxTransactions property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteMaxTransactions(int? value)
            {
                _WriteMaxTransactions = value;
                return this;
            }

            /// <summary>
            /// Sets the EnableStoreAndForward property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder EnableStoreAndForward(bool? value)
            {
                _EnableStoreAndForward = value;
                return this;
            }

            /// <summary>
            /// Sets the AlwaysWriteToDisk property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder AlwaysWriteToDisk(bool? value)
            {
                _AlwaysWriteToDisk = value;
                return this;
            }

            /// <summary>
            /// Sets the NeverWriteToDisk property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder NeverWriteToDisk(bool? value)
            {
                _NeverWriteToDisk = value;
                return this;
            }

            /// <summary>
            /// Sets the DelayWriteToDisk property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder DelayWriteToDisk(bool? value)
            {
                _DelayWriteToDisk = value;
                return this;
            }

            /// <summary>
            /// Sets the AllowDuplicates property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder AllowDuplicates(bool? value)
            {
                _AllowDuplicates = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteShowStatistics property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteShowStatistics(bool? value)
            {
                _WriteShowStatistics = value;
                return this;
            }

            /// <summary>
            /// Sets the WriteShowDiagnostics property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder WriteShowDiagnostics(bool? value)
            {
                _WriteShowDiagnostics = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryFlags property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryFlags(int? value)
            {
                _QueryFlags = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryReconnectSecs property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryReconnectSecs(int? value)
            {
                _QueryReconnectSecs = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryShowStatistics property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryShowStatistics(bool? value)
            {
                _QueryShowStatistics = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryShowDiagnostics property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryShowDiagnostics(bool? value)
            {
                _QueryShowDiagnostics = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryMaxTransactions property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryMaxTransactions(int? value)
            {
                _QueryMaxTransactions = value;
                return this;
            }

            /// <summary>
            /// Sets the LogActions property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder LogActions(LOGActionSet value)
            {
                // Stores the value as given, with no copy made here. With() passes the source
                // object's LogActions straight into this setter.
                _LogActions = value;
                return this;
            }

            /// <summary>
            /// Sets the QueryActions property on the Builder.
            /// </summary>
            public LoggingConfigurationBuilder QueryActions(LOGActionSet value)
            {
                _QueryActions = value;
                return this;
            }



            /// <summary>
            /// Builds a new LoggingConfiguration object using the set values.
            /// </summary>
            public LoggingConfiguration Build()
            {
                // Runs before construction, so a check that throws there would stop Build before
                // any object exists.
                Validate();
                // Copies the current fields into a new instance on each call, so the builder can
                // be reused. Later setter calls or further Build calls leave objects already built
                // untouched, apart from any reference-typed value they share.
                return new LoggingConfiguration(
                    _Enable,
                    _EnableOdbc,
                    _EnableQuery,
                    _EnableText,
                    _WriteFlags,
                    _WriteCacheFolder,
                    _WriteCacheMB,
                    _WriteReconnectSecs,
                    _WriteMaxTransactions,
                    _EnableStoreAndForward,
                    _AlwaysWriteToDisk,
                    _NeverWriteToDisk,
                    _DelayWriteToDisk,
                    _AllowDuplicates,
                    _WriteShowStatistics,
                    _WriteShowDiagnostics,
                    _QueryFlags,
                    _QueryReconnectSecs,
                    _QueryShowStatistics,
                    _QueryShowDiagnostics,
                    _QueryMaxTransactions,
                    _LogActions,
                    _QueryActions);
            }

            /// <summary>
            /// Contains no checks, so every combination of values passes, including all fields
            /// null.
            /// </summary>
            void Validate()
            {
            }
        }
    }
}
