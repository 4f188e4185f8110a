using Valrotia.DataHub;
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Valrotia.DataHub
{
  /// <summary>
  /// Thin wrapper that funnels every overload into one call on Logger, always passing true as the
  /// last argument.
  /// </summary>
  public class LogHelper
  {
    public IHttpStatusDataHubLogger Logger { get; private set; }


    public LogHelper(IHttpStatusDataHubLogger logger)
    {
      Logger = logger;
    }


    /*
     * Log the messages of an exception and its inner exceptions, followed by optional data.
     */
    public void Log(DataHubLogSeverity severity, Exception ex, HttpStatusCode? status = null, string data = null)
    {
      StringBuilder messageBuilder = new StringBuilder();
      // Walks the exception chain outermost first, one message per line; a null ex yields an empty
      // message.
      for (; ex != null; ex = ex.InnerException) {
        if (messageBuilder.Length > 0)
          messageBuilder.Append("\n");
        messageBuilder.Append(ex.Message);
      }
      // Data follows the last message directly, with no separator before it.
      if (!string.IsNullOrEmpty(data))
        messageBuilder.AppendLine(data);
      Log(severity, messageBuilder.ToString(), status, null);
    }


    /*
     * Log message with additional data from http response message.
     */
    public void Log(DataHubLogSeverity severity, string message, HttpResponseMessage httpResponse)
    {
      // The response body is read synchronously, and only for failed responses; success statuses
      // log an empty data string.
      string data = httpResponse.IsSuccessStatusCode ? "" : httpResponse.Content.ReadAsStringAsync().Result;
      Log(severity, message, httpResponse.StatusCode, data);
    }


    /*
     * Log message.  Uses the current system time.
     */
    public void Log(DataHubLogSeverity severity, string message, HttpStatusCode? status = null, object data = null)
    {
      Log(severity, DateTime.Now, message, status, data);
    }


    /*
     * Log message and specify timestamp.
     * Timestamp for entry has to be supplied since disk log may be actually written some time after the actual event occurred
     */
    public void Log(DataHubLogSeverity severity, DateTime timestamp, string message, HttpStatusCode? status = null, object data = null)
    {
      // All overloads end here, so the timestamp given by the caller is what the entry carries.
      Logger.Log(severity, timestamp, message, status, data, true);
    }
  }
}
