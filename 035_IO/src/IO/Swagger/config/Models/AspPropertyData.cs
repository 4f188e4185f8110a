using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model holding a template folder name, documentation items and arbitrary data.
    /// Equality is by reference.
    /// </summary>
    public sealed class AspPropertyData : System.IEquatable<AspPropertyData>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public AspPropertyData() { } 
        private AspPropertyData(string TemplateFolderName, ScriptDocItem DocItems, object Data) 
        {
            this.TemplateFolderName = TemplateFolderName;
            this.DocItems = DocItems;
            this.Data = Data;
        }

        public static AspPropertyDataBuilder Builder()
        {
            return new AspPropertyDataBuilder();
        }
        /// <summary>
        /// The copy shares the DocItems and Data objects with this instance.
        /// </summary>
        public AspPropertyDataBuilder With ()
        {               
            return Builder ()
                .TemplateFolderName (TemplateFolderName)
                .DocItems (DocItems)
                .Data (Data);
        }

        /// <summary>
        /// The builder stores values as given. It does not copy or validate them.
        /// </summary>
        public sealed class AspPropertyDataBuilder
        {
            private string _TemplateFolderName;
            private ScriptDocItem _DocItems;
            private object _Data;

            internal AspPropertyDataBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// Nothing is defaulted here. Every field stays null unless set.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public AspPropertyDataBuilder TemplateFolderName (string value)
            { 
                _TemplateFolderName = value;
                return this; 
            }
            public AspPropertyDataBuilder DocItems (ScriptDocItem value)
            { 
                _DocItems = value;
                return this; 
            }
            /// <summary>
            /// Any object is accepted, and its runtime type is not constrained.
            /// </summary>
            public AspPropertyDataBuilder Data (object value)
            { 
                _Data = value;
                return this; 
            }

            /// <summary>
            /// Build never throws, because Validate is empty.
            /// </summary>
            public AspPropertyData Build()
            {
                Validate(); 
                return new AspPropertyData (_TemplateFolderName, _DocItems, _Data); 
            }

            private void Validate()
            {
            }
        }

        
        public string TemplateFolderName { get; set; }

        /// <summary>
        /// Gets or Sets DocItems
        /// </summary>            
        public ScriptDocItem DocItems { get; set; }

        /// <summary>
        /// Arbitrary data. Its runtime type depends on whatever the serializer or caller supplies.
        /// </summary>
        public object Data { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="AspPropertyData" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="AspPropertyData" />.</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="AspPropertyData"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="AspPropertyData"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="AspPropertyData"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This uses reference comparison, not a comparison of field contents.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if AspPropertyData instances are equal
        /// </summary>
        public bool Equals(AspPropertyData other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="AspPropertyData"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="AspPropertyData"/>.</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based to match Equals.
            return base.GetHashCode();
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are equal.</returns>
        public static bool operator == (AspPropertyData left, AspPropertyData right)
        {
            // Null-safe. Two nulls are equal.
            return object.Equals (left, right);
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are not equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are not equal.</returns>
        public static bool operator != (AspPropertyData left, AspPropertyData right)
        {
            return !object.Equals (left, right);
        }
    }

}
