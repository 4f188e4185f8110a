using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model describing an action type. It holds its settings, point definitions, states
    /// and bindings as lists. Equality is by reference.
    /// </summary>
    public sealed class ActionDefinition : System.IEquatable<ActionDefinition>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public ActionDefinition() { } 
        private ActionDefinition(string Id, bool? IsEnabled, string Name, string ActionType, List<SettingsProperty> Properties, List<PointDefinition> PointDefinitions, List<PointBinding> ExamplePointBindings, List<ActionState> ActionStates, List<ActionBinding> ActionBindings) 
        {
            this.Id = Id;
            this.IsEnabled = IsEnabled;
            this.Name = Name;
            this.ActionType = ActionType;
            this.Properties = Properties;
            this.PointDefinitions = PointDefinitions;
            this.ExamplePointBindings = ExamplePointBindings;
            this.ActionStates = ActionStates;
            this.ActionBindings = ActionBindings;
        }

        public static ActionDefinitionBuilder Builder()
        {
            return new ActionDefinitionBuilder();
        }
        /// <summary>
        /// All five lists are passed on by reference. The copy and this instance share them until
        /// one side assigns a new list.
        /// </summary>
        public ActionDefinitionBuilder With ()
        {               
            return Builder ()
                .Id (Id)
                .IsEnabled (IsEnabled)
                .Name (Name)
                .ActionType (ActionType)
                .Properties (Properties)
                .PointDefinitions (PointDefinitions)
                .ExamplePointBindings (ExamplePointBindings)
                .ActionStates (ActionStates)
                .ActionBindings (ActionBindings);
        }

        /// <summary>
        /// The builder stores every value as given. It does not copy, null-check or validate.
        /// </summary>
        public sealed class ActionDefinitionBuilder
        {
            private string _Id;
            private bool? _IsEnabled;
            private string _Name;
            private string _ActionType;
            private List<SettingsProperty> _Properties;
            private List<PointDefinition> _PointDefinitions;
            private List<PointBinding> _ExamplePointBindings;
            private List<ActionState> _ActionStates;
            private List<ActionBinding> _ActionBindings;

            internal ActionDefinitionBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// Nothing is defaulted here. All lists stay null until they are set, so consumers must
            /// handle null as well as empty.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public ActionDefinitionBuilder Id (string value)
            { 
                _Id = value;
                return this; 
            }
            public ActionDefinitionBuilder IsEnabled (bool? value)
            { 
                _IsEnabled = value;
                return this; 
            }
            public ActionDefinitionBuilder Name (string value)
            { 
                _Name = value;
                return this; 
            }
            public ActionDefinitionBuilder ActionType (string value)
            { 
                _ActionType = value;
                return this; 
            }
            public ActionDefinitionBuilder Properties (List<SettingsProperty> value)
            { 
                _Properties = value;
                return this; 
            }
            public ActionDefinitionBuilder PointDefinitions (List<PointDefinition> value)
            { 
                _PointDefinitions = value;
                return this; 
            }
            public ActionDefinitionBuilder ExamplePointBindings (List<PointBinding> value)
            { 
                _ExamplePointBindings = value;
                return this; 
            }
            public ActionDefinitionBuilder ActionStates (List<ActionState> value)
            { 
                _ActionStates = value;
                return this; 
            }
            /// <summary>
            /// ActionBinding in turn holds an ActionDefinition, so object graphs can be cyclic.
            /// Reflection-based ToString or serialization should be considered before linking both
            /// directions.
            /// </summary>
            public ActionDefinitionBuilder ActionBindings (List<ActionBinding> value)
            { 
                _ActionBindings = value;
                return this; 
            }

            /// <summary>
            /// Build never fails, because Validate accepts every state.
            /// </summary>
            public ActionDefinition Build()
            {
                Validate(); 
                return new ActionDefinition (_Id, _IsEnabled, _Name, _ActionType, _Properties, _PointDefinitions, _ExamplePointBindings, _ActionStates, _ActionBindings); 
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
        ///  Whether instance is enabled. Default: &lt;code&gt;true&lt;/code&gt;
        /// </summary>
        public bool? IsEnabled { get; set; }

        public string Name { get; set; }

        public string ActionType { get; set; }

        /// <summary>
        ///  Specifies the settings instance
        /// </summary>
        public List<SettingsProperty> Properties { get; set; }

        /// <summary>
        ///  Specifies names and roles of tags referenced by the binding instance
        /// </summary>
        public List<PointDefinition> PointDefinitions { get; set; }

        /// <summary>
        ///  Examples for pointBindings within this bindingsType. 
        /// </summary>
        public List<PointBinding> ExamplePointBindings { get; set; }

        /// <summary>
        ///  State of the binding type
        /// </summary>
        public List<ActionState> ActionStates { get; set; }

        /// <summary>
        ///  List of all action bindings
        /// </summary>
        public List<ActionBinding> ActionBindings { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="ActionDefinition" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="ActionDefinition" />.</returns>
        public override string ToString()
        {
            // PropertiesToString goes through the properties reflectively, which includes every
            // list.
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="ActionDefinition"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="ActionDefinition"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="ActionDefinition"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This uses reference comparison, so two definitions with the same Id are distinct.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ActionDefinition instances are equal
        /// </summary>
        public bool Equals(ActionDefinition other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="ActionDefinition"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="ActionDefinition"/>.</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based and stays consistent with Equals.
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
        public static bool operator == (ActionDefinition left, ActionDefinition right)
        {
            // Null-safe. Two null references compare equal.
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
        public static bool operator != (ActionDefinition left, ActionDefinition right)
        {
            return !object.Equals (left, right);
        }
    }

}
