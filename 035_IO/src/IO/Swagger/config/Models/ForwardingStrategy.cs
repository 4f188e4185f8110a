/*
 * Describes how one forwarding delivers events: labels passed to plugins, the chunk size and the
 * query for new frames, a use count, a no-acknowledgement flag, and a list of settings properties.
 * Instances come from the nested builder, whose setters each stage one value, or from With(),
 * which copies an existing strategy into a builder. The Settings list travels by reference through
 * both paths and is never cloned. Equality and hashing fall back to object identity.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    public sealed class ForwardingStrategy : IEquatable<ForwardingStrategy> {
        /// <summary>
        /// per-forwarding name of this strategy to pass to plugins
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or Sets HistoryLabel
        /// </summary>
        public string HistoryLabel { get; set; }

        /// <summary>
        /// control the number of events sent in an inserted frame. May also be used as event source.
        /// </summary>
        public int? ChunkSize { get; set; }

        /// <summary>
        /// used only if chunkSize is non-zero, defines the query used to detect new event frames to forward
        /// </summary>
        public string ChunkQuery { get; set; }

        /// <summary>
        /// The number of times to distribute each delivered event. This value is unique to each forwarding.
        /// </summary>
        public int? UseCount { get; set; }

        /// <summary>
        /// Delivery without feedback
        /// </summary>
        public bool? NoAck { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        public List<SettingsProperty> Settings { get; set; }

        /// <summary>
        /// The Obsolete attribute causes a compile-time warning for direct calls from source. Every
        /// property starts null, Settings included.
        /// </summary>
        [Obsolete]
        public ForwardingStrategy() {
        }

        /// <summary>
        /// Invoked by ForwardingStrategyBuilder.Build() only. The this. prefix is needed because
        /// each parameter hides the property of the same name.
        /// </summary>
        private ForwardingStrategy(string Label, string HistoryLabel, int? ChunkSize, string ChunkQuery, int? UseCount, bool? NoAck, List<SettingsProperty> Settings) {
            this.Label = Label;
            this.HistoryLabel = HistoryLabel;
            this.ChunkSize = ChunkSize;
            this.ChunkQuery = ChunkQuery;
            this.UseCount = UseCount;
            this.NoAck = NoAck;
            this.Settings = Settings;
        }

        public static ForwardingStrategyBuilder Builder() {
            return new ForwardingStrategyBuilder();
        }

        /// <summary>
        /// Copies the seven values into a new builder. For example, s.With().ChunkSize(100).Build()
        /// yields a strategy with a chunk size of 100 that still shares s's Settings list.
        /// </summary>
        public ForwardingStrategyBuilder With() {
            return Builder()
                .Label( Label )
                .HistoryLabel( HistoryLabel )
                .ChunkSize( ChunkSize )
                .ChunkQuery( ChunkQuery )
                .UseCount( UseCount )
                .NoAck( NoAck )
                .Settings( Settings );
        }
        

        #region Object Impl

        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Reference comparison: two strategies with the same label and settings are equal only if
        /// they are the same object.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        public bool Equals(ForwardingStrategy other) {
            return Equals( (object) other );
        }

        /// <summary>
        /// Identity-based hash that agrees with the reference-based Equals.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null on both sides gives true, null on one side gives false, and otherwise the result is
        /// the reference check from the override.
        /// </summary>
        public static bool operator ==(ForwardingStrategy left, ForwardingStrategy right) {
            return Equals( left, right );
        }

        public static bool operator !=(ForwardingStrategy left, ForwardingStrategy right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// Each setter replaces one staged value and returns the builder. Nothing here links
        /// ChunkQuery to ChunkSize or checks UseCount, so any combination is accepted.
        /// </summary>
        public sealed class ForwardingStrategyBuilder {
            private string _Label;
            private string _HistoryLabel;
            private int? _ChunkSize;
            private string _ChunkQuery;
            private int? _UseCount;
            private bool? _NoAck;
            /// <summary>
            /// Holds the caller's list reference. Changes made to that list after it is set show up
            /// in strategies built from this builder.
            /// </summary>
            private List<SettingsProperty> _Settings;

            internal ForwardingStrategyBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public ForwardingStrategyBuilder Label(string value){
                _Label = value;
                return this;
            }

            public ForwardingStrategyBuilder HistoryLabel(string value){
                _HistoryLabel = value;
                return this;
            }

            public ForwardingStrategyBuilder ChunkSize(int? value){
                _ChunkSize = value;
                return this;
            }

            public ForwardingStrategyBuilder ChunkQuery(string value){
                _ChunkQuery = value;
                return this;
            }

            public ForwardingStrategyBuilder UseCount(int? value){
                _UseCount = value;
                return this;
            }

            public ForwardingStrategyBuilder NoAck(bool? value){
                _NoAck = value;
                return this;
            }

            public ForwardingStrategyBuilder Settings(List<SettingsProperty> value){
                _Settings = value;
                return this;
            }

            /// <summary>
            /// Validate runs first, then the private constructor receives the seven staged fields
            /// in declaration order. Fields never set stay null.
            /// </summary>
            public ForwardingStrategy Build() {
                Validate();
                return new ForwardingStrategy(_Label, _HistoryLabel, _ChunkSize, _ChunkQuery, _UseCount, _NoAck, _Settings);
            }

            private void Validate() {
            }
        }
    }
}
