using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The Modbus configuration and status (config/modbus).
    /// </summary>
    public class ModbusApi : ConfigurationApi<ModbusSettings>
    {
        public ModbusApi() : this((Configuration)null)
        {
        }

        public ModbusApi(string basePath) : base("modbus", basePath)
        {
        }

        public ModbusApi(Configuration configuration) : base("modbus", configuration)
        {
        }

        public async Task<ModbusStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<ModbusStatusInformation>("GetStatusInformation", Method.GET, "modbus/getStatusInformation")).Data;
        }
    }
}
