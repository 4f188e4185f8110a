using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;
using IO.Swagger.config.Utils;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Base for logging services: each public method drops the Nancy context and forwards to a
    /// protected abstract overload, so subclasses implement only the context-free operations.
    /// </summary>
    public abstract class AbstractLoggingService: LoggingService
    {
        /// <summary>
        /// The protected overloads share names with the public ones and differ only by the leading
        /// NancyContext, so overload resolution picks these inside the wrappers.
        /// </summary>
        protected abstract LoggingConfiguration GetConfiguration();
        /// <summary>
        /// A null is64Bit is passed through unchanged; the subclass decides what no preference
        /// means.
        /// </summary>
        protected abstract DsnList GetDsnList(bool? is64Bit);
        /// <summary>
        /// Credentials arrive as plain strings from the caller and are handed on unchanged; nothing
        /// here validates or masks them.
        /// </summary>
        protected abstract DsnStatus GetDsnStatus(string dsn, string userName, string password);
        /// <summary>
        /// The query text is forwarded as is, so any checking of it has to happen in the subclass.
        /// </summary>
        protected abstract TableSchema GetQuerySchema(string dsn, string userName, string password, string query);
        protected abstract TableSchema GetTableSchema(string dsn, string userName, string password, string tableName);
        protected abstract SymbolList GetTables(string dsn, string userName, string password);
        protected abstract ApiResponse SetConfiguration(LoggingConfiguration body);

        /// <summary>
        /// Returns current logging configuration
        /// </summary>
        public virtual LoggingConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Returns list of available DSNs
        /// </summary>
        public virtual DsnList GetDsnList(NancyContext context, bool? is64Bit)
        {
            return GetDsnList(is64Bit);
        }

        /// <summary>
        /// Returns test result whether connection to database was successful
        /// </summary>
        public virtual DsnStatus GetDsnStatus(NancyContext context, string dsn, string userName, string password)
        {
            return GetDsnStatus(dsn, userName, password);
        }

        /// <summary>
        /// Returns schema of query
        /// </summary>
        public virtual TableSchema GetQuerySchema(NancyContext context, string dsn, string userName, string password, string query)
        {
            return GetQuerySchema(dsn, userName, password, query);
        }

        /// <summary>
        /// Returns available schema info for every column in selected table
        /// </summary>
        public virtual TableSchema GetTableSchema(NancyContext context, string dsn, string userName, string password, string tableName)
        {
            return GetTableSchema(dsn, userName, password, tableName);
        }

        /// <summary>
        /// Returns list of tables available in selected DSN
        /// </summary>
        public virtual SymbolList GetTables(NancyContext context, string dsn, string userName, string password)
        {
            return GetTables(dsn, userName, password);
        }

        /// <summary>
        /// Save logging configuration
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, LoggingConfiguration body)
        {
            // The body is forwarded without a null check here, so a caller that does not check
            // must expect the subclass to receive null.
            return SetConfiguration(body);
        }
    }
}
