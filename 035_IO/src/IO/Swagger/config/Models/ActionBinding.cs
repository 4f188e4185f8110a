using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model for one action binding, built by the serializer or by ActionBindingBuilder.
    /// Equality is by reference.
    /// </summary>
    public sealed class ActionBinding : System.IEquatable<ActionBinding>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public ActionBinding() { } 
        private ActionBinding(string Id, bool? IsRegex, bool? IsEnabled, object UserData, bool? IsLive, ActionDefinition Definition, List<PointBinding> PointBindings) 
        {
            this.Id = Id;
            this.IsRegex = IsRegex;
            this.IsEnabled = IsEnabled;
            this.UserData = UserData;
            this.IsLive = IsLive;
            this.Definition = Definition;
            this.PointBindings = PointBindings;
        }

        public static ActionBindingBuilder Builder()
        {
            return new ActionBindingBuilder();
        }
        /// <summary>
        /// The copy shares the PointBindings list, Definition and UserData objects with this
        /// instance. Changes made through either one are visible in both.
        /// </summary>
        public ActionBindingBuilder With ()
        {               
            return Builder ()
                .Id (Id)
                .IsRegex (IsRegex)
                .IsEnabled (IsEnabled)
                .UserData (UserData)
                .IsLive (IsLive)
                .Definition (Definition)
                .PointBindings (PointBindings);
        }

        /// <summary>
        /// The builder neither checks nor copies its values. Lists and objects passed in are stored
        /// as the same references.
        /// </summary>
        public sealed class ActionBindingBuilder
        {
            private string _Id;
            private bool? _IsRegex;
            private bool? _IsEnabled;
            private object _UserData;
            private bool? _IsLive;
            private ActionDefinition _Definition;
            private List<PointBinding> _PointBindings;

            internal ActionBindingBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// Nothing is defaulted here. IsEnabled and IsLive stay null even though their
            /// documentation gives defaults of true and false.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public ActionBindingBuilder Id (string value)
            { 
                _Id = value;
                return this; 
            }
            public ActionBindingBuilder IsRegex (bool? value)
            { 
                _IsRegex = value;
                return this; 
            }
            public ActionBindingBuilder IsEnabled (bool? value)
            { 
                _IsEnabled = value;
                return this; 
            }
            public ActionBindingBuilder UserData (object value)
            { 
                _UserData = value;
                return this; 
            }
            public ActionBindingBuilder IsLive (bool? value)
            { 
                _IsLive = value;
                return this; 
            }
            public ActionBindingBuilder Definition (ActionDefinition value)
            { 
                _Definition = value;
                return this; 
            }
            /// <summary>
            /// The list is stored by reference. Later changes to the caller's list also show in the
            /// built instance.
            /// </summary>
            public ActionBindingBuilder PointBindings (List<PointBinding> value)
            { 
                _PointBindings = value;
                return this; 
            }

            /// <summary>
            /// Each Build call creates a new instance, but instances built from the same builder
            /// share its list and object references.
            /// </summary>
            public ActionBinding Build()
            {
                Validate(); 
                return new ActionBinding (_Id, _IsRegex, _IsEnabled, _UserData, _IsLive, _Definition, _PointBindings); 
            }

            private void Validate()
            {
            }
        }

        
        /// <summary>
        ///  UUID of the bindingType, Unique ID specified when plugin is started
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Tag mask as Regular Expression. Use pre- and suffix to identify an exact tag (&#39;^&#39; + tag + &#39;$&#39;). Omit the suffix to search for any tag starting with &lt;code&gt;tag&lt;/code&gt;
        /// </summary>
        public bool? IsRegex { get; set; }

        /// <summary>
        ///  Whether instance is enabled. Default: &lt;code&gt;true&lt;/code&gt;
        /// </summary>
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Arbitrary data. Its runtime type depends on whatever the serializer or caller supplies.
        /// </summary>
        public object UserData { get; set; }

        /// <summary>
        ///  Whether instance is running. Default: &lt;code&gt;false&lt;/code&gt;
        /// </summary>
        public bool? IsLive { get; set; }

        /// <summary>
        /// Gets or Sets Definition
        /// </summary>            
        public ActionDefinition Definition { get; set; }

        /// <summary>
        ///  Specifies tag names and the roles of tags within this instance
        /// </summary>
        public List<PointBinding> PointBindings { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="ActionBinding" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="ActionBinding" />.</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="ActionBinding"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="ActionBinding"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="ActionBinding"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This compares references only, so equal Ids do not make two bindings equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ActionBinding instances are equal
        /// </summary>
        public bool Equals(ActionBinding other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="ActionBinding"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="ActionBinding"/>.</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based to match Equals, so mutating properties does not change
            // it.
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
        public static bool operator == (ActionBinding left, ActionBinding right)
        {
            // Two nulls are equal, and null is never equal to an instance.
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
        public static bool operator != (ActionBinding left, ActionBinding right)
        {
            return !object.Equals (left, right);
        }
    }

}
