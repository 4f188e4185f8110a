using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using DataHub;
using Plugin_Notification;
using Plugin_Notification.Notifiers;
using Plugin_Notification.Processors;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The Notification plugin started by the host stand-in, with an SMTP server and HTTP peers on
    /// 127.0.0.1. The hub holds no licence, so the processors (licence NOT) refuse to act; the
    /// notifiers' delivery and the processors' rules and scripts beneath that gate are driven
    /// directly.
    /// </summary>
    public class NotificationTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly SmtpPeer smtp = new SmtpPeer();
        readonly List<string> requests = new List<string>();
        readonly LocalHttpServer http;

        public NotificationTests()
        {
            http = new LocalHttpServer(request => {
                lock (requests)
                {
                    requests.Add(request.HttpMethod + " " + request.Url.AbsolutePath + " " + request.Headers["Authorization"] + " "
                        + new StreamReader(request.InputStream).ReadToEnd());
                }
                return "{}";
            });
            // The SMTP peer's certificate is its own, made for the test.
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
        }

        public void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
            host.Dispose();
            http.Dispose();
            smtp.Dispose();
        }

        static string Setting(string name, object value)
        {
            return "<SettingsProperty><Name>" + name + "</Name><Value>" + System.Security.SecurityElement.Escape(value.ToString()) + "</Value></SettingsProperty>";
        }

        /// <summary>
        /// One Stateless action on the trigger point DataHub:Level (above 50 sends an email), and
        /// an Email, an HTTP, an alarm and a WhatsApp notifier whose peers are on 127.0.0.1.
        /// </summary>
        void WriteSettings(string actionType = "Stateless")
        {
            string file = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "Notification.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<NotificationConfig><IsEnabled>true</IsEnabled><ActionDefinitions><ActionDefinition>"
                + "<IsEnabled>true</IsEnabled><Name>HighLevel</Name><ActionType>" + actionType + "</ActionType>"
                + "<PointDefinitions><PointDefinition><VariableName>Level</VariableName><IsTrigger>true</IsTrigger><VariableType>Point</VariableType></PointDefinition></PointDefinitions>"
                + "<ActionStates><ActionState><IsEnabled>true</IsEnabled>"
                + "<Property><Name>Name</Name><Value>High</Value><Type>String</Type></Property>"
                + "<Property><Name>EntryConditionScript</Name><Value>Level.Value &gt; 50</Value><Type>ScriptDefinition</Type></Property>"
                + "<Property><Name>EnterScript</Name><Value>Email.Send(\"\", \"ops@example.com\", \"High level\", \"Level \" + Level.Value);</Value><Type>ScriptDefinition</Type></Property>"
                + "</ActionState></ActionStates>"
                + "<ActionBindings><ActionBinding><IsEnabled>true</IsEnabled><PointBindings><PointBinding><StringValue>DataHub:Level</StringValue><VariableName>Level</VariableName></PointBinding></PointBindings></ActionBinding></ActionBindings>"
                + "</ActionDefinition></ActionDefinitions><Notifiers>"
                + "<EmailNotifier><Name>Email</Name><IsEnabled>true</IsEnabled><Settings>" + Setting("SmtpHost", "127.0.0.1") + Setting("SmtpPort", smtp.Port)
                + Setting("FromEmail", "hub@example.com") + "</Settings></EmailNotifier>"
                + "<HttpNotifier><Name>Http</Name><IsEnabled>true</IsEnabled><Settings>" + Setting("Method", "Post") + "</Settings></HttpNotifier>"
                + "<AlarmNotifier><Name>Alarm</Name><IsEnabled>true</IsEnabled><Settings>" + Setting("AlarmDomain", "AE") + "</Settings></AlarmNotifier>"
                + "<WhatsAppNotifier><Name>WhatsApp</Name><IsEnabled>true</IsEnabled><Settings>" + Setting("AccountSid", "AC1") + Setting("AuthToken", "secret")
                + Setting("FromPhone", "+15550001") + Setting("ServiceUrl", http.Url) + "</Settings></WhatsAppNotifier>"
                + "</Notifiers></NotificationConfig>");
        }

        /// <summary>
        /// Loads the plugin and returns its running notification thread.
        /// </summary>
        NotificationThread Start(string actionType = "Stateless")
        {
            WriteSettings(actionType);
            host.Load("Plugin_Notification.NotificationMain");
            NotificationThread thread = null;
            Assert.True(Wait.Until(() => (thread = host.ThreadsOf(NotificationMain.Current).OfType<NotificationThread>().FirstOrDefault()) != null
                && thread.Config != null && thread.Config.Notifiers.Count == 4 && thread.Config.Notifiers.All(n => n.Owner == thread)), string.Join("\n", host.Messages));
            return thread;
        }

        T Notifier<T>(NotificationThread thread) where T : Notifier
        {
            return thread.Config.Notifiers.OfType<T>().Single();
        }

        [Fact]
        public void PointCrossingTheConditionIsRefusedWithoutALicence()
        {
            Start();
            host.Write(null, "Level", 72.5, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains("Stateless Processor: No available license of type NOT"))), NotificationConfig.ProcessorList.Count + string.Join("\n", host.Messages));
            Thread.Sleep(500);
            Assert.Empty(smtp.Messages);
        }

        [Fact]
        public void APatternBindingTakesUpAPointOfADomainCreatedLater()
        {
            NotificationThread thread = Start();
            thread.RunInThread(() => {
                NotificationConfig config = thread.Config.Copy();
                ActionBinding pattern = config.ActionDefinitions.Single().ActionBindings.Single();
                pattern.IsRegex = true;
                pattern.PointBindings[0].StringValue = @"Plant:Tank\d";
                thread.UpdateConfig(config);
            });
            host.Write(null, "Plant:Tank1", 72.5, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => thread.RunInThread<bool>(() => thread.LiveActionBindings.Any(b => b.PointBindings[0].StringValue == "Plant:Tank1"))));
        }

        [Fact]
        public void EmailNotifierSendsTheMessageToTheSmtpServer()
        {
            NotificationThread thread = Start();
            Assert.True(Notifier<EmailNotifier>(thread).Send("", "ops@example.com", "High level", "Level 72.5 at Tank1"));
            Assert.True(Wait.Until(() => smtp.Messages.Count == 1));
            string mail = smtp.Messages.Single();
            Assert.Contains("MAIL FROM:<hub@example.com>", mail);
            Assert.Contains("RCPT TO:<ops@example.com>", mail);
            Assert.Contains("Subject: High level", mail);
            Assert.Contains("Level 72.5 at Tank1", mail);
        }

        [Fact]
        public void RefusingSmtpServerShowsInThePluginLog()
        {
            smtp.Refuse = true;
            NotificationThread thread = Start();
            Notifier<EmailNotifier>(thread).Send("", "ops@example.com", "High level", "Level 72.5");
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains("Could not deliver message using notifier Email: Delivery failed"))));
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("[Notification] Email: 554"));
        }

        [Fact]
        public void HttpNotifierCallsTheUrlWithTheConfiguredMethodAndBody()
        {
            NotificationThread thread = Start();
            Notifier<HttpNotifier>(thread).Send(http.Url + "alert", "", "", "{\"level\":72.5}");
            Assert.True(Wait.Until(() => requests.Count == 1));
            Assert.Equal("POST /alert  {\"level\":72.5}", requests.Single());
        }

        [Fact]
        public void HttpNotifierSignsInWithTheConfiguredUsernameAndPassword()
        {
            NotificationThread thread = Start();
            HttpNotifier notifier = Notifier<HttpNotifier>(thread);
            notifier.Settings.Set("Username", "ops");
            notifier.Settings.Set("Password", "pw1");
            using (HttpListener server = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic })
            {
                string url = "http://127.0.0.1:" + MqttPeer.FreePort() + "/";
                server.Prefixes.Add(url);
                server.Start();
                string signedIn = null;
                new Thread(() => {
                    HttpListenerContext context = server.GetContext();
                    HttpListenerBasicIdentity identity = (HttpListenerBasicIdentity)context.User.Identity;
                    signedIn = identity.Name + ":" + identity.Password;
                    context.Response.Close();
                }) { IsBackground = true }.Start();
                notifier.Send(url + "alert", "", "", "{}");
                Assert.True(Wait.Until(() => signedIn != null));
                Assert.Equal("ops:pw1", signedIn);
            }
        }

        [Fact]
        public void WhatsAppNotifierPostsToTheServiceWithItsChannelPrefix()
        {
            NotificationThread thread = Start();
            Notifier<WhatsAppNotifier>(thread).Send("", "+15559999", null, "Tank1 high");
            Assert.True(Wait.Until(() => requests.Count == 1));
            Assert.Equal("POST /2010-04-01/Accounts/AC1/Messages.json Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("AC1:secret"))
                + " To=whatsapp%3a%2b15559999&From=whatsapp%3a%2b15550001&Body=Tank1+high", requests.Single());
        }

        [Fact]
        public void AlarmNotifierRaisesAnEventInTheHub()
        {
            NotificationThread thread = Start();
            Assert.True(thread.RunInThread<bool>(() => Notifier<AlarmNotifier>(thread).SendEvent("Tank1", "Level high", "Process", 500)));
            Assert.True(Wait.Until(() => host.Read("AE:EventHistory.LastEvent") != null));
            string ev = host.Read("AE:EventHistory.LastEvent").getStringValue();
            Assert.StartsWith("(event 1 () \"Tank1\" \"Level high\" (", ev);
            Assert.EndsWith(") \"Process\" 500 ())", ev);
        }

        [Fact]
        public void SlidingWindowKeepsTheSamplesWithinItsSpan()
        {
            NotificationThread thread = Start();
            Plugin_Notification.Functions.SlidingWindowAccumulator window = null;
            thread.RunInThread(() => { window = new ApplicationMethods(thread, thread.ScriptEnvironment, null).Statistics("DataHub:Level", 60); });
            double t0 = DateTime.UtcNow.ToOADate(), second = 1.0 / 86400;
            host.Write(null, "Level", 10.0, PointQuality.GOOD, t0);
            host.Write(null, "Level", 20.0, PointQuality.GOOD, t0 + 30 * second);
            Assert.True(Wait.Until(() => window.Count == 2));
            Assert.Equal(15.0, window.Average, 6);
            host.Write(null, "Level", 40.0, PointQuality.GOOD, t0 + 61 * second);
            Assert.True(Wait.Until(() => window.Average > 29));
            Assert.Equal(2, window.Count);
            Assert.Equal(30.0, window.Average, 6);
        }

        [Fact]
        public void StatefulProcessorHoldsAStateWhoseExitConditionFailsAndLeavesItOtherwise()
        {
            NotificationThread thread = Start("Stateful");
            NotificationPoint level;
            ActionBinding binding = Refused(thread, "Stateful", 72.5, out level);
            StatefulProcessor processor = (StatefulProcessor)binding.GetProcessor(thread);
            Assert.False(processor.IsEnabled);
            ActionState high = binding.ActionDefinition.ActionStates.Single();
            thread.RunInThread(() => {
                // The exit condition does not hold at 72.5, so the state stays locked.
                binding.CurrentState = high;
                high.Properties.Set(Plugin_Notification.Constants.ExitConditionScript, "Level.Value < 40");
                processor.ProcessAction(binding, level);
                Assert.True(processor.IsStateLocked);
                Assert.Same(high, binding.CurrentState);
                // On a bad-quality trigger an OnlyGoodQuality state's exit condition is not
                // asked, and with no state's entry condition true the binding leaves the state.
                level.Quality = PointQuality.BAD;
                processor.ProcessAction(binding, level);
                Assert.False(processor.IsStateLocked);
                Assert.Null(binding.CurrentState);
                // A chosen new state is entered unless the current one is locked.
                processor.NewState = high;
                processor.IsStateLocked = true;
                processor.ProcessStateEntry(binding, level);
                Assert.Null(binding.CurrentState);
                processor.IsStateLocked = false;
                processor.ProcessStateEntry(binding, level);
                Assert.Same(high, binding.CurrentState);
            });
        }

        /// <summary>
        /// Writes the trigger point and waits until the action's processor has been refused its
        /// licence (NOT); gives the action's binding and the point as the thread holds it.
        /// </summary>
        ActionBinding Refused(NotificationThread thread, string processor, double value, out NotificationPoint level)
        {
            host.Write(null, "Level", value, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains(processor + " Processor: No available license of type NOT"))));
            level = (NotificationPoint)thread.LookupExistingPoint("DataHub:Level");
            return thread.LiveActionBindings.Single();
        }

        [Fact]
        public void TheConditionOnTheBoundPointSendsTheEmailOnceThePointCrossesTheLimit()
        {
            NotificationThread thread = Start();
            NotificationPoint level;
            ActionBinding binding = Refused(thread, "Stateless", 42.0, out level);
            // Without the licence the processor runs on no change: the test runs it on each value.
            thread.RunInThread(() => binding.GetProcessor(thread).ProcessAction(binding, level));
            host.Write(null, "Level", 72.5, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => 72.5.Equals(level.Value)));
            thread.RunInThread(() => binding.GetProcessor(thread).ProcessAction(binding, level));
            Assert.True(Wait.Until(() => smtp.Messages.Count > 0));
            Assert.Contains("Level 72.5", smtp.Messages.Single());
        }

        [Fact]
        public void AnAeEventActionWritesTheCategorySetOnTheAction()
        {
            NotificationThread thread = Start("AeEvent");
            NotificationPoint level;
            ActionBinding binding = Refused(thread, "OPC A&E Event", 72.5, out level);
            thread.RunInThread(() => {
                // The action's A&E settings, as the config page adds them for its type.
                binding.ActionDefinition.ActionTypeChanged();
                binding.ActionDefinition.Properties.Set("Category", "Process");
                binding.GetProcessor(thread).ProcessAction(binding, level);
            });
            Assert.True(Wait.Until(() => host.Read("OPCAE:EventHistory.LastEvent") != null));
            Assert.EndsWith(" \"Process\" 1 ())", host.Read("OPCAE:EventHistory.LastEvent").getStringValue());
        }

        [Fact]
        public void ScriptSetPointByNameWritesTheGivenQualityAndTime()
        {
            NotificationThread thread = Start();
            thread.RunInThread(() => thread.ScriptEnvironment.RunScript(thread.ScriptEnvironment.CreateScript("setPoint(\"DataHub:Out\", 7, 0, 40000.5);", false)));
            Assert.True(Wait.Until(() => host.Read("DataHub:Out") != null));
            Assert.Equal(new object[] { PointQuality.BAD, 40000.5 }, new object[] { host.Read("DataHub:Out").Quality, host.Read("DataHub:Out").Timestamp });
        }

        [Fact]
        public void AConditionWithATypoIsLoggedAsAnErrorInTheScript()
        {
            NotificationThread thread = Start();
            NotificationPoint level;
            ActionBinding binding = Refused(thread, "Stateless", 72.5, out level);
            thread.RunInThread(() => {
                binding.ActionDefinition.ActionStates.Single().Properties.Set(Plugin_Notification.Constants.EntryConditionScript, "Levle.Value > 50");
                binding.GetProcessor(thread).ProcessAction(binding, level);
            });
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("Error in script expression: HighLevel - High - Condition") && m.EndsWith("Script item not found: Levle"));
        }

        /// <summary>
        /// The States tab of the script action dialog (OnInitConfig's page, EditAction's copy of
        /// the action): the selected state's script properties are shown through the template the
        /// template selector finds under their Type among the plugin's DataTemplates' resource
        /// keys; what the template writes into the property reaches the action on OK
        /// (action.CopyFrom) and config/Notification.xml on Apply.
        /// </summary>
        [Fact]
        public void AStateScriptEditedOnTheStatesTabIsAppliedToTheConfigFile()
        {
            Start("Stateful");
            NotificationMain main = NotificationMain.Current;
            NotificationConfig page = new NotificationConfig(main.Config);
            ActionDefinition action = page.ActionDefinitions.Single(), edited = action.Copy();
            SettingsProperty condition = edited.ActionStates.Single().Properties[Plugin_Notification.Constants.EntryConditionScript];
            Assert.Contains((char)condition.Type.Length + condition.Type, Baml(WpfResources(typeof(NotificationMain).Assembly), "059_pluginnotification/src/datatemplates.baml"));

            condition.Value = "Level.Value > 60";
            action.CopyFrom(edited);
            // Apply (UpdateConfiguration) writes a page that differs from the running
            // configuration; the rest of that method names the WPF page, which Mono cannot load.
            Assert.False(page.Equals(main.Config));
            main.Config.CopyFrom(page);
            main.WriteConfiguration();
            Assert.Equal("Level.Value > 60", main.LoadConfiguration().ActionDefinitions.Single().ActionStates.Single().EntryConditionScript.ScriptText);
        }

        /// <summary>
        /// An assembly's WPF resources (its .g.resources) by their names.
        /// </summary>
        internal static System.Collections.Hashtable WpfResources(System.Reflection.Assembly assembly)
        {
            var resources = new System.Collections.Hashtable();
            using (var reader = new System.Resources.ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
                foreach (System.Collections.DictionaryEntry entry in reader) resources[entry.Key] = entry.Value;
            return resources;
        }

        /// <summary>
        /// The compiled XAML (BAML) of a page among an assembly's WPF resources, as text: BAML
        /// keeps each name and resource key as a length-prefixed UTF-8 string.
        /// </summary>
        internal static string Baml(System.Collections.Hashtable resources, string page)
        {
            return new StreamReader((Stream)resources[page], Encoding.UTF8).ReadToEnd();
        }
    }

    /// <summary>
    /// An SMTP server on 127.0.0.1 that offers STARTTLS and keeps each mail's commands and text;
    /// when Refuse is set it answers every mail with 554.
    /// </summary>
    sealed class SmtpPeer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly X509Certificate2 certificate;
        public readonly List<string> Messages = new List<string>();
        public volatile bool Refuse;

        public SmtpPeer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string key = Path.Combine(folder, "key.pem"), cert = Path.Combine(folder, "cert.pem"), pfx = Path.Combine(folder, "cert.pfx");
            Command.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -keyout " + key + " -out " + cert);
            Command.Run("openssl", "pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -passout pass:test -inkey " + key + " -in " + cert + " -out " + pfx);
            certificate = new X509Certificate2(pfx, "test");
            Directory.Delete(folder, true);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        try
                        {
                            Converse(client.GetStream());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Stopped: under Mono a stopped listener throws InvalidOperationException.
            }
        }

        void Converse(Stream stream)
        {
            StringBuilder mail = new StringBuilder();
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            Action<string> reply = line => { byte[] b = Encoding.ASCII.GetBytes(line + "\r\n"); stream.Write(b, 0, b.Length); stream.Flush(); };
            reply("220 127.0.0.1 ESMTP");
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "EHLO")
                    reply(stream is SslStream ? "250 127.0.0.1" : "250-127.0.0.1\r\n250 STARTTLS");
                else if (verb == "STARTTLS")
                {
                    reply("220 ready");
                    SslStream tls = new SslStream(stream);
                    tls.AuthenticateAsServer(certificate);
                    stream = tls;
                    reader = new StreamReader(stream, Encoding.ASCII);
                }
                else if (verb == "MAIL" && Refuse)
                    reply("554 no mail accepted here");
                else if (verb == "DATA")
                {
                    reply("354 go ahead");
                    for (string data; (data = reader.ReadLine()) != null && data != ".";)
                        mail.AppendLine(data);
                    lock (Messages)
                    {
                        Messages.Add(mail.ToString());
                    }
                    reply("250 queued");
                }
                else if (verb == "QUIT")
                {
                    reply("221 bye");
                    return;
                }
                else
                {
                    mail.AppendLine(line);
                    reply(verb == "RSET" || verb == "NOOP" || verb == "MAIL" || verb == "RCPT" ? "250 ok" : "502 not here");
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
