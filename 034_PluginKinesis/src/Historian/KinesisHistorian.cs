/*
 * Sends historian point values to an Amazon Kinesis stream. Initialize sets up a certificate
 * check, connects once, and starts a timer that reconnects whenever IsConnected is false.
 * AttemptConnection reads the settings again, builds the client and creates the configured stream
 * with one shard if that stream is not listed. Write turns each batch into Kinesis records and
 * sends them in one PutRecords call: one script-built record for the whole batch, one script-built
 * record per point, or JSON per point. An exception during the send calls Disconnect, so the next
 * timer tick reconnects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Text;

using Amazon.Kinesis;
using Amazon.Kinesis.Model;
using Valrotia;
using Valrotia.Historian;
using Plugin_GeneralHistorian;
using System.Threading;
using System.Net;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Text.RegularExpressions;
using Amazon;
using System.Net.Security;
using DataHubPlugin;

namespace Plugin_Kinesis.Historian
{
	[HistorianAttribute(Id = "KinesisHistorian", Name = "Amazon Kinesis", LicenseKey = "KIN")]
	public class KinesisHistorian : Valrotia.Historian.Historian, IHistorian
	{
		AmazonKinesisClient Client;
		Timer ReconnectTimer;

		string AwsAccessKey;
		string AwsSecretKey;
		string AwsRegionName;
		string KinesisStreamName;
		string Endpoint;
		string MessageDocument;
		ScriptExpression MessageScript;
		SSharpAspProcessor AspProcessor;
		ScriptEnvironment ScriptEnv;

		/// <summary>
		/// Settings for the default per-point JSON body; the resolver below reshapes each point's
		/// members.
		/// </summary>
		JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
		{
			ContractResolver = new VqtContractResolver()
		};

		class VqtContractResolver : DefaultContractResolver
		{
			public VqtContractResolver()
			{
			}

			/// <summary>
			/// Runs once for each serialized member. A member named Flags is never written, and
			/// Value and Timestamp are renamed, so a Value of 21.5 comes out as "PointValue":21.5.
			/// </summary>
			protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);

				if (member.Name == "Flags")
				{
					property.ShouldSerialize = (x) => { return false; };
				}

				if (member.Name == "Value")
				{
					property.PropertyName = "PointValue";
				}

				if (member.Name == "Timestamp")
				{
					property.PropertyName = "PointTimestamp";
				}

				return property;
			}
		}

		public override void Initialize(HistorianThread owner, HistorianSettings settings)
		{
			base.Initialize(owner, settings);

			ScriptEnv = new ScriptEnvironment(owner);
			AspProcessor = new SSharpAspProcessor();

			// Accepts a certificate for hosts matching *.amazonaws.com only when the SSL check
			// reported no errors.
			CertificateHelper.AddCertificateValidator("Kinesis", ".*\\.amazonaws\\.com", (sender, certificate, chain, errors) => errors == SslPolicyErrors.None);

			AttemptConnection();

			// The first tick comes after 10 s and then every 10 s; a tick reconnects only while
			// IsConnected is false.
			ReconnectTimer = new Timer(ReconnectTimerTick, null, 10000, 10000);
		}

		int AttemptConnectionInterlock = 0;
		void ReconnectTimerTick(object state)
		{
			// Exchange sets the flag and returns its old value, so a tick that finds 1 does
			// nothing. The flag is cleared only after the queued attempt ends, so at most one
			// attempt is pending at a time.
			if (Interlocked.Exchange(ref AttemptConnectionInterlock, 1) == 0)
			{
				Owner.RunInThread(() =>
				{
					if (!IsConnected)
						AttemptConnection();
					Interlocked.Exchange(ref AttemptConnectionInterlock, 0);
				});
			}
		}

		public override void Uninitialize()
		{
			base.Uninitialize();

			if (ReconnectTimer != null)
			{
				ReconnectTimer.Dispose();
				ReconnectTimer = null;
			}
		}

		public static IHistorianConnection CreateConnection(ThreadClass owner)
		{
			return new KinesisConnectionConfig { Thread = owner };
		}

		private bool IsConnected { get; set; }

		/// <summary>
		/// Any exception in these steps leaves IsConnected false and the status Failed, and the
		/// timer tries again later.
		/// </summary>
		private void AttemptConnection()
		{
			string errMsg;
			
			try
			{
				AwsAccessKey = Settings["Username"]?.Value;
				AwsSecretKey = Settings.GetPasswordString("Password");
				AwsRegionName = Settings["Address"]?.Value;
				KinesisStreamName = Settings["Database"]?.Value;
				Endpoint = Settings["Endpoint"]?.Value?.Trim();

				MessageDocument = Settings["Content"]?.Value?.Trim();

				if (!string.IsNullOrEmpty(MessageDocument))
				{
					// A parse error only logs a warning, and the connection attempt carries on.
					MessageScript = AspProcessor.SSharpAspParse(ScriptEnv, MessageDocument, out errMsg);
					if (!string.IsNullOrEmpty(errMsg))
						Log(LogLevel.Warning, "Kinesis message body is invalid - using the default instead: {0}", errMsg);
				}

				Log(LogLevel.Debug, string.Format("Attempting connection on stream: {0}", KinesisStreamName));

				Owner.UpdateStatus("Connecting");

				AmazonKinesisConfig cfg = new AmazonKinesisConfig();
				if (!string.IsNullOrEmpty(Endpoint))
				{
					string endpoint = Endpoint;
					if (!endpoint.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
						endpoint = "https://" + endpoint;
					cfg.ServiceURL = endpoint;
				}
				else
				{
					var region = RegionEndpoint.GetBySystemName(AwsRegionName);
					cfg.RegionEndpoint = region;
				}

				// The region name is still set for request signing, even when a custom endpoint is
				// used.
				cfg.AuthenticationRegion = AwsRegionName;

				Client = new AmazonKinesisClient(AwsAccessKey, AwsSecretKey, cfg);

				// The stream list is fetched first so that AddStream creates the target stream
				// only when it is missing.
				var kinesisStreams = new HashSet<string>(Client.ListStreams().StreamNames);
				AddStream(KinesisStreamName, 1, kinesisStreams);

				Owner.UpdateStatus("Running");

				IsConnected = true;
			}
			catch (Exception ex)
			{
				IsConnected = false;
				Owner.UpdateStatus("Failed");
				Log(LogLevel.Warning, string.Format("Could not load Kinesis client: {0}", ex.Message));
			}
		}

		private string SanitizePointName(string pointName)
		{
			// Allowable value = ([a-zA-Z0-9_\.\-]+)
			return Regex.Replace(pointName, "[^a-zA-Z0-9_.-]", "_");
		}
		
		/// <summary>
		/// Returns true only when a create request answers 200 OK, so false can also mean the
		/// stream already existed.
		/// </summary>
		private bool AddStream(string pointName, int shardCount, HashSet<string> existingStreams)
		{
			var ret = false;

			string pointNameEncoded = SanitizePointName(pointName);

			if (!existingStreams.Contains(pointNameEncoded))
			{
				var req = new CreateStreamRequest()
				{
					ShardCount = shardCount,
					StreamName = pointNameEncoded
				};
				
				if (Client.CreateStream(req).HttpStatusCode == HttpStatusCode.OK)
				{
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Acts only while connected, so a second call does nothing. Clearing IsConnected lets the
		/// reconnect timer take over.
		/// </summary>
		private void Disconnect()
		{
			if (IsConnected)
			{
				var kinesisStreamName = KinesisStreamName;
				Log(LogLevel.Debug, string.Format("Disconnected from stream {0}", kinesisStreamName));

				Owner.UpdateStatus("Disconnected");
				IsConnected = false;
			}
		}
		#region IHistorian Members

		public async Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
		{
			return false;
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

		/// <summary>
		/// Returns false without sending anything while disconnected or when no record was
		/// composed.
		/// </summary>
		public async Task<bool> Write(IEnumerable<PointVQT> points)
		{
			if (IsConnected)
			{
				// The SDK (v4) leaves request collections null until they are given.
				var request = new PutRecordsRequest { Records = new List<PutRecordsRequestEntry>() };
				// Uses the same sanitizing as AddStream, so records go to the stream that
				// AddStream created.
				request.StreamName = SanitizePointName(KinesisStreamName);

				var multiplePoints = Settings.GetBoolean("MultiplePoints");

				// In batch mode the script gets the whole array as "points", and its output
				// becomes one record with a new GUID as partition key. A script error drops the
				// whole batch.
				if (MessageScript != null && multiplePoints)
				{
					string errors = null;
					var vars = new List<ScriptVariable>();
					vars.Add(new ScriptVariable("points", points.ToArray()));
					var em = AspProcessor.SSharpAspProcess(ScriptEnv, MessageScript, vars, out errors);
					if (!string.IsNullOrEmpty(errors))
					{
						Log(LogLevel.Warning, "Could not compose message for {0} points: {1}", points.Count(), errors);
					}
					else
						AddPutRecord(request, Guid.NewGuid().ToString(), em);
				}
				else
				{	
					// In per-point mode each point gets one record keyed by its point name, so
					// records for the same point share a partition key.
					foreach (var point in points)
					{
						string em;

						if (MessageScript != null)
						{
							string errors = null;
							var vars = new List<ScriptVariable>();
							vars.Add(new ScriptVariable("point", point));
							em = AspProcessor.SSharpAspProcess(ScriptEnv, MessageScript, vars, out errors);
							if (!string.IsNullOrEmpty(errors))
							{
								Log(LogLevel.Warning, "Could not compose message for point {0}: {1}", point.Name, errors);
								// Stops at the first point that fails; records already built for
								// earlier points are still sent.
								break;
							}
						}
						else
						{
							em = JsonConvert.SerializeObject(point, JsonSettings);
						}

						AddPutRecord(request, point.Name, em);
					}
				}
				
				if (request.Records.Count > 0)
				{
					try
					{
						var response = await Client.PutRecordsAsync(request);
						var ok = response.HttpStatusCode == HttpStatusCode.OK;

						if (!ok)
						{
							Log(LogLevel.Warning, "Kinesis PutRecords of {0} items failed with code {1}: {2} items were not written",
								new object[] { request.Records.Count, response.HttpStatusCode, response.FailedRecordCount });

							// Reports how many records were stored despite the non-OK answer; for
							// example, 100 sent with 3 failed gives 97.
							if (response.FailedRecordCount != request.Records.Count)
							{
								Log(LogLevel.Warning, "This will result in {0} items being written more than once",
									new object[] { request.Records.Count - response.FailedRecordCount });
							}
						}
						
						return ok;
					}
					catch (Exception ex)
					{
						var exMsg = ex.Message;

						// A message containing "validationexception", in any letter case, is
						// replaced by a reminder of the Kinesis size limits.
						if (exMsg.IndexOf("validationexception", StringComparison.InvariantCultureIgnoreCase) >= 0)
						{
							exMsg = "Message validation failure: Kinesis limits are probably exceeded:\n" +
								"    Maximum records per message = 500\n" +
								"    Maximum record length = 1 MB\n" +
								"    Maximum message length = 5 MB\n" +
								"    Try reducing maximum # of buffered values or forwarding strategy maximum values per message.";
						}

						Log(LogLevel.Warning, "Write failed - disconnecting: {0}", exMsg);

						Disconnect();
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Encodes the message as UTF-8 and wraps the bytes in a MemoryStream, which is the type
		/// PutRecordsRequestEntry.Data takes.
		/// </summary>
		private void AddPutRecord(PutRecordsRequest request, string partitionKey, string messageText)
		{
			var bytes = Encoding.UTF8.GetBytes(messageText);

			var memStream = new MemoryStream(bytes);
				
			request.Records.Add(new PutRecordsRequestEntry()
			{
				Data = memStream,
				PartitionKey = partitionKey
			});
		}

		public HistoryBuffer QuerySpan(string pointName)
		{
			throw new NotImplementedException();
		}

		public HistoryValue QueryFirst(string pointName)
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

		public HistoryValue QueryValue(string pointName, DateTime time)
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

		public bool StartLogging(string pointName)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
