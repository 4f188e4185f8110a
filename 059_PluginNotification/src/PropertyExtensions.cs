using System.Collections.Generic;
using System.Linq;
using Valrotia;

namespace Plugin_Notification {
	public static class PropertyExtensions {
		// extension method for the SettingsList class to add a property defined by a ScriptDefinition object
		public static SettingsProperty AddScriptProperty(this SettingsList properties, string name, string label, string propertyCategory, int priority, ScriptDefinition scriptDefinition, List<SettingsProperty> availableProperties) {
			// The new property uses the script-definition template, with the ScriptDefinition
			// attached as its value.
			SettingsProperty newProperty = new SettingsProperty(name, null, label, Constants.ScriptDefinitionTemplate, "", propertyCategory, priority, scriptDefinition);
			return AddProperty(properties, newProperty, availableProperties);
		}

		// Add a property, based on a proposed property and a list of existing properties. If one ore more property matches the proposed property then that property is used.
		public static SettingsProperty AddProperty(this SettingsList properties, SettingsProperty proposedProperty, List<SettingsProperty> availableProperties) {
			// look for an existing property
			SettingsProperty existingProperty = FindProperty(proposedProperty.Name, availableProperties);
			// A matching property found by name keeps its stored data. Only its label and sort
			// order are taken from the proposed property, and it is removed from the available
			// list so it can't be matched twice.
			if (existingProperty == null) {
				// no existing property found, use the proposed property
				existingProperty = proposedProperty;
			}
			else {
				// move the existing property from the available list to the configured list, with the spec from the component description
				availableProperties.Remove(existingProperty);
				existingProperty.Label = proposedProperty.Label;
				existingProperty.SortOrder = proposedProperty.SortOrder;
			}
			// add the property
			properties.AddProperty(existingProperty);
			return existingProperty;
		}

		public static SettingsProperty FindProperty(string id, List<SettingsProperty> availableProperties) {
			// A null or empty id, or no list, matches nothing. With duplicate names, the first
			// match wins.
			if (string.IsNullOrEmpty(id) || availableProperties == null) return null;
			return availableProperties.FirstOrDefault(x => { return x.Name == id; });
		}
	}
}
