/*
 * Describes an OPC AE event filter with eight nullable switches that say what to filter on, a
 * severity range held as two nullable ints, and string lists for category, source and area
 * filters. Values reach an instance through the nested builder's chained setters and Build, or
 * through the property setters after the obsolete constructor. With turns an existing spec back
 * into a builder for making a changed copy. Instances compare and hash by reference.
 */
using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models
{
    public sealed class OpcAeFilterSpec: System.IEquatable<OpcAeFilterSpec>
    {
        public bool? FilterByEventType { get; set; }
        public bool? FilterBySimpleEvent { get; set; }
        public bool? FilterByTrackingEvent { get; set; }
        public bool? FilterByConditionEvent { get; set; }
        public bool? FilterBySeverity { get; set; }
        public bool? FilterByCategory { get; set; }
        public bool? FilterByArea { get; set; }
        public bool? FilterBySource { get; set; }
        /// <summary>
        /// MinSeverity and MaxSeverity are stored independently, and Build does not compare them,
        /// so a spec with MinSeverity 800 and MaxSeverity 200 is created exactly as given. Setting
        /// the range also leaves FilterBySeverity as it was, including null.
        /// </summary>
        public int? MinSeverity { get; set; }
        public int? MaxSeverity { get; set; }
        /// <summary>
        /// The three filter lists are held by reference and may be null, and this class creates
        /// none of them.
        /// </summary>
        public List<string> CategoryFilters { get; set; }
        public List<string> SourceFilters { get; set; }
        public List<string> AreaFilters { get; set; }

        [Obsolete]
        public OpcAeFilterSpec()
        {
        }

        /// <summary>
        /// The eight flags share bool? and the two bounds share int?, so swapping arguments of the
        /// same type would still compile; the call in Build has to follow this parameter order.
        /// </summary>
        private OpcAeFilterSpec(bool? FilterByEventType, bool? FilterBySimpleEvent, bool? FilterByTrackingEvent, bool? FilterByConditionEvent, bool? FilterBySeverity, bool? FilterByCategory, bool? FilterByArea, bool? FilterBySource, int? MinSeverity, int? MaxSeverity, List<string> CategoryFilters, List<string> SourceFilters, List<string> AreaFilters)
        {
            this.FilterByEventType = FilterByEventType;
            this.FilterBySimpleEvent = FilterBySimpleEvent;
            this.FilterByTrackingEvent = FilterByTrackingEvent;
            this.FilterByConditionEvent = FilterByConditionEvent;
            this.FilterBySeverity = FilterBySeverity;
            this.FilterByCategory = FilterByCategory;
            this.FilterByArea = FilterByArea;
            this.FilterBySource = FilterBySource;
            this.MinSeverity = MinSeverity;
            this.MaxSeverity = MaxSeverity;
            this.CategoryFilters = CategoryFilters;
            this.SourceFilters = SourceFilters;
            this.AreaFilters = AreaFilters;
        }

        public sealed class OpcAeFilterSpecBuilder
        {
            private bool? _FilterByEventType;
            private bool? _FilterBySimpleEvent;
            private bool? _FilterByTrackingEvent;
            private bool? _FilterByConditionEvent;
            private bool? _FilterBySeverity;
            private bool? _FilterByCategory;
            private bool? _FilterByArea;
            private bool? _FilterBySource;
            private int? _MinSeverity;
            private int? _MaxSeverity;
            private List<string> _CategoryFilters;
            private List<string> _SourceFilters;
            private List<string> _AreaFilters;

            internal OpcAeFilterSpecBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterByEventType(bool? value)
            {
                _FilterByEventType = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterBySimpleEvent(bool? value)
            {
                _FilterBySimpleEvent = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterByTrackingEvent(bool? value)
            {
                _FilterByTrackingEvent = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterByConditionEvent(bool? value)
            {
                _FilterByConditionEvent = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterBySeverity(bool? value)
            {
                _FilterBySeverity = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterByCategory(bool? value)
            {
                _FilterByCategory = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterByArea(bool? value)
            {
                _FilterByArea = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder FilterBySource(bool? value)
            {
                _FilterBySource = value;
                return this;
            }

            /// <summary>
            /// Any int value, null included, is accepted and stored unchanged.
            /// </summary>
            public OpcAeFilterSpec.OpcAeFilterSpecBuilder MinSeverity(int? value)
            {
                _MinSeverity = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder MaxSeverity(int? value)
            {
                _MaxSeverity = value;
                return this;
            }

            /// <summary>
            /// The list passed in is kept rather than copied, so the caller and every spec built
            /// afterwards share it.
            /// </summary>
            public OpcAeFilterSpec.OpcAeFilterSpecBuilder CategoryFilters(List<string> value)
            {
                _CategoryFilters = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder SourceFilters(List<string> value)
            {
                _SourceFilters = value;
                return this;
            }

            public OpcAeFilterSpec.OpcAeFilterSpecBuilder AreaFilters(List<string> value)
            {
                _AreaFilters = value;
                return this;
            }

            /// <summary>
            /// Flags and severity bounds are copied into the new spec, so later setter calls on the
            /// builder leave them unchanged, but the three lists remain shared with the builder.
            /// </summary>
            public OpcAeFilterSpec Build()
            {
                Validate();
                return new OpcAeFilterSpec(_FilterByEventType, _FilterBySimpleEvent, _FilterByTrackingEvent, _FilterByConditionEvent, _FilterBySeverity, _FilterByCategory, _FilterByArea, _FilterBySource, _MinSeverity, _MaxSeverity, _CategoryFilters, _SourceFilters, _AreaFilters);
            }

            private void Validate()
            {
            }
        }

        public static OpcAeFilterSpec.OpcAeFilterSpecBuilder Builder() => new OpcAeFilterSpec.OpcAeFilterSpecBuilder();
        /// <summary>
        /// All thirteen values move into a new builder; for example,
        /// spec.With().MaxSeverity(500).Build() gives a spec with MaxSeverity 500 and every other
        /// value from spec, and its CategoryFilters, SourceFilters and AreaFilters are the same
        /// list objects as spec's.
        /// </summary>
        public OpcAeFilterSpec.OpcAeFilterSpecBuilder With() => Builder().FilterByEventType(FilterByEventType).FilterBySimpleEvent(FilterBySimpleEvent).FilterByTrackingEvent(FilterByTrackingEvent).FilterByConditionEvent(FilterByConditionEvent).FilterBySeverity(FilterBySeverity).FilterByCategory(FilterByCategory).FilterByArea(FilterByArea).FilterBySource(FilterBySource).MinSeverity(MinSeverity).MaxSeverity(MaxSeverity).CategoryFilters(CategoryFilters).SourceFilters(SourceFilters).AreaFilters(AreaFilters);

        public override string ToString()
        {
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Object identity decides equality, so two specs with identical settings are still
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
        public bool Equals(OpcAeFilterSpec other) => Equals((object)other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Null on both sides compares equal and null on one side compares unequal, with no
        /// exception in either case.
        /// </summary>
        public static bool operator ==(OpcAeFilterSpec left, OpcAeFilterSpec right) => object.Equals(left, right);
        public static bool operator !=(OpcAeFilterSpec left, OpcAeFilterSpec right) => !object.Equals(left, right);
    }
}
