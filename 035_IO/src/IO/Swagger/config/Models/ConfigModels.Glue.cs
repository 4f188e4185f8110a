/*
 * Holds mutable configuration records for security rules, bridges, bridge transforms and the
 * bridging configuration that groups them. Each record has public nullable properties and a
 * private all-values constructor that only its nested builder reaches: Builder() starts an empty
 * builder, the fluent setters fill it, and Build() passes every field to that constructor. With()
 * goes the other way and loads a new builder from an existing instance, so a changed copy is built
 * as x.With().Field(v).Build(). Equality and hashing are identity-based throughout, and ToString
 * goes to Sharpility's property formatter.
 */
namespace IO.Swagger.config.Models
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using Sharpility.Extensions;

    #region Models

    #region AzureSecurityRule

    /// <summary>
    /// Describes one rule with a name, priority, protocol, direction, access, port ranges and
    /// address prefixes. Build places no limits on any of these, so an all-null rule builds without
    /// error.
    /// </summary>
    public sealed class AzureSecurityRule : IEquatable<AzureSecurityRule>
    {
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so an unset priority stays null instead of becoming 0; a caller that needs a
        /// number must handle the null case.
        /// </summary>
        public int? Priority { get; set; }
        public string Protocol { get; set; }
        public string Description { get; set; }
        public string Direction { get; set; }
        public string Access { get; set; }
        /// <summary>
        /// All four list properties hold the list reference that was passed in, so later changes to
        /// that list show through every object that holds it.
        /// </summary>
        public List<string> DestinationPortRanges { get; set; }
        public List<string> DestinationAddressPrefixes { get; set; }
        public List<string> SourcePortRanges { get; set; }
        public List<string> SourceAddressPrefixes { get; set; }
        /// <summary>
        /// Stored as a plain nullable int; nothing here reads its bits or links it to the other
        /// properties.
        /// </summary>
        public int? EditFlags { get; set; }

        /// <summary>
        /// Leaves every property null. Calling it from code gives a compiler warning because of the
        /// Obsolete attribute, which Builder() avoids.
        /// </summary>
        [Obsolete]
        public AzureSecurityRule()
        {
        }

        /// <summary>
        /// Private, so only the nested builder's Build can reach it. Parameters are matched by
        /// position, and several share a type, so a mismatch between this order and Build's
        /// argument order would compile and silently put values in the wrong property.
        /// </summary>
        private AzureSecurityRule(
            string Name,
            int? Priority,
            string Protocol,
            string Description,
            string Direction,
            string Access,
            List<string> DestinationPortRanges,
            List<string> DestinationAddressPrefixes,
            List<string> SourcePortRanges,
            List<string> SourceAddressPrefixes,
            int? EditFlags
        )
        {
            this.Name = Name;
            this.Priority = Priority;
            this.Protocol = Protocol;
            this.Description = Description;
            this.Direction = Direction;
            this.Access = Access;
            this.DestinationPortRanges = DestinationPortRanges;
            this.DestinationAddressPrefixes = DestinationAddressPrefixes;
            this.SourcePortRanges = SourcePortRanges;
            this.SourceAddressPrefixes = SourceAddressPrefixes;
            this.EditFlags = EditFlags;
        }

        /// <summary>
        /// Each call returns a new, empty builder with every field null.
        /// </summary>
        public static AzureSecurityRuleBuilder Builder()
        {
            return new AzureSecurityRuleBuilder();
        }

        /// <summary>
        /// Copies the current values into a new builder. The copy is shallow: With().Build() gives
        /// a new rule whose four lists are the same instances as this rule's, so adding a port
        /// range to one adds it to both.
        /// </summary>
        public AzureSecurityRuleBuilder With()
        {
            return Builder()
                .Name(Name)
                .Priority(Priority)
                .Protocol(Protocol)
                .Description(Description)
                .Direction(Direction)
                .Access(Access)
                .DestinationPortRanges(DestinationPortRanges)
                .DestinationAddressPrefixes(DestinationAddressPrefixes)
                .SourcePortRanges(SourcePortRanges)
                .SourceAddressPrefixes(SourceAddressPrefixes)
                .EditFlags(EditFlags);
        }

        /// <summary>
        /// Sends formatting to Sharpility's PropertiesToString helper; the text has no effect on
        /// equality or hashing.
        /// </summary>
        public override string ToString()
        {
            return ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// Falls through to object.Equals, so two rules are equal only when they are the same
        /// instance. Two rules built with identical values, for example both named "a" with
        /// priority 100, compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Casts to object and calls the overload above, so this typed method gives the same
        /// identity result and returns false for null.
        /// </summary>
        public bool Equals(AzureSecurityRule other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Uses the identity-based hash, which agrees with the reference equality above. Changing
        /// properties after an instance goes into a HashSet or dictionary does not change its hash,
        /// so it can still be found there.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Calls the static object.Equals, which returns true when both sides are null and false
        /// when only one is; otherwise it uses the identity Equals above.
        /// </summary>
        public static bool operator ==(AzureSecurityRule left, AzureSecurityRule right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AzureSecurityRule left, AzureSecurityRule right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Mutable and reusable. Each Build call makes a new rule from the current field values,
        /// and rules built from one builder share whatever list instances were set.
        /// </summary>
        public sealed class AzureSecurityRuleBuilder
        {
            private string _Name;
            private int? _Priority;
            private string _Protocol;
            private string _Description;
            private string _Direction;
            private string _Access;
            private List<string> _DestinationPortRanges;
            private List<string> _DestinationAddressPrefixes;
            private List<string> _SourcePortRanges;
            private List<string> _SourceAddressPrefixes;
            private int? _EditFlags;

            /// <summary>
            /// Internal, so code outside the assembly gets a builder only through Builder() or
            /// With().
            /// </summary>
            internal AzureSecurityRuleBuilder()
            {
                this.SetupDefaults();
            }

            /// <summary>
            /// Leaves every field at its default of null, so a fresh builder builds an all-null
            /// rule.
            /// </summary>
            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Every setter overwrites its field (last call wins, null included) and returns the
            /// same builder so calls can be chained.
            /// </summary>
            public AzureSecurityRuleBuilder Name(string value)
            {
                this._Name = value;
                return this;
            }

            public AzureSecurityRuleBuilder Priority(int? value)
            {
                this._Priority = value;
                return this;
            }

            public AzureSecurityRuleBuilder Protocol(string value)
            {
                this._Protocol = value;
                return this;
            }

            public AzureSecurityRuleBuilder Description(string value)
            {
                this._Description = value;
                return this;
            }

            public AzureSecurityRuleBuilder Direction(string value)
            {
                this._Direction = value;
                return this;
            }

            public AzureSecurityRuleBuilder Access(string value)
            {
                this._Access = value;
                return this;
            }

            /// <summary>
            /// Stores the caller's list as-is, without copying it.
            /// </summary>
            public AzureSecurityRuleBuilder DestinationPortRanges(List<string> value)
            {
                this._DestinationPortRanges = value;
                return this;
            }

            public AzureSecurityRuleBuilder DestinationAddressPrefixes(List<string> value)
            {
                this._DestinationAddressPrefixes = value;
                return this;
            }

            public AzureSecurityRuleBuilder SourcePortRanges(List<string> value)
            {
                this._SourcePortRanges = value;
                return this;
            }

            public AzureSecurityRuleBuilder SourceAddressPrefixes(List<string> value)
            {
                this._SourceAddressPrefixes = value;
                return this;
            }

            public AzureSecurityRuleBuilder EditFlags(int? value)
            {
                this._EditFlags = value;
                return this;
            }

            /// <summary>
            /// Runs Validate first and then the private constructor. Validate has an empty body, so
            /// every combination of values, null ones included, gets through.
            /// </summary>
            public AzureSecurityRule Build()
            {
                this.Validate();
                return new AzureSecurityRule(
                    this._Name,
                    this._Priority,
                    this._Protocol,
                    this._Description,
                    this._Direction,
                    this._Access,
                    this._DestinationPortRanges,
                    this._DestinationAddressPrefixes,
                    this._SourcePortRanges,
                    this._SourceAddressPrefixes,
                    this._EditFlags);
            }

            private void Validate()
            {
            }
        }
    }

    #endregion

    #region AzureSecurityRules

    /// <summary>
    /// Wraps a list of security rules. Because rules use identity equality, List methods such as
    /// Contains, IndexOf and Remove on Rules find only the exact instance, not a rule with the same
    /// values.
    /// </summary>
    public sealed class AzureSecurityRules : IEquatable<AzureSecurityRules>
    {
        /// <summary>
        /// May be null when never set, as with the obsolete constructor or a builder whose Rules
        /// setter was not called; callers should check before iterating.
        /// </summary>
        public List<AzureSecurityRule> Rules { get; set; }

        [Obsolete]
        public AzureSecurityRules()
        {
        }

        /// <summary>
        /// Only the nested builder's Build calls this; it stores the list reference passed in.
        /// </summary>
        private AzureSecurityRules(
            List<AzureSecurityRule> Rules
        )
        {
            this.Rules = Rules;
        }

        public static AzureSecurityRulesBuilder Builder()
        {
            return new AzureSecurityRulesBuilder();
        }

        /// <summary>
        /// Passes the same Rules list into the new builder, so a collection built from With()
        /// shares its list with this one, and adding a rule through either shows in both.
        /// </summary>
        public AzureSecurityRulesBuilder With()
        {
            return Builder()
                .Rules(Rules);
        }

        /// <summary>
        /// Formatting comes from Sharpility's helper, as for the other records.
        /// </summary>
        public override string ToString()
        {
            return ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// Identity comparison: two collections holding the same rules are still unequal unless
        /// they are the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Goes through the object overload, so it agrees with it and returns false for null.
        /// </summary>
        public bool Equals(AzureSecurityRules other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Identity hash, in line with the reference equality above.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null-aware through the static object.Equals: both null gives true, one null gives false,
        /// otherwise identity.
        /// </summary>
        public static bool operator ==(AzureSecurityRules left, AzureSecurityRules right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AzureSecurityRules left, AzureSecurityRules right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Holds one field; a new builder builds a collection whose Rules is null.
        /// </summary>
        public sealed class AzureSecurityRulesBuilder
        {
            private List<AzureSecurityRule> _Rules;

            internal AzureSecurityRulesBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Stores the list reference without copying; a later change to the caller's list
            /// changes the built collection.
            /// </summary>
            public AzureSecurityRulesBuilder Rules(List<AzureSecurityRule> value)
            {
                this._Rules = value;
                return this;
            }


            /// <summary>
            /// Validate adds no checks, so a null or empty Rules list builds as it is.
            /// </summary>
            public AzureSecurityRules Build()
            {
                this.Validate();
                return new AzureSecurityRules(
                    this._Rules);
            }

            private void Validate()
            {
            }
        }
    }

    #endregion

    #region Bridge

    /// <summary>
    /// Holds a source and destination name, a Flags integer, several nullable switches and six
    /// nullable numbers. Flags and the Is* switches are stored separately, and nothing here derives
    /// one from the other, so setting one leaves the others unchanged.
    /// </summary>
    public sealed class Bridge : IEquatable<Bridge>
    {
        public string Source { get; set; }
        public string Destination { get; set; }
        public int? Flags { get; set; }
        public bool? IsDirectCopy { get; set; }
        public bool? IsLinearTransform { get; set; }
        public bool? IsLinearRangeMap { get; set; }
        public bool? IsForward { get; set; }
        public bool? IsInverse { get; set; }
        public bool? IsForceConsistency { get; set; }
        public bool? IsClampMin { get; set; }
        public bool? IsClampMax { get; set; }
        public bool? IsEnabled { get; set; }
        /// <summary>
        /// The six numeric properties are nullable and have no range checks; for example SrcMin 10
        /// with SrcMax 0 is accepted and stored as given.
        /// </summary>
        public double? Multiply { get; set; }
        public double? Add { get; set; }
        public double? SrcMin { get; set; }
        public double? SrcMax { get; set; }
        public double? DstMin { get; set; }
        public double? DstMax { get; set; }
        /// <summary>
        /// Stored beside the other switches and not used by any code here.
        /// </summary>
        public bool? IsSelected { get; set; }

        /// <summary>
        /// Leaves all 19 properties null and raises an obsolete warning when called from code.
        /// </summary>
        [Obsolete]
        public Bridge()
        {
        }

        /// <summary>
        /// Nineteen positional parameters, eleven of them bool? and six double?, so swapping two of
        /// the same type in Build's argument list would still compile but store values under the
        /// wrong names.
        /// </summary>
        private Bridge(
            string Source,
            string Destination,
            int? Flags,
            bool? IsDirectCopy,
            bool? IsLinearTransform,
            bool? IsLinearRangeMap,
            bool? IsForward,
            bool? IsInverse,
            bool? IsForceConsistency,
            bool? IsClampMin,
            bool? IsClampMax,
            bool? IsEnabled,
            double? Multiply,
            double? Add,
            double? SrcMin,
            double? SrcMax,
            double? DstMin,
            double? DstMax,
            bool? IsSelected
        )
        {
            this.Source = Source;
            this.Destination = Destination;
            this.Flags = Flags;
            this.IsDirectCopy = IsDirectCopy;
            this.IsLinearTransform = IsLinearTransform;
            this.IsLinearRangeMap = IsLinearRangeMap;
            this.IsForward = IsForward;
            this.IsInverse = IsInverse;
            this.IsForceConsistency = IsForceConsistency;
            this.IsClampMin = IsClampMin;
            this.IsClampMax = IsClampMax;
            this.IsEnabled = IsEnabled;
            this.Multiply = Multiply;
            this.Add = Add;
            this.SrcMin = SrcMin;
            this.SrcMax = SrcMax;
            this.DstMin = DstMin;
            this.DstMax = DstMax;
            this.IsSelected = IsSelected;
        }

        public static BridgeBuilder Builder()
        {
            return new BridgeBuilder();
        }

        /// <summary>
        /// Loads all 19 current values into a new builder; Source and Destination are immutable
        /// strings, so the copy is fully independent, unlike the list-holding records.
        /// </summary>
        public BridgeBuilder With()
        {
            return Builder()
                .Source(Source)
                .Destination(Destination)
                .Flags(Flags)
                .IsDirectCopy(IsDirectCopy)
                .IsLinearTransform(IsLinearTransform)
                .IsLinearRangeMap(IsLinearRangeMap)
                .IsForward(IsForward)
                .IsInverse(IsInverse)
                .IsForceConsistency(IsForceConsistency)
                .IsClampMin(IsClampMin)
                .IsClampMax(IsClampMax)
                .IsEnabled(IsEnabled)
                .Multiply(Multiply)
                .Add(Add)
                .SrcMin(SrcMin)
                .SrcMax(SrcMax)
                .DstMin(DstMin)
                .DstMax(DstMax)
                .IsSelected(IsSelected);
        }

        /// <summary>
        /// Output format is left to Sharpility.
        /// </summary>
        public override string ToString()
        {
            return ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// Reference equality: two bridges with the same source, destination and numbers are
        /// unequal unless they are one object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Casts to object and calls the identity overload above, giving the same result.
        /// </summary>
        public bool Equals(Bridge other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Hash follows object identity, so changing properties does not move a bridge inside a
        /// hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null-safe: returns true for two nulls and false for one null, otherwise compares
        /// identity.
        /// </summary>
        public static bool operator ==(Bridge left, Bridge right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Always the negation of ==, including the null cases.
        /// </summary>
        public static bool operator !=(Bridge left, Bridge right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Each field starts null and keeps the last value given to its setter; a builder can be
        /// reused to make several independent bridges.
        /// </summary>
        public sealed class BridgeBuilder
        {
            private string _Source;
            private string _Destination;
            private int? _Flags;
            private bool? _IsDirectCopy;
            private bool? _IsLinearTransform;
            private bool? _IsLinearRangeMap;
            private bool? _IsForward;
            private bool? _IsInverse;
            private bool? _IsForceConsistency;
            private bool? _IsClampMin;
            private bool? _IsClampMax;
            private bool? _IsEnabled;
            private double? _Multiply;
            private double? _Add;
            private double? _SrcMin;
            private double? _SrcMax;
            private double? _DstMin;
            private double? _DstMax;
            private bool? _IsSelected;

            /// <summary>
            /// Internal; callers outside the assembly start from Builder() or With().
            /// </summary>
            internal BridgeBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// All setters store the value as given, null included, and return this builder for
            /// chaining.
            /// </summary>
            public BridgeBuilder Source(string value)
            {
                this._Source = value;
                return this;
            }

            public BridgeBuilder Destination(string value)
            {
                this._Destination = value;
                return this;
            }

            /// <summary>
            /// Stores only the integer; it does not set or clear any of the Is* fields.
            /// </summary>
            public BridgeBuilder Flags(int? value)
            {
                this._Flags = value;
                return this;
            }

            public BridgeBuilder IsDirectCopy(bool? value)
            {
                this._IsDirectCopy = value;
                return this;
            }

            public BridgeBuilder IsLinearTransform(bool? value)
            {
                this._IsLinearTransform = value;
                return this;
            }

            public BridgeBuilder IsLinearRangeMap(bool? value)
            {
                this._IsLinearRangeMap = value;
                return this;
            }

            public BridgeBuilder IsForward(bool? value)
            {
                this._IsForward = value;
                return this;
            }

            public BridgeBuilder IsInverse(bool? value)
            {
                this._IsInverse = value;
                return this;
            }

            public BridgeBuilder IsForceConsistency(bool? value)
            {
                this._IsForceConsistency = value;
                return this;
            }

            public BridgeBuilder IsClampMin(bool? value)
            {
                this._IsClampMin = value;
                return this;
            }

            public BridgeBuilder IsClampMax(bool? value)
            {
                this._IsClampMax = value;
                return this;
            }

            public BridgeBuilder IsEnabled(bool? value)
            {
                this._IsEnabled = value;
                return this;
            }

            /// <summary>
            /// Multiply, Add and the four Min/Max setters accept any double, including NaN or
            /// infinities, because Build does no checking.
            /// </summary>
            public BridgeBuilder Multiply(double? value)
            {
                this._Multiply = value;
                return this;
            }

            public BridgeBuilder Add(double? value)
            {
                this._Add = value;
                return this;
            }

            public BridgeBuilder SrcMin(double? value)
            {
                this._SrcMin = value;
                return this;
            }

            public BridgeBuilder SrcMax(double? value)
            {
                this._SrcMax = value;
                return this;
            }

            public BridgeBuilder DstMin(double? value)
            {
                this._DstMin = value;
                return this;
            }

            public BridgeBuilder DstMax(double? value)
            {
                this._DstMax = value;
                return this;
            }

            public BridgeBuilder IsSelected(bool? value)
            {
                this._IsSelected = value;
                return this;
            }

            /// <summary>
            /// Validate is called first but has an empty body; the argument order below must match
            /// the private constructor's parameter order field for field.
            /// </summary>
            public Bridge Build()
            {
                this.Validate();
                return new Bridge(
                    this._Source,
                    this._Destination,
                    this._Flags,
                    this._IsDirectCopy,
                    this._IsLinearTransform,
                    this._IsLinearRangeMap,
                    this._IsForward,
                    this._IsInverse,
                    this._IsForceConsistency,
                    this._IsClampMin,
                    this._IsClampMax,
                    this._IsEnabled,
                    this._Multiply,
                    this._Add,
                    this._SrcMin,
                    this._SrcMax,
                    this._DstMin,
                    this._DstMax,
                    this._IsSelected);
            }

            private void Validate()
            {
            }
        }
    }

    #endregion

    #region BridgeTransform

    /// <summary>
    /// Has the same Flags, switch and numeric properties as Bridge but is keyed by Name instead of
    /// a source and destination, and has no IsEnabled or IsSelected. No code here converts between
    /// the two types, so a change to one does not reach the other.
    /// </summary>
    public sealed class BridgeTransform : IEquatable<BridgeTransform>
    {
        /// <summary>
        /// A plain string that nothing here checks for uniqueness; two transforms with the same
        /// Name can sit in one list.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Kept apart from the Is* switches below; nothing here keeps them in step.
        /// </summary>
        public int? Flags { get; set; }
        public bool? IsDirectCopy { get; set; }
        public bool? IsLinearTransform { get; set; }
        public bool? IsLinearRangeMap { get; set; }
        public bool? IsForward { get; set; }
        public bool? IsInverse { get; set; }
        public bool? IsForceConsistency { get; set; }
        public bool? IsClampMin { get; set; }
        public bool? IsClampMax { get; set; }
        /// <summary>
        /// No relation between Multiply, Add and the Min/Max bounds is enforced; each can be null
        /// on its own.
        /// </summary>
        public double? Multiply { get; set; }
        public double? Add { get; set; }
        public double? SrcMin { get; set; }
        public double? SrcMax { get; set; }
        public double? DstMin { get; set; }
        public double? DstMax { get; set; }

        /// <summary>
        /// Produces a transform with all 16 properties null and causes an obsolete warning when
        /// used in code.
        /// </summary>
        [Obsolete]
        public BridgeTransform()
        {
        }

        /// <summary>
        /// Sixteen positional parameters, mostly bool? and double?, so Build must pass its fields
        /// in exactly this order; the compiler will not catch a swap between two values of the same
        /// type.
        /// </summary>
        private BridgeTransform(
            string Name,
            int? Flags,
            bool? IsDirectCopy,
            bool? IsLinearTransform,
            bool? IsLinearRangeMap,
            bool? IsForward,
            bool? IsInverse,
            bool? IsForceConsistency,
            bool? IsClampMin,
            bool? IsClampMax,
            double? Multiply,
            double? Add,
            double? SrcMin,
            double? SrcMax,
            double? DstMin,
            double? DstMax
        )
        {
            this.Name = Name;
            this.Flags = Flags;
            this.IsDirectCopy = IsDirectCopy;
            this.IsLinearTransform = IsLinearTransform;
            this.IsLinearRangeMap = IsLinearRangeMap;
            this.IsForward = IsForward;
            this.IsInverse = IsInverse;
            this.IsForceConsistency = IsForceConsistency;
            this.IsClampMin = IsClampMin;
            this.IsClampMax = IsClampMax;
            this.Multiply = Multiply;
            this.Add = Add;
            this.SrcMin = SrcMin;
            this.SrcMax = SrcMax;
            this.DstMin = DstMin;
            this.DstMax = DstMax;
        }

        public static BridgeTransformBuilder Builder()
        {
            return new BridgeTransformBuilder();
        }

        /// <summary>
        /// Copies all 16 values into a new builder; every value is a string or nullable value type,
        /// so the copy shares no mutable state with this instance.
        /// </summary>
        public BridgeTransformBuilder With()
        {
            return Builder()
                .Name(Name)
                .Flags(Flags)
                .IsDirectCopy(IsDirectCopy)
                .IsLinearTransform(IsLinearTransform)
                .IsLinearRangeMap(IsLinearRangeMap)
                .IsForward(IsForward)
                .IsInverse(IsInverse)
                .IsForceConsistency(IsForceConsistency)
                .IsClampMin(IsClampMin)
                .IsClampMax(IsClampMax)
                .Multiply(Multiply)
                .Add(Add)
                .SrcMin(SrcMin)
                .SrcMax(SrcMax)
                .DstMin(DstMin)
                .DstMax(DstMax);
        }

        /// <summary>
        /// Sharpility supplies the text.
        /// </summary>
        public override string ToString()
        {
            return ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// Identity comparison, so List.Contains or Remove on a transform list matches only the
        /// same instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Calls the object overload above, so it also returns false for null.
        /// </summary>
        public bool Equals(BridgeTransform other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Uses the object's identity hash, which is consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Uses the static object.Equals, so null operands are handled before the identity check.
        /// </summary>
        public static bool operator ==(BridgeTransform left, BridgeTransform right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BridgeTransform left, BridgeTransform right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Reusable: building twice from the same state gives two distinct transforms that compare
        /// unequal.
        /// </summary>
        public sealed class BridgeTransformBuilder
        {
            private string _Name;
            private int? _Flags;
            private bool? _IsDirectCopy;
            private bool? _IsLinearTransform;
            private bool? _IsLinearRangeMap;
            private bool? _IsForward;
            private bool? _IsInverse;
            private bool? _IsForceConsistency;
            private bool? _IsClampMin;
            private bool? _IsClampMax;
            private double? _Multiply;
            private double? _Add;
            private double? _SrcMin;
            private double? _SrcMax;
            private double? _DstMin;
            private double? _DstMax;

            /// <summary>
            /// Internal, so instances come from Builder() or With().
            /// </summary>
            internal BridgeTransformBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Setters overwrite and return this; calling one with null clears a value that was
            /// loaded by With().
            /// </summary>
            public BridgeTransformBuilder Name(string value)
            {
                this._Name = value;
                return this;
            }

            public BridgeTransformBuilder Flags(int? value)
            {
                this._Flags = value;
                return this;
            }

            public BridgeTransformBuilder IsDirectCopy(bool? value)
            {
                this._IsDirectCopy = value;
                return this;
            }

            public BridgeTransformBuilder IsLinearTransform(bool? value)
            {
                this._IsLinearTransform = value;
                return this;
            }

            public BridgeTransformBuilder IsLinearRangeMap(bool? value)
            {
                this._IsLinearRangeMap = value;
                return this;
            }

            public BridgeTransformBuilder IsForward(bool? value)
            {
                this._IsForward = value;
                return this;
            }

            public BridgeTransformBuilder IsInverse(bool? value)
            {
                this._IsInverse = value;
                return this;
            }

            public BridgeTransformBuilder IsForceConsistency(bool? value)
            {
                this._IsForceConsistency = value;
                return this;
            }

            public BridgeTransformBuilder IsClampMin(bool? value)
            {
                this._IsClampMin = value;
                return this;
            }

            public BridgeTransformBuilder IsClampMax(bool? value)
            {
                this._IsClampMax = value;
                return this;
            }

            public BridgeTransformBuilder Multiply(double? value)
            {
                this._Multiply = value;
                return this;
            }

            public BridgeTransformBuilder Add(double? value)
            {
                this._Add = value;
                return this;
            }

            public BridgeTransformBuilder SrcMin(double? value)
            {
                this._SrcMin = value;
                return this;
            }

            public BridgeTransformBuilder SrcMax(double? value)
            {
                this._SrcMax = value;
                return this;
            }

            public BridgeTransformBuilder DstMin(double? value)
            {
                this._DstMin = value;
                return this;
            }

            public BridgeTransformBuilder DstMax(double? value)
            {
                this._DstMax = value;
                return this;
            }

            /// <summary>
            /// Runs the no-op Validate, then passes the 16 fields in constructor order.
            /// </summary>
            public BridgeTransform Build()
            {
                this.Validate();
                return new BridgeTransform(
                    this._Name,
                    this._Flags,
                    this._IsDirectCopy,
                    this._IsLinearTransform,
                    this._IsLinearRangeMap,
                    this._IsForward,
                    this._IsInverse,
                    this._IsForceConsistency,
                    this._IsClampMin,
                    this._IsClampMax,
                    this._Multiply,
                    this._Add,
                    this._SrcMin,
                    this._SrcMax,
                    this._DstMin,
                    this._DstMax);
            }

            private void Validate()
            {
            }
        }
    }

    #endregion

    #region BridgingConfiguration

    /// <summary>
    /// Groups an overall Enabled switch with the lists of bridges and transforms. No code here
    /// combines Enabled with each bridge's own IsEnabled, and nothing links a bridge to a transform
    /// by name.
    /// </summary>
    public sealed class BridgingConfiguration : IEquatable<BridgingConfiguration>
    {
        /// <summary>
        /// Nullable, so an unset value is null, neither true nor false; callers have to decide how
        /// to treat it.
        /// </summary>
        public bool? Enabled { get; set; }
        /// <summary>
        /// Both lists hold their items by reference, and item equality is identity, so looking up a
        /// bridge by value in Bridges finds nothing unless the same instance is used.
        /// </summary>
        public List<Bridge> Bridges { get; set; }
        public List<BridgeTransform> Transforms { get; set; }

        /// <summary>
        /// Leaves Enabled and both lists null and gives an obsolete warning when called from code.
        /// </summary>
        [Obsolete]
        public BridgingConfiguration()
        {
        }

        /// <summary>
        /// Stores the given list references directly; the configuration and its builder share them.
        /// </summary>
        private BridgingConfiguration(
            bool? Enabled,
            List<Bridge> Bridges,
            List<BridgeTransform> Transforms
        )
        {
            this.Enabled = Enabled;
            this.Bridges = Bridges;
            this.Transforms = Transforms;
        }

        public static BridgingConfigurationBuilder Builder()
        {
            return new BridgingConfigurationBuilder();
        }

        /// <summary>
        /// Shallow copy: the new builder gets the same Bridges and Transforms lists, so
        /// x.With().Enabled(false).Build() gives a configuration that shares both lists with x
        /// while its Enabled value is separate.
        /// </summary>
        public BridgingConfigurationBuilder With()
        {
            return Builder()
                .Enabled(Enabled)
                .Bridges(Bridges)
                .Transforms(Transforms);
        }

        /// <summary>
        /// Formatting is handed to Sharpility's helper.
        /// </summary>
        public override string ToString()
        {
            return ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// Identity only, so two configurations with equal contents still compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Uses the object overload above, so the result is the same identity check.
        /// </summary>
        public bool Equals(BridgingConfiguration other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Identity hash, matching the reference equality.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Handles nulls through the static object.Equals before comparing identity.
        /// </summary>
        public static bool operator ==(BridgingConfiguration left, BridgingConfiguration right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BridgingConfiguration left, BridgingConfiguration right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Three fields that all start null; list fields keep whatever reference the caller passes.
        /// </summary>
        public sealed class BridgingConfigurationBuilder
        {
            private bool? _Enabled;
            private List<Bridge> _Bridges;
            private List<BridgeTransform> _Transforms;

            internal BridgingConfigurationBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public BridgingConfigurationBuilder Enabled(bool? value)
            {
                this._Enabled = value;
                return this;
            }

            /// <summary>
            /// Stores the caller's list without copying it, so later changes to that list show in
            /// every configuration built from it.
            /// </summary>
            public BridgingConfigurationBuilder Bridges(List<Bridge> value)
            {
                this._Bridges = value;
                return this;
            }

            public BridgingConfigurationBuilder Transforms(List<BridgeTransform> value)
            {
                this._Transforms = value;
                return this;
            }

            /// <summary>
            /// Validate adds no checks, so a configuration can be built with Enabled true and null
            /// Bridges or Transforms; code that reads it must deal with nulls.
            /// </summary>
            public BridgingConfiguration Build()
            {
                this.Validate();
                return new BridgingConfiguration(
                    this._Enabled,
                    this._Bridges,
                    this._Transforms);
            }

            private void Validate()
            {
            }
        }
    }

    #endregion

    #endregion
}
