/*
 * Describes one browse entry: whether it has children, whether it is an item, and its item name,
 * item path and name, each of which may be null. Instances come from the obsolete parameterless
 * constructor plus setters, or from the nested builder, which collects the five values in fields
 * and hands them to the private constructor in Build. With() copies all five current values into a
 * fresh builder for making modified copies. Equality, hashing and the operators rely on
 * System.Object, so two items with identical values are still unequal unless they are the same
 * instance.
 */
namespace IO.Swagger.config.Models {
    public sealed class OpcDaBrowseItem : System.IEquatable<OpcDaBrowseItem> {
        /// <summary>
        /// Null means no value was set, and the builder and constructor pass null through
        /// unchanged.
        /// </summary>
        public System.Nullable<bool> HasChildren { get; set; }

        public System.Nullable<bool> IsItem { get; set; }

        public string ItemName { get; set; }

        public string ItemPath { get; set; }

        public string Name { get; set; }

        [System.Obsolete]
        public OpcDaBrowseItem() {
        }

        private OpcDaBrowseItem(System.Nullable<bool> HasChildren, System.Nullable<bool> IsItem, string ItemName, string ItemPath, string Name) {
            this.HasChildren = HasChildren;
            this.IsItem = IsItem;
            this.ItemName = ItemName;
            this.ItemPath = ItemPath;
            this.Name = Name;
        }

        public static OpcDaBrowseItemBuilder Builder() {
            return new OpcDaBrowseItemBuilder();
        }

        public OpcDaBrowseItemBuilder With() {
            return Builder().HasChildren(this.HasChildren).IsItem(this.IsItem).ItemName(this.ItemName).ItemPath(this.ItemPath).Name(this.Name);
        }

        public override string ToString() {
            return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this);
        }

        /// <summary>
        /// The base here is System.Object, so this is reference equality, and GetHashCode below
        /// matches it by using the inherited identity hash.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        /// <summary>
        /// Casting to object routes the typed overload through the override above, which keeps both
        /// overloads consistent.
        /// </summary>
        public bool Equals(OpcDaBrowseItem other) {
            return this.Equals((object) other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }


        public static bool operator ==(OpcDaBrowseItem left, OpcDaBrowseItem right) {
            return System.Object.Equals(left, right);
        }


        public static bool operator !=(OpcDaBrowseItem left, OpcDaBrowseItem right) {
            return !System.Object.Equals(left, right);
        }

        public sealed class OpcDaBrowseItemBuilder {
            private System.Nullable<bool> _HasChildren;
            private System.Nullable<bool> _IsItem;
            private string _ItemName;
            private string _ItemPath;
            private string _Name;

            internal OpcDaBrowseItemBuilder() {
                this.SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public OpcDaBrowseItemBuilder HasChildren(System.Nullable<bool> value) {
                this._HasChildren = value;
                return this;
            }

            public OpcDaBrowseItemBuilder IsItem(System.Nullable<bool> value) {
                this._IsItem = value;
                return this;
            }

            public OpcDaBrowseItemBuilder ItemName(string value) {
                this._ItemName = value;
                return this;
            }

            public OpcDaBrowseItemBuilder ItemPath(string value) {
                this._ItemPath = value;
                return this;
            }

            public OpcDaBrowseItemBuilder Name(string value) {
                this._Name = value;
                return this;
            }

            /// <summary>
            /// Validate and SetupDefaults are empty, so Build accepts any combination of null
            /// values, and any field never set stays null.
            /// </summary>
            public OpcDaBrowseItem Build() {
                this.Validate();
                return new OpcDaBrowseItem(this._HasChildren, this._IsItem, this._ItemName, this._ItemPath, this._Name);
            }

            private void Validate() {
            }
        }
    }
}
