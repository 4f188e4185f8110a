/*
 * Registers the security plugin with the hub, starts a worker on load that restores missing
 * security entries, and supplies the configuration page. SetConfigurationThread records the
 * current worker and subscribes to its Terminating event. The handler for that event unsubscribes
 * and clears both the worker and the page reference. TranslateConfigWindow changes no text unless
 * OnInitConfig has built a page since the last reset.
 */
using Valrotia ;
using System ;
using System.Windows.Forms ;

namespace Plugin_Security
{
	public class SecurityMain : PluginClass
	{

		private ConfigWindow cw;

		public SecurityThread ConfigThread ;

		public SecurityMain()
		{
			this.m_HaveConfig=true;
			this.m_PluginName="Security";
			this.m_IconLabel="Security";
			this.m_LicenseAbbrev = "CORE" ;
			this.m_TranslationDomain = "security";
			this.m_IconFile="Security.bmp" ;
		}


		public void TranslateConfigWindow()
		{
			if(cw==null)
			{
				return;
			}

			cw.BConfigure.Text = _("Configure Permissions");
			cw.groupBox1.Text = _("Maintenance");
			cw.BResetDefaults.Text = _("Reset Default Users and Groups");
			cw.BResetDatabase.Text = _("Reset Entire Permission Database");
		}
		
		public override void OnLoadComplete(string commandline)
		{
			base.OnLoadComplete (commandline);

			m_ConfigLabel = _("Configure Users and Groups");

			SecurityThread th ;
			SecurityThreadArg arg = new SecurityThreadArg(this, true, SecurityInitializeType.ResetMissing) ;
			th = base.InstantiateThread("Plugin_Security.SecurityThread", arg) as SecurityThread ;
			this.SetConfigurationThread(th) ;
		}


		public override Control OnInitConfig()
		{
			cw=new ConfigWindow();
			cw.Plugin = this;

			this.TranslateConfigWindow();

			return cw ;
		}


		public override void OnApplyConfig()
		{
		}

		public override void OnDestroyConfig()
		{
			cw = null ;
		}

		public void SetConfigurationThread(SecurityThread thread) {
			ConfigThread = thread ;
			thread.Terminating += new EventHandler(Thread_Terminate) ;
		}

		private void Thread_Terminate(object o, EventArgs e) {
			(o as SecurityThread).Terminating -= new EventHandler(Thread_Terminate) ;
			// With cw cleared, TranslateConfigWindow returns at once until OnInitConfig builds a
			// new page.
			cw = null ;
			ConfigThread = null ;
		}
	}
}
