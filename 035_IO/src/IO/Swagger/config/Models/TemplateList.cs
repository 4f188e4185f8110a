/*
 * Groups a list of SaveTemplateParameters under a TemplateType string. The nested builder stores
 * both values, and Build hands them to the private constructor after an empty Validate step.
 * With() seeds a new builder from the current instance. ToString delegates to Sharpility's
 * property formatter, while equality, hashing and ==/!= use System.Object, so comparison is by
 * reference.
 */
namespace IO.Swagger.config.Models {
    public sealed class TemplateList : System.IEquatable<TemplateList> {
        public string TemplateType { get; set; }

        public System.Collections.Generic.List<SaveTemplateParameters> Templates { get; set; }

        [System.Obsolete]
        public TemplateList() {
        }

        private TemplateList(string TemplateType, System.Collections.Generic.List<SaveTemplateParameters> Templates) {
            this.TemplateType = TemplateType;
            this.Templates = Templates;
        }

        public static TemplateListBuilder Builder() {
            return new TemplateListBuilder();
        }

        public TemplateListBuilder With() {
            // Templates is passed by reference, so a copy built from this builder shares the same
            // list, and adding to one changes the other.
            return Builder().TemplateType(this.TemplateType).Templates(this.Templates);
        }

        public override string ToString() {
            return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this);
        }

        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public bool Equals(TemplateList other) {
            return this.Equals((object) other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }


        /// <summary>
        /// Two distinct TemplateList instances with equal TemplateType and Templates still compare
        /// unequal here, since Equals is the inherited reference check.
        /// </summary>
        public static bool operator ==(TemplateList left, TemplateList right) {
            return System.Object.Equals(left, right);
        }


        public static bool operator !=(TemplateList left, TemplateList right) {
            return !System.Object.Equals(left, right);
        }

        public sealed class TemplateListBuilder {
            private string _TemplateType;
            private System.Collections.Generic.List<SaveTemplateParameters> _Templates;

            internal TemplateListBuilder() {
                this.SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public TemplateListBuilder TemplateType(string value) {
                this._TemplateType = value;
                return this;
            }

            /// <summary>
            /// Setters can be called in any order and repeated: the last value wins, and null is
            /// stored as given.
            /// </summary>
            public TemplateListBuilder Templates(System.Collections.Generic.List<SaveTemplateParameters> value) {
                this._Templates = value;
                return this;
            }

            public TemplateList Build() {
                this.Validate();
                return new TemplateList(this._TemplateType, this._Templates);
            }

            private void Validate() {
            }
        }
    }
}
