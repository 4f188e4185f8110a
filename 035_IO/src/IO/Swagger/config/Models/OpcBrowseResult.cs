/*
 * Holds a browse result as a list of OpcDaBrowseItem entries. It can be built with the obsolete
 * parameterless constructor and property setters, or with the nested builder, whose Build passes
 * the stored list to the private constructor. With() starts a builder preloaded from the current
 * instance, so a changed copy can be made. Equality and hashing fall through to System.Object, so
 * instances compare by reference.
 */
namespace IO.Swagger.config.Models {
    public sealed class OpcBrowseResult : System.IEquatable<OpcBrowseResult> {
        public System.Collections.Generic.List<OpcDaBrowseItem> Items { get; set; }

        [System.Obsolete]
        public OpcBrowseResult() {
        }

        private OpcBrowseResult(System.Collections.Generic.List<OpcDaBrowseItem> Items) {
            this.Items = Items;
        }

        public static OpcBrowseResultBuilder Builder() {
            return new OpcBrowseResultBuilder();
        }

        public OpcBrowseResultBuilder With() {
            // The builder receives the same list reference, so a result built from it shares that
            // list with this instance.
            return Builder().Items(this.Items);
        }

        public override string ToString() {
            return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this);
        }

        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public bool Equals(OpcBrowseResult other) {
            return this.Equals((object) other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }


        /// <summary>
        /// Object.Equals returns true for two nulls and false when only one side is null before it
        /// calls Equals, so == does not throw on null operands.
        /// </summary>
        public static bool operator ==(OpcBrowseResult left, OpcBrowseResult right) {
            return System.Object.Equals(left, right);
        }


        public static bool operator !=(OpcBrowseResult left, OpcBrowseResult right) {
            return !System.Object.Equals(left, right);
        }

        public sealed class OpcBrowseResultBuilder {
            private System.Collections.Generic.List<OpcDaBrowseItem> _Items;

            internal OpcBrowseResultBuilder() {
                this.SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public OpcBrowseResultBuilder Items(System.Collections.Generic.List<OpcDaBrowseItem> value) {
                this._Items = value;
                return this;
            }

            public OpcBrowseResult Build() {
                this.Validate();
                return new OpcBrowseResult(this._Items);
            }

            private void Validate() {
            }
        }
    }
}
