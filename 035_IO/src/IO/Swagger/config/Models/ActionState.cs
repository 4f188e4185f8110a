using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model pairing an enabled flag with a list of settings. Equality is by reference.
    /// </summary>
    public sealed class ActionState : System.IEquatable<ActionState>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public ActionState() { } 
        private ActionState(bool? IsEnabled, List<SettingsProperty> Properties) 
        {
            this.IsEnabled = IsEnabled;
            this.Properties = Properties;
        }

        public static ActionStateBuilder Builder()
        {
            return new ActionStateBuilder();
        }
        /// <summary>
        /// The copy shares the Properties list with this instance.
        /// </summary>
        public ActionStateBuilder With ()
        {               
            return Builder ()
                .IsEnabled (IsEnabled)
                .Properties (Properties);
        }

        /// <summary>
        /// The builder keeps what it is given. It does no defaulting, copying or validation.
        /// </summary>
        public sealed class ActionStateBuilder
        {
            private bool? _IsEnabled;
            private List<SettingsProperty> _Properties;

            internal ActionStateBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// IsEnabled stays null unless set, even though its documentation gives a default of
            /// true.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public ActionStateBuilder IsEnabled (bool? value)
            { 
                _IsEnabled = value;
                return this; 
            }
            /// <summary>
            /// The list is stored by reference, and null is accepted.
            /// </summary>
            public ActionStateBuilder Properties (List<SettingsProperty> value)
            { 
                _Properties = value;
                return this; 
            }

            /// <summary>
            /// Every call returns a new instance that wraps the same list reference.
            /// </summary>
            public ActionState Build()
            {
                Validate(); 
                return new ActionState (_IsEnabled, _Properties); 
            }

            private void Validate()
            {
            }
        }

        
        /// <summary>
        ///  Whether instance is enabled. Default: &lt;code&gt;true&lt;/code&gt;
        /// </summary>
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// This may be null when it was never set. Check before enumerating.
        /// </summary>
        public List<SettingsProperty> Properties { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="ActionState" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="ActionState" />.</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="ActionState"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="ActionState"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="ActionState"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This uses reference comparison, not a comparison of the flag and the list contents.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ActionState instances are equal
        /// </summary>
        public bool Equals(ActionState other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="ActionState"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="ActionState"/>.</returns>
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
        public static bool operator == (ActionState left, ActionState right)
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
        public static bool operator != (ActionState left, ActionState right)
        {
            return !object.Equals (left, right);
        }
    }

}
