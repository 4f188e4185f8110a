/*
 * Holds the settings of one redundancy pair as a mutable set of 35 string, nullable number and
 * nullable flag properties, and offers a fluent builder for creating instances in code. Builder()
 * starts an empty RedundancyPairBuilder, and With() starts one preloaded from an existing pair.
 * Each setter stores one value and returns the same builder, and Build() passes every stored
 * value, in a fixed order, to the private constructor. The public parameterless constructor is
 * meant for serializers, which then fill the properties through their setters. Equality and
 * hashing stay at object identity, so two instances holding identical values are never equal.
 */
namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;

    /// <summary>
    /// Specify pair of input state points and output point
    /// </summary>
    public sealed class RedundancyPair : IEquatable<RedundancyPair>
    {
        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or Sets InputDomain1
        /// </summary>
        public string InputDomain1 { get; set; }

        /// <summary>
        /// Gets or Sets InputDomain2
        /// </summary>
        public string InputDomain2 { get; set; }

        /// <summary>
        /// Gets or Sets OutputDomain
        /// </summary>
        public string OutputDomain { get; set; }

        /// <summary>
        /// Gets or Sets Flags
        /// </summary>
        public int? Flags { get; set; }

        /// <summary>
        /// Gets or Sets SwitchFlags
        /// </summary>
        public int? SwitchFlags { get; set; }

        /// <summary>
        /// Gets or Sets SwitchPoint
        /// </summary>
        public string SwitchPoint { get; set; }

        /// <summary>
        /// Gets or Sets Quality
        /// </summary>
        public int? Quality { get; set; }

        /// <summary>
        /// Gets or Sets ValueString
        /// </summary>
        public string ValueString { get; set; }

        /// <summary>
        /// Gets or Sets CurrentInputPoint
        /// </summary>
        public string CurrentInputPoint { get; set; }

        /// <summary>
        /// Gets or Sets PreferencePoint
        /// </summary>
        public string PreferencePoint { get; set; }

        /// <summary>
        /// Gets or Sets Input1StatePoint
        /// </summary>
        public string Input1StatePoint { get; set; }

        /// <summary>
        /// Gets or Sets Input2StatePoint
        /// </summary>
        public string Input2StatePoint { get; set; }

        /// <summary>
        /// Gets or Sets PauseTime
        /// </summary>
        public double? PauseTime { get; set; }

        /// <summary>
        /// Gets or Sets Forward
        /// </summary>
        public bool? Forward { get; set; }

        /// <summary>
        /// Gets or Sets Inverse
        /// </summary>
        public bool? Inverse { get; set; }

        /// <summary>
        /// Gets or Sets NoForceBackward
        /// </summary>
        public bool? NoForceBackward { get; set; }

        /// <summary>
        /// Gets or Sets Disabled
        /// </summary>
        public bool? Disabled { get; set; }

        /// <summary>
        /// Gets or Sets SwitchNever
        /// </summary>
        public bool? SwitchNever { get; set; }

        /// <summary>
        /// Gets or Sets SwitchAnyQuality
        /// </summary>
        public bool? SwitchAnyQuality { get; set; }

        /// <summary>
        /// Gets or Sets SwitchQuality
        /// </summary>
        public bool? SwitchQuality { get; set; }

        /// <summary>
        /// Gets or Sets SwitchAnyValue
        /// </summary>
        public bool? SwitchAnyValue { get; set; }

        /// <summary>
        /// Gets or Sets SwitchValue
        /// </summary>
        public bool? SwitchValue { get; set; }

        /// <summary>
        /// Gets or Sets SwitchPrefer1
        /// </summary>
        public bool? SwitchPrefer1 { get; set; }

        /// <summary>
        /// Gets or Sets SwitchPrefer2
        /// </summary>
        public bool? SwitchPrefer2 { get; set; }

        /// <summary>
        /// Gets or Sets SwitchAlwaysCopyModel
        /// </summary>
        public bool? SwitchAlwaysCopyModel { get; set; }

        /// <summary>
        /// Gets or Sets SwitchNoCopy
        /// </summary>
        public bool? SwitchNoCopy { get; set; }

        /// <summary>
        /// Gets or Sets SwitchNeverCopyModel
        /// </summary>
        public bool? SwitchNeverCopyModel { get; set; }

        /// <summary>
        /// Gets or Sets SwitchUsePattern
        /// </summary>
        public bool? SwitchUsePattern { get; set; }

        /// <summary>
        /// Gets or Sets SwitchOnTime
        /// </summary>
        public bool? SwitchOnTime { get; set; }

        /// <summary>
        /// Gets or Sets SwitchShowDomainStats
        /// </summary>
        public bool? SwitchShowDomainStats { get; set; }

        /// <summary>
        /// Gets or Sets SwitchAcceptUninitialized
        /// </summary>
        public bool? SwitchAcceptUninitialized { get; set; }

        /// <summary>
        /// Gets or Sets SwitchValidUninitialized
        /// </summary>
        public bool? SwitchValidUninitialized { get; set; }

        /// <summary>
        /// Gets or Sets SwitchInvertLogic
        /// </summary>
        public bool? SwitchInvertLogic { get; set; }

        /// <summary>
        /// Gets or Sets SwitchFillOnPause
        /// </summary>
        public bool? SwitchFillOnPause { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundancyPair" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public RedundancyPair() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// Only Build reaches this constructor, so its parameter order must match the argument
        /// order used there exactly. Most parameters share the type bool?, so swapping, for
        /// example, SwitchPrefer1 and SwitchPrefer2 in one list but not the other still compiles.
        /// It would then silently exchange the two values in every pair that gets built.
        /// </summary>
        private RedundancyPair(string Label, string InputDomain1, string InputDomain2, string OutputDomain, int? Flags, int? SwitchFlags, string SwitchPoint, int? Quality, string ValueString, string CurrentInputPoint, string PreferencePoint, string Input1StatePoint, string Input2StatePoint, double? PauseTime, bool? Forward, bool? Inverse, bool? NoForceBackward, bool? Disabled, bool? SwitchNever, bool? SwitchAnyQuality, bool? SwitchQuality, bool? SwitchAnyValue, bool? SwitchValue, bool? SwitchPrefer1, bool? SwitchPrefer2, bool? SwitchAlwaysCopyModel, bool? SwitchNoCopy, bool? SwitchNeverCopyModel, bool? SwitchUsePattern, bool? SwitchOnTime, bool? SwitchShowDomainStats, bool? SwitchAcceptUninitialized, bool? SwitchValidUninitialized, bool? SwitchInvertLogic, bool? SwitchFillOnPause)
        {
            // Each value is stored as given, with no conversion. A null stays null rather than
            // becoming false, 0 or an empty string, so code reading these properties must treat a
            // missing value separately from an explicit false or zero.
            this.Label = Label;
            this.InputDomain1 = InputDomain1;
            this.InputDomain2 = InputDomain2;
            this.OutputDomain = OutputDomain;
            this.Flags = Flags;
            this.SwitchFlags = SwitchFlags;
            this.SwitchPoint = SwitchPoint;
            this.Quality = Quality;
            // ValueString and the point names are plain strings kept exactly as passed, so an
            // empty string, whitespace and null all reach the property unchanged, with no trimming
            // or checks.
            this.ValueString = ValueString;
            this.CurrentInputPoint = CurrentInputPoint;
            this.PreferencePoint = PreferencePoint;
            this.Input1StatePoint = Input1StatePoint;
            this.Input2StatePoint = Input2StatePoint;
            // PauseTime is the only double? value, and like the integers above it is copied
            // through unchecked, so a negative, zero or NaN value reaches the instance unchanged.
            this.PauseTime = PauseTime;
            this.Forward = Forward;
            this.Inverse = Inverse;
            this.NoForceBackward = NoForceBackward;
            this.Disabled = Disabled;
            this.SwitchNever = SwitchNever;
            this.SwitchAnyQuality = SwitchAnyQuality;
            this.SwitchQuality = SwitchQuality;
            this.SwitchAnyValue = SwitchAnyValue;
            this.SwitchValue = SwitchValue;
            this.SwitchPrefer1 = SwitchPrefer1;
            this.SwitchPrefer2 = SwitchPrefer2;
            this.SwitchAlwaysCopyModel = SwitchAlwaysCopyModel;
            this.SwitchNoCopy = SwitchNoCopy;
            this.SwitchNeverCopyModel = SwitchNeverCopyModel;
            this.SwitchUsePattern = SwitchUsePattern;
            this.SwitchOnTime = SwitchOnTime;
            this.SwitchShowDomainStats = SwitchShowDomainStats;
            this.SwitchAcceptUninitialized = SwitchAcceptUninitialized;
            this.SwitchValidUninitialized = SwitchValidUninitialized;
            this.SwitchInvertLogic = SwitchInvertLogic;
            this.SwitchFillOnPause = SwitchFillOnPause;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static RedundancyPairBuilder Builder()
        {
            // Each call returns a new builder with every field null, so separate builder chains
            // never share state.
            return new RedundancyPairBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public RedundancyPairBuilder With()
        {
            // Copies all 35 current property values into a new builder, so a caller can change a
            // few and build a second pair while this one keeps its values. For example,
            // p.With().Disabled(true).Build() gives a new instance with Disabled true, and p still
            // holds its old value. Because equality is by reference, the copy never equals p, even
            // when no setter was changed. Strings are shared references, but they are immutable,
            // so the copy cannot alter p through them.
            return Builder()
                .Label(Label)
                .InputDomain1(InputDomain1)
                .InputDomain2(InputDomain2)
                .OutputDomain(OutputDomain)
                .Flags(Flags)
                .SwitchFlags(SwitchFlags)
                .SwitchPoint(SwitchPoint)
                .Quality(Quality)
                .ValueString(ValueString)
                .CurrentInputPoint(CurrentInputPoint)
                .PreferencePoint(PreferencePoint)
                .Input1StatePoint(Input1StatePoint)
                .Input2StatePoint(Input2StatePoint)
                .PauseTime(PauseTime)
                .Forward(Forward)
                .Inverse(Inverse)
                .NoForceBackward(NoForceBackward)
                .Disabled(Disabled)
                .SwitchNever(SwitchNever)
                .SwitchAnyQuality(SwitchAnyQuality)
                .SwitchQuality(SwitchQuality)
                .SwitchAnyValue(SwitchAnyValue)
                .SwitchValue(SwitchValue)
                .SwitchPrefer1(SwitchPrefer1)
                .SwitchPrefer2(SwitchPrefer2)
                .SwitchAlwaysCopyModel(SwitchAlwaysCopyModel)
                .SwitchNoCopy(SwitchNoCopy)
                .SwitchNeverCopyModel(SwitchNeverCopyModel)
                .SwitchUsePattern(SwitchUsePattern)
                .SwitchOnTime(SwitchOnTime)
                .SwitchShowDomainStats(SwitchShowDomainStats)
                .SwitchAcceptUninitialized(SwitchAcceptUninitialized)
                .SwitchValidUninitialized(SwitchValidUninitialized)
                .SwitchInvertLogic(SwitchInvertLogic)
                .SwitchFillOnPause(SwitchFillOnPause);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class RedundancyPairBuilder
        {
            /// <summary>
            /// Every field starts as null and keeps that value until its setter runs, so Build
            /// passes any field left unset to the instance as null.
            /// </summary>
            private string _Label;
            private string _InputDomain1;
            private string _InputDomain2;
            private string _OutputDomain;
            private int? _Flags;
            private int? _SwitchFlags;
            private string _SwitchPoint;
            private int? _Quality;
            private string _ValueString;
            private string _CurrentInputPoint;
            private string _PreferencePoint;
            private string _Input1StatePoint;
            private string _Input2StatePoint;
            private double? _PauseTime;
            private bool? _Forward;
            private bool? _Inverse;
            private bool? _NoForceBackward;
            private bool? _Disabled;
            private bool? _SwitchNever;
            private bool? _SwitchAnyQuality;
            private bool? _SwitchQuality;
            private bool? _SwitchAnyValue;
            private bool? _SwitchValue;
            private bool? _SwitchPrefer1;
            private bool? _SwitchPrefer2;
            private bool? _SwitchAlwaysCopyModel;
            private bool? _SwitchNoCopy;
            private bool? _SwitchNeverCopyModel;
            private bool? _SwitchUsePattern;
            private bool? _SwitchOnTime;
            private bool? _SwitchShowDomainStats;
            private bool? _SwitchAcceptUninitialized;
            private bool? _SwitchValidUninitialized;
            private bool? _SwitchInvertLogic;
            private bool? _SwitchFillOnPause;

            /// <summary>
            /// The constructor is internal, so code outside this assembly can get a builder only
            /// through Builder() or With().
            /// </summary>
            internal RedundancyPairBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Each setter overwrites its field and returns this for chaining. Calling one twice
            /// keeps the last value, so .Label("a").Label("b") builds a pair labelled "b", and
            /// passing null clears a value set earlier.
            /// </summary>
            public RedundancyPairBuilder Label(string value)
            {
                _Label = value;
                return this;
            }

            public RedundancyPairBuilder InputDomain1(string value)
            {
                _InputDomain1 = value;
                return this;
            }

            public RedundancyPairBuilder InputDomain2(string value)
            {
                _InputDomain2 = value;
                return this;
            }

            public RedundancyPairBuilder OutputDomain(string value)
            {
                _OutputDomain = value;
                return this;
            }

            /// <summary>
            /// Flags and SwitchFlags accept any int, negative ones included, and store it as given
            /// without masking or range checks.
            /// </summary>
            public RedundancyPairBuilder Flags(int? value)
            {
                _Flags = value;
                return this;
            }

            public RedundancyPairBuilder SwitchFlags(int? value)
            {
                _SwitchFlags = value;
                return this;
            }

            public RedundancyPairBuilder SwitchPoint(string value)
            {
                _SwitchPoint = value;
                return this;
            }

            public RedundancyPairBuilder Quality(int? value)
            {
                _Quality = value;
                return this;
            }

            public RedundancyPairBuilder ValueString(string value)
            {
                _ValueString = value;
                return this;
            }

            public RedundancyPairBuilder CurrentInputPoint(string value)
            {
                _CurrentInputPoint = value;
                return this;
            }

            public RedundancyPairBuilder PreferencePoint(string value)
            {
                _PreferencePoint = value;
                return this;
            }

            public RedundancyPairBuilder Input1StatePoint(string value)
            {
                _Input1StatePoint = value;
                return this;
            }

            public RedundancyPairBuilder Input2StatePoint(string value)
            {
                _Input2StatePoint = value;
                return this;
            }

            public RedundancyPairBuilder PauseTime(double? value)
            {
                _PauseTime = value;
                return this;
            }

            /// <summary>
            /// Forward and each bool? setter after it hold three states: true, false and null. Null
            /// is kept distinct from false all the way into the built pair.
            /// </summary>
            public RedundancyPairBuilder Forward(bool? value)
            {
                _Forward = value;
                return this;
            }

            public RedundancyPairBuilder Inverse(bool? value)
            {
                _Inverse = value;
                return this;
            }

            public RedundancyPairBuilder NoForceBackward(bool? value)
            {
                _NoForceBackward = value;
                return this;
            }

            public RedundancyPairBuilder Disabled(bool? value)
            {
                _Disabled = value;
                return this;
            }

            /// <summary>
            /// SwitchNever and the Switch setters after it each store one flag on its own. The
            /// builder does not check them against one another, so a combination such as
            /// SwitchPrefer1 and SwitchPrefer2 both true is built as given.
            /// </summary>
            public RedundancyPairBuilder SwitchNever(bool? value)
            {
                _SwitchNever = value;
                return this;
            }

            public RedundancyPairBuilder SwitchAnyQuality(bool? value)
            {
                _SwitchAnyQuality = value;
                return this;
            }

            public RedundancyPairBuilder SwitchQuality(bool? value)
            {
                _SwitchQuality = value;
                return this;
            }

            public RedundancyPairBuilder SwitchAnyValue(bool? value)
            {
                _SwitchAnyValue = value;
                return this;
            }

            public RedundancyPairBuilder SwitchValue(bool? value)
            {
                _SwitchValue = value;
                return this;
            }

            public RedundancyPairBuilder SwitchPrefer1(bool? value)
            {
                _SwitchPrefer1 = value;
                return this;
            }

            public RedundancyPairBuilder SwitchPrefer2(bool? value)
            {
                _SwitchPrefer2 = value;
                return this;
            }

            public RedundancyPairBuilder SwitchAlwaysCopyModel(bool? value)
            {
                _SwitchAlwaysCopyModel = value;
                return this;
            }

            public RedundancyPairBuilder SwitchNoCopy(bool? value)
            {
                _SwitchNoCopy = value;
                return this;
            }

            public RedundancyPairBuilder SwitchNeverCopyModel(bool? value)
            {
                _SwitchNeverCopyModel = value;
                return this;
            }

            public RedundancyPairBuilder SwitchUsePattern(bool? value)
            {
                _SwitchUsePattern = value;
                return this;
            }

            public RedundancyPairBuilder SwitchOnTime(bool? value)
            {
                _SwitchOnTime = value;
                return this;
            }

            public RedundancyPairBuilder SwitchShowDomainStats(bool? value)
            {
                _SwitchShowDomainStats = value;
                return this;
            }

            public RedundancyPairBuilder SwitchAcceptUninitialized(bool? value)
            {
                _SwitchAcceptUninitialized = value;
                return this;
            }

            public RedundancyPairBuilder SwitchValidUninitialized(bool? value)
            {
                _SwitchValidUninitialized = value;
                return this;
            }

            public RedundancyPairBuilder SwitchInvertLogic(bool? value)
            {
                _SwitchInvertLogic = value;
                return this;
            }

            /// <summary>
            /// A new property needs five matching additions: a field with a setter here, a call in
            /// With, a parameter and assignment in the constructor, and an argument at the matching
            /// position in Build. If the call in With is left out, copies made through it silently
            /// get null for that property.
            /// </summary>
            public RedundancyPairBuilder SwitchFillOnPause(bool? value)
            {
                _SwitchFillOnPause = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public RedundancyPair Build()
            {
                Validate();
                // Build does not reset the builder. Calling it again returns a separate instance
                // with the same values, and setters called afterwards affect only later Build
                // calls, never pairs already built. A builder on which no setter was called still
                // builds, giving a pair whose properties are all null.
                return new RedundancyPair(_Label, _InputDomain1, _InputDomain2, _OutputDomain, _Flags, _SwitchFlags, _SwitchPoint, _Quality, _ValueString, _CurrentInputPoint, _PreferencePoint, _Input1StatePoint, _Input2StatePoint, _PauseTime, _Forward, _Inverse, _NoForceBackward, _Disabled, _SwitchNever, _SwitchAnyQuality, _SwitchQuality, _SwitchAnyValue, _SwitchValue, _SwitchPrefer1, _SwitchPrefer2, _SwitchAlwaysCopyModel, _SwitchNoCopy, _SwitchNeverCopyModel, _SwitchUsePattern, _SwitchOnTime, _SwitchShowDomainStats, _SwitchAcceptUninitialized, _SwitchValidUninitialized, _SwitchInvertLogic, _SwitchFillOnPause);
            }

            private void Validate()
            {
            }
        }

        /// <summary>
        /// Returns a string containing all property values as obtained by their toString()
        /// </summary>
        public override string ToString()
        {
            // The text comes from the PropertiesToString extension in Sharpility.Extensions, so
            // its layout is decided by that library rather than by this class.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if given object is equal to self, false otherwise
        /// </summary>
        public override bool Equals(object obj)
        {
            // The base here is object, so this is reference equality. It is true only when obj is
            // this same instance, and false for null or for another pair holding identical values.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(RedundancyPair other)
        {
            // The cast to object sends the call to the override above. Without it, overload
            // resolution would pick this same method again and recurse until the stack overflows.
            // A null argument gives false.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Returns hashcode for self
        /// </summary>
        public override int GetHashCode()
        {
            // The identity-based hash matches the reference Equals and does not change when
            // properties are set. An instance already in a HashSet, or used as a Dictionary key,
            // therefore stays findable after it is changed.
            return base.GetHashCode();
        }

        /// <summary>
        /// Determine if left instance is equal to right instance
        /// </summary>
        public static bool operator ==(RedundancyPair left, RedundancyPair right)
        {
            // The static Object.Equals handles null first: two nulls are equal, and one null
            // against an instance is unequal. Otherwise it calls left.Equals(right), which is
            // reference equality. Writing == here instead would call this operator again and
            // recurse.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(RedundancyPair left, RedundancyPair right)
        {
            // This is the exact negation of the == operator, so the two operators never disagree,
            // including when one or both sides are null.
            return !Object.Equals(left, right);
        }
    }
}
