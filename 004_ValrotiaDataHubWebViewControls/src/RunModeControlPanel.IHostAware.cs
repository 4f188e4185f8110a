/*
 * Connects the panel to its host. Event handlers move from any previous application to the new
 * one, and then the displayed state is refreshed. The page element is kept for later sizing and
 * grab-handle updates.
 */
namespace Valrotia.DataHubWebView.Controls
{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;

	public partial class RunModeControlPanel : IHostAware
	{
		#region IHostAware

		public void SetHostingApplication(IApplication hostingApplication)
		{
			if (m_HostingApplication != null)
			{
				// The old host is unsubscribed first, so a replaced application no longer drives
				// this panel. Dispose removes these same three handlers.
				m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
				m_HostingApplication.UICultureChanged -= HostingApplication_UICultureChanged;
				m_HostingApplication.ZoomChanged -= HostingApplication_ZoomChanged;
			}

			m_HostingApplication = hostingApplication;

			if (hostingApplication != null)
			{
				hostingApplication.EditorModeChanged += HostingApplication_EditorModeChanged;
				hostingApplication.UICultureChanged += HostingApplication_UICultureChanged;
				hostingApplication.ZoomChanged += HostingApplication_ZoomChanged;
			}

			// Before InitializationComplete this call returns at once, so the first real refresh
			// happens there.
			UpdateStates();
		}

		public void SetHostingPage(IPage hostingPage)
		{
			// Do nothing.
		}

		public void SetHostingElement(IPageElement hostingElement)
		{
			m_HostingElement = hostingElement;
		}

		#endregion

	}
}
