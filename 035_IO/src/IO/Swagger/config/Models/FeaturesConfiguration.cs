/*
 * Bundles the update and licensing state of a DataHub installation: remote update permissions,
 * install branch, current and available version strings, a numeric result and status text for
 * comparing those versions, restart and upgrade flags, a public key file path, and a list of
 * license states. A nested builder stages each value through chained setters. Build() passes the
 * staged values to a private constructor, and With() reloads an existing instance into a new
 * builder. The LicenseStates list is passed along by reference at every step, so a configuration
 * built from With() shares its list with the source. Equality and hashing use object identity
 * only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Every property is nullable or a reference, so any value may be absent on a built instance.
    /// </summary>
    public sealed class FeaturesConfiguration : IEquatable<FeaturesConfiguration> {
        /// <summary>
        /// Gets or Sets EnableRemoteUpdates
        /// </summary>
        public bool? EnableRemoteUpdates { get; set; }

        /// <summary>
        /// Gets or Sets AllowRemoteVersionUpdates
        /// </summary>
        public bool? AllowRemoteVersionUpdates { get; set; }

        /// <summary>
        /// Gets or Sets AllowFileServerUpdates
        /// </summary>
        public bool? AllowFileServerUpdates { get; set; }

        /// <summary>
        /// Gets or Sets IsFileServerQueryPending
        /// </summary>
        public bool? IsFileServerQueryPending { get; set; }

        /// <summary>
        /// Gets or Sets InstallBranch
        /// </summary>
        public string InstallBranch { get; set; }

        /// <summary>
        /// Gets or Sets CurrentDataHubVersion
        /// </summary>
        public string CurrentDataHubVersion { get; set; }

        /// <summary>
        /// Gets or Sets AvailableDataHubFileServerVersion
        /// </summary>
        public string AvailableDataHubFileServerVersion { get; set; }

        /// <summary>
        /// Gets or Sets DataHubFileServerVersionComparison
        /// </summary>
        public int? DataHubFileServerVersionComparison { get; set; }

        /// <summary>
        /// Gets or Sets StatusOfDataHubFileServerVersionComparison
        /// </summary>
        public string StatusOfDataHubFileServerVersionComparison { get; set; }

        /// <summary>
        /// Gets or Sets CanUpgradeDataHubFileServerVersion
        /// </summary>
        public bool? CanUpgradeDataHubFileServerVersion { get; set; }

        /// <summary>
        /// Gets or Sets CanRestartDataHub
        /// </summary>
        public bool? CanRestartDataHub { get; set; }

        /// <summary>
        /// Gets or Sets PublicKeyFile
        /// </summary>
        public string PublicKeyFile { get; set; }

        /// <summary>
        /// Gets or Sets LicenseStates
        /// </summary>
        public List<LicenseState> LicenseStates { get; set; }

        /// <summary>
        /// The Obsolete attribute raises a compiler warning where this is called from source. It
        /// leaves all thirteen properties null, including the LicenseStates list.
        /// </summary>
        [Obsolete]
        public FeaturesConfiguration() {
        }

        /// <summary>
        /// Called only from the builder. Each parameter shadows its property, so the this. prefix
        /// is what makes the assignment reach the property.
        /// </summary>
        private FeaturesConfiguration(bool? EnableRemoteUpdates, bool? AllowRemoteVersionUpdates, bool? AllowFileServerUpdates, bool? IsFileServerQueryPending, string InstallBranch, string CurrentDataHubVersion, string AvailableDataHubFileServerVersion, int? DataHubFileServerVersionComparison, string StatusOfDataHubFileServerVersionComparison, bool? CanUpgradeDataHubFileServerVersion, bool? CanRestartDataHub, string PublicKeyFile, List<LicenseState> LicenseStates) {
            this.EnableRemoteUpdates = EnableRemoteUpdates;
            this.AllowRemoteVersionUpdates = AllowRemoteVersionUpdates;
            this.AllowFileServerUpdates = AllowFileServerUpdates;
            this.IsFileServerQueryPending = IsFileServerQueryPending;
            this.InstallBranch = InstallBranch;
            this.CurrentDataHubVersion = CurrentDataHubVersion;
            this.AvailableDataHubFileServerVersion = AvailableDataHubFileServerVersion;
            this.DataHubFileServerVersionComparison = DataHubFileServerVersionComparison;
            this.StatusOfDataHubFileServerVersionComparison = StatusOfDataHubFileServerVersionComparison;
            this.CanUpgradeDataHubFileServerVersion = CanUpgradeDataHubFileServerVersion;
            this.CanRestartDataHub = CanRestartDataHub;
            this.PublicKeyFile = PublicKeyFile;
            this.LicenseStates = LicenseStates;
        }

        public static FeaturesConfigurationBuilder Builder() {
            return new FeaturesConfigurationBuilder();
        }

        /// <summary>
        /// Copies all thirteen values into a new builder. The LicenseStates list is not cloned, so
        /// adding a LicenseState through the copy's list also changes the original's list.
        /// Assigning a new list through the builder's LicenseStates setter keeps the two apart.
        /// </summary>
        public FeaturesConfigurationBuilder With() {
            return Builder()
                .EnableRemoteUpdates( EnableRemoteUpdates )
                .AllowRemoteVersionUpdates( AllowRemoteVersionUpdates )
                .AllowFileServerUpdates( AllowFileServerUpdates )
                .IsFileServerQueryPending( IsFileServerQueryPending )
                .InstallBranch( InstallBranch )
                .CurrentDataHubVersion( CurrentDataHubVersion )
                .AvailableDataHubFileServerVersion( AvailableDataHubFileServerVersion )
                .DataHubFileServerVersionComparison( DataHubFileServerVersionComparison )
                .StatusOfDataHubFileServerVersionComparison( StatusOfDataHubFileServerVersionComparison )
                .CanUpgradeDataHubFileServerVersion( CanUpgradeDataHubFileServerVersion )
                .CanRestartDataHub( CanRestartDataHub )
                .PublicKeyFile( PublicKeyFile )
                .LicenseStates( LicenseStates );
        }
        

        #region Object Impl

        /// <summary>
        /// Output comes from the PropertiesToString extension in Sharpility.Extensions.
        /// </summary>
        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Reference equality from object: two configurations reporting the same versions and flags
        /// are still unequal unless they are one instance.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        public bool Equals(FeaturesConfiguration other) {
            return Equals( (object) other );
        }

        /// <summary>
        /// Identity hash, consistent with the reference-based Equals.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls, false when only one side is null,
        /// and otherwise defers to the reference comparison.
        /// </summary>
        public static bool operator ==(FeaturesConfiguration left, FeaturesConfiguration right) {
            return Equals( left, right );
        }

        /// <summary>
        /// Negates the same check, so two separately built configurations are always != even when
        /// their values match.
        /// </summary>
        public static bool operator !=(FeaturesConfiguration left, FeaturesConfiguration right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// The builder can be reused: each Build() makes a new instance. Instances built from one
        /// builder share the same LicenseStates list object if it was set once.
        /// </summary>
        public sealed class FeaturesConfigurationBuilder {
            private bool? _EnableRemoteUpdates;
            private bool? _AllowRemoteVersionUpdates;
            private bool? _AllowFileServerUpdates;
            private bool? _IsFileServerQueryPending;
            private string _InstallBranch;
            private string _CurrentDataHubVersion;
            private string _AvailableDataHubFileServerVersion;
            private int? _DataHubFileServerVersionComparison;
            private string _StatusOfDataHubFileServerVersionComparison;
            private bool? _CanUpgradeDataHubFileServerVersion;
            private bool? _CanRestartDataHub;
            private string _PublicKeyFile;
            /// <summary>
            /// Holds the caller's list reference as given, with no copy taken. Null until
            /// LicenseStates() is called.
            /// </summary>
            private List<LicenseState> _LicenseStates;

            /// <summary>
            /// Internal constructor, so outside this assembly callers reach it through Builder() or
            /// With().
            /// </summary>
            internal FeaturesConfigurationBuilder() {
                SetupDefaults();
            }

            /// <summary>
            /// Assigns nothing, so all thirteen staged fields remain null until set.
            /// </summary>
            private void SetupDefaults() {
            }

            public FeaturesConfigurationBuilder EnableRemoteUpdates(bool? value){
                _EnableRemoteUpdates = value;
                return this;
            }

            public FeaturesConfigurationBuilder AllowRemoteVersionUpdates(bool? value){
                _AllowRemoteVersionUpdates = value;
                return this;
            }

            public FeaturesConfigurationBuilder AllowFileServerUpdates(bool? value){
                _AllowFileServerUpdates = value;
                return this;
            }

            public FeaturesConfigurationBuilder IsFileServerQueryPending(bool? value){
                _IsFileServerQueryPending = value;
                return this;
            }

            public FeaturesConfigurationBuilder InstallBranch(string value){
                _InstallBranch = value;
                return this;
            }

            public FeaturesConfigurationBuilder CurrentDataHubVersion(string value){
                _CurrentDataHubVersion = value;
                return this;
            }

            public FeaturesConfigurationBuilder AvailableDataHubFileServerVersion(string value){
                _AvailableDataHubFileServerVersion = value;
                return this;
            }

            public FeaturesConfigurationBuilder DataHubFileServerVersionComparison(int? value){
                _DataHubFileServerVersionComparison = value;
                return this;
            }

            public FeaturesConfigurationBuilder StatusOfDataHubFileServerVersionComparison(string value){
                _StatusOfDataHubFileServerVersionComparison = value;
                return this;
            }

            public FeaturesConfigurationBuilder CanUpgradeDataHubFileServerVersion(bool? value){
                _CanUpgradeDataHubFileServerVersion = value;
                return this;
            }

            public FeaturesConfigurationBuilder CanRestartDataHub(bool? value){
                _CanRestartDataHub = value;
                return this;
            }

            public FeaturesConfigurationBuilder PublicKeyFile(string value){
                _PublicKeyFile = value;
                return this;
            }

            /// <summary>
            /// Stores the list reference itself. Later changes to that list by the caller show up
            /// in any instance built from this builder.
            /// </summary>
            public FeaturesConfigurationBuilder LicenseStates(List<LicenseState> value){
                _LicenseStates = value;
                return this;
            }

            /// <summary>
            /// Runs Validate, then passes the thirteen staged values to the private constructor in
            /// declaration order. Unset fields arrive as null.
            /// </summary>
            public FeaturesConfiguration Build() {
                Validate();
                return new FeaturesConfiguration(_EnableRemoteUpdates, _AllowRemoteVersionUpdates, _AllowFileServerUpdates, _IsFileServerQueryPending, _InstallBranch, _CurrentDataHubVersion, _AvailableDataHubFileServerVersion, _DataHubFileServerVersionComparison, _StatusOfDataHubFileServerVersionComparison, _CanUpgradeDataHubFileServerVersion, _CanRestartDataHub, _PublicKeyFile, _LicenseStates);
            }

            private void Validate() {
            }
        }
    }
}
