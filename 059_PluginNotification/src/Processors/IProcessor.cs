/*
 * Contract for action processors: run an action for a binding and its trigger point, with optional
 * local variables. It also adds or removes state and action properties in a settings list, reacts
 * to point changes, contributes script documentation and reports whether it is enabled.
 */
using System.Collections.Generic;

using Valrotia;
using Valrotia.Wpf;

namespace Plugin_Notification.Processors
{
	public interface IProcessor
	{
		void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null);
		void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties);
		void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties);

		void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties);
		void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties);

		void OnPointChange(ActionBinding actionBinding, NotificationPoint scriptPoint);
		void AddDocItems(ActionDefinition action, ScriptDocItem rootItem);

		#region IsEnabled Property
		bool IsEnabled { get; }
		#endregion
	}
}
