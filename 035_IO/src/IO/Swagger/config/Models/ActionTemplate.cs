using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model pairing a template name with an ActionDefinition. Equality is by reference.
    /// </summary>
    public sealed class ActionTemplate : System.IEquatable<ActionTemplate>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public ActionTemplate() { } 
        private ActionTemplate(string TemplateName, ActionDefinition ActionDefinition) 
        {
            this.TemplateName = TemplateName;
            this.ActionDefinition = ActionDefinition;
        }

        public static ActionTemplateBuilder Builder()
        {
            return new ActionTemplateBuilder();
        }
        public ActionTemplateBuilder With ()
        {               
            // The this qualifier is required here. Inside this class the bare name
            // ActionDefinition would be read as the type, not the property.
            return Builder ()
                .TemplateName (TemplateName)
                .ActionDefinition (this.ActionDefinition);
        }

        /// <summary>
        /// The builder stores values as given. The definition is not copied and not null-checked.
        /// </summary>
        public sealed class ActionTemplateBuilder
        {
            private string _TemplateName;
            private ActionDefinition _ActionDefinition;

            internal ActionTemplateBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// Nothing is defaulted here. Both fields stay null unless set.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public ActionTemplateBuilder TemplateName (string value)
            { 
                _TemplateName = value;
                return this; 
            }
            /// <summary>
            /// The definition is shared by reference, so changes made to it later show in every
            /// template built with it.
            /// </summary>
            public ActionTemplateBuilder ActionDefinition (ActionDefinition value)
            { 
                _ActionDefinition = value;
                return this; 
            }

            /// <summary>
            /// Build never throws, because Validate is empty.
            /// </summary>
            public ActionTemplate Build()
            {
                Validate(); 
                return new ActionTemplate (_TemplateName, _ActionDefinition); 
            }

            private void Validate()
            {
            }
        }

        
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or Sets ActionDefinition
        /// </summary>            
        public ActionDefinition ActionDefinition { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="ActionTemplate" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="ActionTemplate" />.</returns>
        public override string ToString()
        {
            // The text includes the nested definition through its own ToString.
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="ActionTemplate"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="ActionTemplate"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="ActionTemplate"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This uses reference comparison, so templates with the same name are still distinct.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ActionTemplate instances are equal
        /// </summary>
        public bool Equals(ActionTemplate other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="ActionTemplate"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="ActionTemplate"/>.</returns>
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
        public static bool operator == (ActionTemplate left, ActionTemplate right)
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
        public static bool operator != (ActionTemplate left, ActionTemplate right)
        {
            return !object.Equals (left, right);
        }
    }

}
