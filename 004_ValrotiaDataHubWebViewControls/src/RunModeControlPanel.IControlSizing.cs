/*
 * Lets the host resize the panel by hand only when AutoSize is off, and refreshes the layout after
 * each resize.
 */
namespace Valrotia.DataHubWebView.Controls
{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;

	public partial class RunModeControlPanel : IControlSizing
	{
		#region IControlSizing Members

		bool IControlSizing.CanResize
		{
			get { return !AutoSize; }
		}

		bool IControlSizing.NeedsResizeNotification
		{
			get { return true; }
		}

		void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
		{
			// Once an auto-size animation has been created, resizes no longer call UpdateStates or
			// restart its size timer.
			if (m_AutoSizeAnimation == null)
				UpdateStates();
		}

		#endregion
	}
}
