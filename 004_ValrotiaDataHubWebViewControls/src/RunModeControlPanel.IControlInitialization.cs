/*
 * Keeps the host's initialization string and, when the host reports completion, sets the flag that
 * lets UpdateStates run.
 */
namespace Valrotia.DataHubWebView.Controls
{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;

	public partial class RunModeControlPanel : IControlInitialization
	{
		#region IControlInitialization Members

		string IControlInitialization.InitializationString
		{
			get { return m_InitializationString; }
			set { m_InitializationString = value; }
		}

		bool IControlInitialization.CanInitializeMoreThanOnce
		{
			get { return true; }
		}

		void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
		{
			// Must be set before the calls below, because UpdateStates returns without effect
			// until this flag is true.
			m_InitializationComplete = true;

			UpdateComboBoxWidths();
			UpdateStates();
		}

		#endregion
	}
}
