using System.Collections.ObjectModel;
using System.Linq;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Notifications
{
    /// <summary>
    /// Keeps an action's binding lists in step with its point definitions.
    /// </summary>
    public static class NotificationExtensions
    {
        /// <summary>
        /// The action's example values: one per point definition, in their order, each keeping the
        /// value it had under its variable name.
        /// </summary>
        public static void SyncExampleBindings(this ActionDefinition action)
        {
            if (action.ExamplePointBindings == null)
            {
                action.ExamplePointBindings = new ObservableCollection<PointBinding>();
            }
            SyncBindings(action, action.ExamplePointBindings);
        }

        /// <summary>
        /// Makes the list hold one binding per point definition of the action, in their order;
        /// a binding already there for a variable keeps its value, the others go.
        /// </summary>
        public static void SyncBindings(ActionDefinition action, ObservableCollection<PointBinding> bindings)
        {
            var definitions = action.PointDefinitions ?? new ObservableCollection<PointDefinition>();
            var old = bindings.ToList();
            bindings.Clear();
            foreach (var definition in definitions)
            {
                var binding = old.FirstOrDefault(x => x.VariableName == definition.VariableName)
                    ?? new PointBinding(definition, "", definition.VariableName, false);
                binding.Definition = definition;
                bindings.Add(binding);
            }
        }
    }
}
