/*
 * Adapts the generated Modbus API client to IFeatureApi over ModbusSettings, and builds it with a
 * null Configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Modbus
{
	public class ModbusApiWrapper : ModbusApi, IFeatureApi<ModbusSettings>
	{
		public ModbusApiWrapper() : base((Configuration)null)
		{			
		}
		
    }
}
