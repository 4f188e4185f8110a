/*
 * Exposes logging settings as Nancy HTTP routes under the /config path. Each route reads its
 * inputs from the request, checks that they are present, and passes them with the current Context
 * to the injected LoggingService. The GET routes take query parameters, while the single POST
 * binds a LoggingConfiguration from the request body. Whatever the service returns becomes the
 * route's response, so the response shape and status come from LoggingService.
 */
namespace IO.Swagger.config.Modules
{
  using IO.Swagger.config.Models;
  using IO.Swagger.config.Utils;
  using Nancy;
  using Nancy.ModelBinding;
  using Sharpility.Base;
  
  public sealed class LoggingModule : NancyModule
  {
    /// <summary>
    /// The base path "/config" is put in front of every route below, so "/logging/dsnlist" answers
    /// GET /config/logging/dsnlist?is64Bit=true. Each route lambda captures the same service
    /// instance.
    /// </summary>
    public LoggingModule(LoggingService service) : base("/config")
    {
      Get["/logging"] = parameters =>
      {
        return service.GetConfiguration(Context);
      };

      // Passes the is64Bit query value to GetDsnList once it is known to be present.
      Get["/logging/dsnlist"] = parameters =>
      {
        // Read as a nullable bool so that a missing value can be caught by the check below before
        // the service is called.
        var @is64Bit = Parameters.ValueOf<bool?>(parameters, Context.Request, "is64Bit", ParameterType.Query);
        Preconditions.IsNotNull(@is64Bit, "Required parameter: 'is64Bit' is missing at 'GetDsnList'");

        return service.GetDsnList(Context, @is64Bit);
      };

      // The DSN and credentials all come from the query string. Each missing value fails its own
      // precondition, with a message naming the parameter and the service method.
      Get["/logging/dsnstatus"] = parameters =>
      {
        var dsn = Parameters.ValueOf<string>(parameters, Context.Request, "dsn", ParameterType.Query);
        var userName = Parameters.ValueOf<string>(parameters, Context.Request, "userName", ParameterType.Query);
        var password = Parameters.ValueOf<string>(parameters, Context.Request, "password", ParameterType.Query);

        Preconditions.IsNotNull(dsn, "Required parameter: 'dsn' is missing at 'GetDsnStatus'");
        Preconditions.IsNotNull(userName, "Required parameter: 'userName' is missing at 'GetDsnStatus'");
        Preconditions.IsNotNull(password, "Required parameter: 'password' is missing at 'GetDsnStatus'");

        return service.GetDsnStatus(Context, dsn, userName, password);
      };

      // Takes the same three connection parameters as dsnstatus, plus a query text that is passed
      // on to GetQuerySchema.
      Get["/logging/querychema"] = parameters =>
      {
        var dsn = Parameters.ValueOf<string>(parameters, Context.Request, "dsn", ParameterType.Query);
        var userName = Parameters.ValueOf<string>(parameters, Context.Request, "userName", ParameterType.Query);
        var password = Parameters.ValueOf<string>(parameters, Context.Request, "password", ParameterType.Query);
        var query = Parameters.ValueOf<string>(parameters, Context.Request, "query", ParameterType.Query);

        Preconditions.IsNotNull(dsn, "Required parameter: 'dsn' is missing at 'GetQuerySchema'");
        Preconditions.IsNotNull(userName, "Required parameter: 'userName' is missing at 'GetQuerySchema'");
        Preconditions.IsNotNull(password, "Required parameter: 'password' is missing at 'GetQuerySchema'");
        Preconditions.IsNotNull(query, "Required parameter: 'query' is missing at 'GetQuerySchema'");

        return service.GetQuerySchema(Context, dsn, userName, password, query);
      };

      // Works like querychema, but takes a tableName in place of the query text.
      Get["/logging/tableschema"] = parameters =>
      {
        var dsn = Parameters.ValueOf<string>(parameters, Context.Request, "dsn", ParameterType.Query);
        var userName = Parameters.ValueOf<string>(parameters, Context.Request, "userName", ParameterType.Query);
        var password = Parameters.ValueOf<string>(parameters, Context.Request, "password", ParameterType.Query);
        var tableName = Parameters.ValueOf<string>(parameters, Context.Request, "tableName", ParameterType.Query);

        Preconditions.IsNotNull(dsn, "Required parameter: 'dsn' is missing at 'GetTableSchema'");
        Preconditions.IsNotNull(userName, "Required parameter: 'userName' is missing at 'GetTableSchema'");
        Preconditions.IsNotNull(password, "Required parameter: 'password' is missing at 'GetTableSchema'");
        Preconditions.IsNotNull(tableName, "Required parameter: 'tableName' is missing at 'GetTableSchema'");

        return service.GetTableSchema(Context, dsn, userName, password, tableName);
      };

      // Passes only the three connection parameters on to GetTables.
      Get["/logging/tables"] = parameters =>
      {
        var dsn = Parameters.ValueOf<string>(parameters, Context.Request, "dsn", ParameterType.Query);
        var userName = Parameters.ValueOf<string>(parameters, Context.Request, "userName", ParameterType.Query);
        var password = Parameters.ValueOf<string>(parameters, Context.Request, "password", ParameterType.Query);

        Preconditions.IsNotNull(dsn, "Required parameter: 'dsn' is missing at 'GetTables'");
        Preconditions.IsNotNull(userName, "Required parameter: 'userName' is missing at 'GetTables'");
        Preconditions.IsNotNull(password, "Required parameter: 'password' is missing at 'GetTables'");

        return service.GetTables(Context, dsn, userName, password);
      };

      Post["/logging"] = parameters =>
      {
        // Bind fills a LoggingConfiguration from the request body. The null check below guards
        // against a body that yields no object before SetConfiguration is called.
        var body = this.Bind<LoggingConfiguration>();
        Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
        return service.SetConfiguration(Context, body);
      };
    }
  }
}
