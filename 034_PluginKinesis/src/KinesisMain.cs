/*
 * Registers the Kinesis plugin under the KIN license abbreviation. On deactivation it turns off
 * the KinesisHistorian type in the general historian, then runs the base deactivation.
 */
using Valrotia;

using Plugin_GeneralHistorian;

namespace Plugin_Kinesis
{
	public class KinesisMain : PluginClass
	{
		public KinesisMain()
		{
			m_HaveConfig			= false;
			m_PluginName			= "Kinesis";
			m_TranslationDomain		= "generalhistorian";
			m_LicenseAbbrev			= "KIN";
			m_LoadWhenConfigRun		= false;
		}

		public override void OnActivatePlugin()
		{
		}

		public override void OnDeactivatePlugin()
		{
			GeneralHistorianMain.Current.EnableHistorianType("KinesisHistorian", false);

			base.OnDeactivatePlugin();
		}

		public override void OnAllPluginsLoaded()
		{
			base.OnAllPluginsLoaded();
		}

		public override void OnLoadComplete(string commandline)
		{
			base.OnLoadComplete(commandline);
		}
	}
}
