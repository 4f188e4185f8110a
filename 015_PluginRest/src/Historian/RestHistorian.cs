/*
 * Sends point values to a configured HTTP endpoint by rendering templates stored in the connection
 * settings. Write renders the header and URL-path templates once over all points, then splits the
 * points into chunks of the configured size and posts each chunk's rendered document body.
 * AspProcess runs each template through the script processor with the points bound as variables,
 * using the script environment that Initialize creates, so Initialize must run before Write. The
 * Split extension does the chunking, and any failure is logged and turns the result into false.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;
using Valrotia.Historian;
using Plugin_Rest;
using Plugin_GeneralHistorian;
using DataHubPlugin;

namespace Plugin_Rest.Historian
{
	/// <summary>
	/// 
	/// IHistorian instance class - implements an IHistorian instance.
	/// 
	/// This class contains all instance logic for implementation.
	/// </summary>

	[HistorianAttribute(Id = "RestHistorian", Name = "REST Client", LicenseKey = "RST", IsForwardingSource = true)]
	public class RestHistorian : Valrotia.Historian.Historian, IHistorian
	{
		/// <summary>
		/// Script environment built from Owner in Initialize. AspProcess passes it to every
		/// template evaluation, and it is null until Initialize has run.
		/// </summary>
		private ScriptEnvironment Env;

		public RestHistorian() { }

		public async Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
		{
			return true;
		}

		/// <summary>
		/// Factory that returns a new connection configuration bound to the given owner thread.
		/// </summary>
		public static IHistorianConnection CreateConnection(ThreadClass owner)
		{
			return new RestConnectionConfig(){Thread = owner};
		}

		public override void Initialize(HistorianThread owner, HistorianSettings settings)
		{
			base.Initialize(owner, settings);
			Env = new ScriptEnvironment(Owner);
		}

		public HistoryBuffer Query(string[] args)
		{
			throw new NotImplementedException();
		}

		public HistoryBuffer Query(string pointName, DateTime startUtc, DateTime endUtc, bool returnBounds)
		{
			throw new NotImplementedException();
		}

		public HistoryBuffer Query(string pointname, DateTime startUtc, DateTime endUtc, string aggregationFunction, TimeSpan aggregationTime)
		{
			throw new NotImplementedException();
		}

		public HistoryValue QueryFirst(string pointName)
		{
			throw new NotImplementedException();
		}

		public int QueryHistoryCount(string pattern)
		{
			throw new NotImplementedException();
		}

		public List<string> QueryHistoryPoints()
		{
			throw new NotImplementedException();
		}

		public HistoryValue QueryLast(string pointName)
		{
			throw new NotImplementedException();
		}

		public long QueryLength(string pointName, DateTime startUtc, DateTime endUtc)
		{
			throw new NotImplementedException();
		}

		public HistoryBuffer QuerySpan(string pointName)
		{
			throw new NotImplementedException();
		}

		public HistoryValue QueryValue(string pointName, DateTime time)
		{
			throw new NotImplementedException();
		}

		public bool StartLogging(string pointName)
		{
			return true;
		}

		private string AspProcessSetting(string settingName, IEnumerable<PointVQT> points)
		{
			string str = Settings.GetString(settingName);

			return AspProcess(str, points);
		}

		private string AspProcess(string code, IEnumerable<PointVQT> points)
		{
			string result = string.Empty;

			// A null or empty template returns an empty string without running the processor, so
			// an unset setting gives no headers, no path or an empty body.
			if (!String.IsNullOrEmpty(code))
			{
				// Instantiate the processor to process the contents
				var aspProcessor = new Valrotia.SSharpAspProcessor();
				string error;

				var variables = new List<ScriptVariable>() { new ScriptVariable("points", points) };
				// Every template sees the sequence as points. A single-point sequence is also
				// exposed directly as point, so a one-point-per-message template can skip the
				// loop. Count() walks the sequence, which is why Write passes arrays.
				if (points.Count() == 1)
				{
					variables.Add(new ScriptVariable("point", points.First()));
				}

				// Process the contents through the engine evaluation
				result = aspProcessor.SSharpAspProcess(Env, code, variables, out error);
				// Any error text from the processor aborts with InvalidProgramException, which
				// reaches the outer catch in Write and makes it return false.
				if (error != null)
				{
					throw new InvalidProgramException(error);
				}
			}
			return result;
		}

		public async Task<bool> Write(IEnumerable<PointVQT> points)
		{
			try
			{
				// Materialising the points lets the templates and Split enumerate the same items
				// more than once without rerunning the caller's query.
				points = points.ToArray();
				var htmlHeaders = AspProcessSetting("HtmlHeaders", points);

				// A size of 0 is passed through to Split, which turns it into a single message
				// holding every point. With MultiplePoints off, each point gets its own message,
				// so 3 points become 3 posts.
				int pointsPerMessage = Convert.ToInt32(Settings.GetInt("MaxPointsPerMessage"));
				if (Settings.GetBoolean("MultiplePoints") == false)
				{
					pointsPerMessage = 1;
				}

				var client = new WebClient();

				// Apply additional headers
				if (!String.IsNullOrEmpty(htmlHeaders))
				{
					// The rendered header text holds one header per line. Splitting on both CR and
					// LF with empty entries removed copes with CRLF endings, and each line goes to
					// Headers.Add in the Name: value form.
					foreach (var header in htmlHeaders.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
					{
						client.Headers.Add(header);
					}
				}
				// The check ignores case, so a template line such as content-type: text/plain
				// stops the application/raw default from being added.
				if (client.Headers.AllKeys.FirstOrDefault(x => x.Equals("Content-Type", StringComparison.InvariantCultureIgnoreCase)) == null)
				{
					client.Headers.Add("Content-Type", "application/raw");
				}

				// Apply basic authentication
				var username = Settings.GetString("Username");
				var password = Settings.GetPasswordString("Password");

				var baseUrl = Settings.GetString("Address");
				var pathPart = AspProcessSetting("UrlPath", points);
				if (!String.IsNullOrEmpty(baseUrl) && !String.IsNullOrEmpty(pathPart) && !baseUrl.EndsWith("/") && !pathPart.StartsWith("/"))
				{
					baseUrl += "/";
				}
				var url = baseUrl + pathPart;

				// Credentials are attached only when both user name and password are non-empty.
				if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password))
				{
					client.Credentials = new NetworkCredential(username, password);
				}

				// Walk the messages
				using (var v = new CertificateValidationOverride("RestHistorian", url, (sender, certificate, chain, errors) => errors == SslPolicyErrors.None))
				{
					// The certificate callback above accepts a server only when there are no SSL
					// policy errors. Each chunk is copied to an array before rendering, which
					// Split needs because its chunks share one enumerator.
					foreach (var set in  points.Split(pointsPerMessage))
					{
						var content = AspProcessSetting("AspPage", set.ToArray());
						try
						{
							// UploadData without a method argument sends a POST, and its body is
							// the rendered template encoded as UTF-8.
							var responseRaw = client.UploadData(url, Encoding.UTF8.GetBytes(content));
							var responseText = Encoding.UTF8.GetString(responseRaw);
						}
						catch (Exception aggregatedException)
						{
							// The first failed post ends the loop, so later chunks are not sent,
							// while earlier ones have already gone out.
							Owner.Log(LogLevel.Error, "Could not send REST message: {0}", aggregatedException.Message);
							return false;
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				// Catches failures outside the post itself, such as template errors from
				// AspProcess or setting lookups, and reports them the same way.
				Owner.Log(LogLevel.Error, "Could not send REST message: {0}", e.Message);
				return false;
			}
		}

	}

	public static class EnumerableExtensions
	{
		/// <summary>
		/// Yields consecutive chunks of len items, with the last one possibly shorter: 5 items with
		/// len 2 give [a,b], [c,d], [e]. A len of 0 becomes the full count, giving one chunk, and
		/// an empty source gives no chunks. Chunks are lazy and read from one shared enumerator, so
		/// each must be fully enumerated before the next is requested.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> source, int len)
		{
			if (len == 0)
			{
				len = source.Count();
			}

			var enumer = source.GetEnumerator();
			while (enumer.MoveNext())
			{
				yield return Take(enumer.Current, enumer, len);
			}
		}

		private static IEnumerable<T> Take<T>(T head, IEnumerator<T> tail, int len)
		{
			while (true)
			{
				yield return head;

				// len is decremented after each yield, so a chunk stops after exactly len items or
				// when the source runs out. A negative len never reaches zero, and that chunk
				// takes the rest of the source.
				if (--len == 0) break;
				if (!tail.MoveNext()) break;
				head = tail.Current;
			}
		}
	}
}
