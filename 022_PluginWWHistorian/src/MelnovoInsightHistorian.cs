/*
 * Reads point history from an HTTP historian service that returns OData JSON. The point name is
 * prefixed with a configured data source, and a filter URL is built from it and the time range.
 * Each "@odata.nextLink" page is followed until no link remains. Every usable row becomes a
 * HistoryValue with Unix-second time and quality, and all rows are gathered into one
 * HistoryBuffer. Base URL and API key are read from Settings on every request, and the
 * interpolated and aggregated overloads fall back to the raw query with inclusive bounds.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Linq;
using Valrotia;
using DataHubPlugin;
using Newtonsoft.Json.Linq;

namespace Plugin_WWHistorian
{
  /// <summary>
  /// Implements a <see cref="WWHistorian"/> that reads history from MELNOVO Insight.
  /// </summary>
  [Valrotia.Historian.Historian(Id = "MelnovoInsight", Name = "MELNOVO Insight", LicenseKey = "AHI")]
  public class MelnovoInsightHistorian : WWHistorian
  {
    string BaseUrl => Settings.GetString ( "MelnovoInsightBaseUrl" );


    /// <summary>
    /// Reassigned by every WebQuery call and disposed when that call's using block ends, so it
    /// holds no live client between requests.
    /// </summary>
    WebClient InsightClient;

    /// <summary>
    /// Reports read support unconditionally.
    /// </summary>
    public static bool CanRead
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Used by the historian framework to create a new <see cref="IHistorianConnection"/> instance.
    /// </summary>
    public static Valrotia.Historian.IHistorianConnection CreateConnection ( ThreadClass owner )
    {
      // Each call yields a fresh connection config bound to the given owner thread.
      return new MelnovoInsightConnectionConfig ( ) { Thread = owner };
    }

    /// <summary>
    /// Returns the response body, or null when the download throws, after logging the message;
    /// query is either a path relative to BaseAddress or an absolute next-page link.
    /// </summary>
    string WebQuery ( string method , string query )
    {
      string result = null;

      var apiKey = Settings.GetString ( "MelnovoInsightApiKey" );

      using ( InsightClient = new WebClient ( ) )
      {
        InsightClient.BaseAddress = BaseUrl;
        // The configured key is sent as the raw Authorization header value, with no scheme prefix
        // added.
        InsightClient.Headers.Add ( "Authorization" , apiKey );
        InsightClient.Encoding = Encoding.UTF8;
        try
        {
          // Accepts the server certificate only when the TLS policy check reported no errors.
          RemoteCertificateValidationCallback validateRemoteCert = delegate ( Object sender , X509Certificate cert , X509Chain chain , SslPolicyErrors policyErrors )
          {
              return policyErrors == SslPolicyErrors.None;
          };

          // A GUID-based name keeps each CertificateValidationOverride scope distinct, and the
          // download runs inside it.
          using ( var certOverride = new CertificateValidationOverride ( String.Format ( "Insight-{0}" , Guid.NewGuid ( ) ) , BaseUrl , validateRemoteCert ) )
          {
            result = InsightClient.DownloadString ( query );
          }
        }
        catch ( Exception ex )
        {
          Log ( LogLevel.Error , "Web query failed: {0}" , ex.Message );
        }
      }

      return result;
    }

    string WebQuery ( string method , string pointName , DateTime startUtc , DateTime endUtc , bool returnBounds )
    {
      var urlBuilder = new StringBuilder ( );
      var filterBuilder = new StringBuilder ( );

      // One sample per two seconds of range: a one-hour range gives 3,600,000 / 2000 = 1800, later
      // formatted with invariant culture so the decimal separator is always a dot.
      double samples = (endUtc - startUtc).TotalMilliseconds / 2000.0;

      urlBuilder.Append ( "/apis/Historian/v2/ProcessValues?$filter=" );
      // Single quotes are doubled to escape the OData string literal, so a'b becomes 'a''b'.
      filterBuilder.Append ( "FQN eq '" + pointName.Replace ( "'" , "''" ) + "'" );
      // returnBounds picks inclusive ge/le over exclusive gt/lt; times use round-trip "o" format.
      filterBuilder.Append ( " and DateTime " + (returnBounds ? "ge" : "gt") + " " + startUtc.ToString ( "o" ) + " and DateTime " + (returnBounds ? "le" : "lt") + " " + endUtc.ToString ( "o" ) );
      urlBuilder.Append ( filterBuilder.ToString ( ) );

      urlBuilder.Append ( string.Format ( CultureInfo.InvariantCulture , "&RetrievalMode=BestFit&Resolution={0}" , samples ) );

      var url = urlBuilder.ToString ( );
      return WebQuery ( method , url );
    }

    /// <summary>
    /// Implements the <see cref="IHistorianConnection"/> method.
    /// </summary>
    public override HistoryBuffer Query ( string pointName , DateTime startUtc , DateTime endUtc , bool returnBounds )
    {
      string dataSource = Settings.GetString ( "MelnovoInsightDataSource" );
      if ( string.IsNullOrEmpty ( dataSource ) )
      {
        Log ( LogLevel.Error , "Cannot query - data source not specified" );
        return null;
      }
      // Colons become dots under the data source, so source DS and point Area:Tank1 give
      // DS.Area.Tank1.
      pointName = dataSource + "." + pointName.Replace ( ':' , '.' );

      // If this returns null, JObject.Parse fails, the outer catch logs the error and the method
      // returns null.
      var result = WebQuery ( "GET" , pointName , startUtc , endUtc , returnBounds );

      HistoryBuffer queryTag = null;
      try
      {
        string link = null;
        List<HistoryValue> hvs = new List<HistoryValue> ( );

        do
        {
          JToken o_result = JObject.Parse ( result );

          // Cleared per page so a page without a next link ends the loop.
          link = null;

          if ( o_result != null )
          {
            //Using OData response
            var startReading = (string)o_result.SelectToken ( "@odata.context" );
            // A missing "value" array leaves data null, so data.Count throws into the outer catch.
            JArray data = (JArray)o_result.SelectToken ( "value" );
            JToken @odata_nextLink = o_result[ "@odata.nextLink" ];

            link = (@odata_nextLink == null ? null : (string)@odata_nextLink);

            for ( int q = 0 ; q < data.Count ; q++ )
            {
              // Only rows with no "Value" property are skipped; a JSON null Value still passes and
              // falls through to Text.
              if ( data[ q ].SelectToken ( "Value" ) != null )
              {
                try
                {
                  var name = (string)data[ q ].SelectToken ( "FQN" );
                  // A missing or non-integer OpcQuality throws, and the per-row catch skips just
                  // this row.
                  int quality = (int)data[ q ].SelectToken ( "OpcQuality" );
                  object value;
                  JValue valueNumber = data[ q ].SelectToken ( "Value" ) as JValue;
                  if ( valueNumber != null && valueNumber.Value != null )
                  {
                    // A Value that cannot convert to double throws, and the per-row catch skips
                    // that row.
                    value = (Double)valueNumber;
                  }
                  else
                  {
                    //Could be a string from QI Tag, as no Value is ever set in this case, only Text
                    JValue valueText = data[ q ].SelectToken ( "Text" ) as JValue;
                    if ( valueText != null && valueText.Value != null )
                    {
                      value = (String)valueText;
                    }
                    else
                    {
                      value = null;
                    }
                  }

                  DateTime time;
                  // The direct cast works when Json.NET already parsed the field as a date.
                  // Otherwise the text is parsed and stamped as UTC.
                  try
                  {
                    //direct strongly typed cast
                    time = (DateTime)data[ q ].SelectToken ( "DateTime" );
                  }
                  catch
                  {
                    //fall back to parsing the text of the timestamp
                    if ( DateTime.TryParse ( (string)data[ q ].SelectToken ( "DateTime" ) , out time ) )
                    {
                      time = DateTime.SpecifyKind ( time , DateTimeKind.Utc );
                    }
                    else
                    {
                      time = DateTime.MinValue;
                    }
                  }

                  // MinValue marks an unparseable timestamp, and such rows are dropped.
                  if ( time != DateTime.MinValue )
                  {
                    // Converts through an OLE Automation date into Unix seconds.
                    double unixSeconds = DataPointBase.WindowsTimeToUnixTime ( time.ToOADate ( ) );
                    HistoryValue hv = new HistoryValue ( value , unixSeconds , (PointQuality)quality );
                    hvs.Add ( hv );
                  }
                }
                catch ( Exception ex )
                {
                  Log ( LogLevel.Warning , "Invalid value during query: {0}: {1}" , pointName , ex.Message );
                }
              }
            }

            if ( !string.IsNullOrEmpty ( link ) )
            {
              // If this next-page request fails, the following parse throws and the whole query
              // returns null, discarding rows already gathered.
              result = WebQuery ( "GET" , link );
            }
          }
        } while ( !string.IsNullOrEmpty ( link ) );

        queryTag = new HistoryBuffer ( hvs.Count );
        queryTag.Values = hvs.ToArray ( );
      }
      catch ( Exception ex )
      {
        Log ( LogLevel.Error , "Error during query of {0}: {1}" , pointName , ex.Message );
      }

      return queryTag;
    }

    /// <summary>
    /// Implements the <see cref="IHistorianConnection"/> method.
    /// </summary>
    public override HistoryBuffer Query ( string pointName , DateTime startUtc , DateTime endUtc , double interpolateSeconds )
    {
      // Always delegates to the raw query with inclusive bounds.
      return Query ( pointName , startUtc , endUtc , true );
    }

    public override HistoryBuffer Query ( string pointName , DateTime startUtc , DateTime endUtc , string aggregationFunction , TimeSpan aggregationTime )
    {
      return Query ( pointName , startUtc , endUtc , true );
    }

    public override long QueryLength ( string pointName , DateTime startUtc , DateTime endUtc )
    {
      // Reports zero for every point and range.
      return 0;
    }
  }
}
