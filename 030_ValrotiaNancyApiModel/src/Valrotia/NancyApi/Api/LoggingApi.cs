using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The ODBC logging configuration and the data sources, tables and schemas it can use (config/logging).
    /// </summary>
    public class LoggingApi : ConfigurationApi<LoggingConfiguration>
    {
        public LoggingApi() : this((Configuration)null)
        {
        }

        public LoggingApi(string basePath) : base("logging", basePath)
        {
        }

        public LoggingApi(Configuration configuration) : base("logging", configuration)
        {
        }

        public async Task<DsnList> GetDsnListAsync(bool? is64Bit)
        {
            return (await CallAsync<DsnList>("GetDsnList", Method.GET, "logging/dsnlist", null, Query("is64Bit", is64Bit))).Data;
        }

        public async Task<DsnStatus> GetDsnStatusAsync(string dsn, string userName, string password)
        {
            return (await CallAsync<DsnStatus>("GetDsnStatus", Method.GET, "logging/dsnstatus", null,
                Query("dsn", dsn), Query("userName", userName), Query("password", password))).Data;
        }

        public async Task<TableSchema> GetQuerySchemaAsync(string dsn, string userName, string password, string query)
        {
            return (await CallAsync<TableSchema>("GetQuerySchema", Method.GET, "logging/querychema", null,
                Query("dsn", dsn), Query("userName", userName), Query("password", password), Query("query", query))).Data;
        }

        public async Task<TableSchema> GetTableSchemaAsync(string dsn, string userName, string password, string tableName)
        {
            return (await CallAsync<TableSchema>("GetTableSchema", Method.GET, "logging/tableschema", null,
                Query("dsn", dsn), Query("userName", userName), Query("password", password), Query("tableName", tableName))).Data;
        }

        public async Task<SymbolList> GetTablesAsync(string dsn, string userName, string password)
        {
            return (await CallAsync<SymbolList>("GetTables", Method.GET, "logging/tables", null,
                Query("dsn", dsn), Query("userName", userName), Query("password", password))).Data;
        }
    }
}
