/*
 * Declares logging calls: configuration get and set, plus data source queries that list dsn names,
 * check one, list its tables and return a TableSchema for a table or a query.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface LoggingService {

         IO.Swagger.config.Models.LoggingConfiguration GetConfiguration(NancyContext context);
        
        /// <summary>
        /// is64Bit is nullable, so null is a possible argument besides true and false.
        /// </summary>
        IO.Swagger.config.Models.DsnList GetDsnList(NancyContext context, bool? is64Bit);
        
        IO.Swagger.config.Models.DsnStatus GetDsnStatus(NancyContext context, string dsn, string userName, string password);
        
        /// <summary>
        /// Differs from GetTableSchema only in taking a query string instead of a tableName.
        /// </summary>
        IO.Swagger.config.Models.TableSchema GetQuerySchema(NancyContext context, string dsn, string userName, string password, string query);
        
        IO.Swagger.config.Models.TableSchema GetTableSchema(NancyContext context, string dsn, string userName, string password, string tableName);
        
        IO.Swagger.config.Models.SymbolList GetTables(NancyContext context, string dsn, string userName, string password);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.LoggingConfiguration body);
    } 
}
