using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using DataHub;
using Valrotia.DataHub;
using Valrotia.DataHub.Security;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The REST configuration API (035) served by Plugin_Nancy.NancyMain in the host stand-in, on
    /// 127.0.0.1, with a security manager that knows two users: admin (AdministerConfigFiles) and
    /// viewer (no permission).
    /// </summary>
    public class NancyTests : IDisposable
    {
        internal readonly Host host = new Host { Out = TextWriter.Null };
        internal readonly int port;

        static string ConfigDir
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config"); }
        }

        public NancyTests()
        {
            port = MqttPeer.FreePort();
            Directory.CreateDirectory(ConfigDir);
            File.WriteAllText(Path.Combine(ConfigDir, "Nancy.config"), "<NancyConfig Port=\"" + port + "\" />");
            File.Delete(Path.Combine(ConfigDir, "Plugin_WebServer.cfg"));
            File.Delete(Path.Combine(ConfigDir, "__temp_Tunnel"));
            ManagerAccessor.SetSecurityManager(Fake<ISecurityManagerAuthentication>((name, args) =>
                name == "CreateDataHubPrincipal" && (string)args[1] == "secret" ? Principal((string)args[0]) : null));
            host.Load("Plugin_Nancy.NancyMain");
            Assert.True(Wait.Until(() => Send("GET", "/config/about").Status == 200));
        }

        public void Dispose()
        {
            host.Dispose();
            ManagerAccessor.SetSecurityManager(null);
        }

        [Fact]
        public void AboutAnswersWithoutLoginWithTheHubsFolders()
        {
            var about = Send("GET", "/config/about");
            Assert.Equal("application/json; charset=utf-8", about.ContentType);
            Assert.Contains("\"ConfigDir\":" + Json(ConfigDir + Path.DirectorySeparatorChar), about.Body);
            Assert.Contains("\"HostType\":\"Local\"", about.Body);
        }

        [Fact]
        public void WebServerConfigurationIsReadFromItsFileAndWrittenBackWithAReload()
        {
            string file = Path.Combine(ConfigDir, "Plugin_WebServer.cfg");
            File.WriteAllText(file, "(autostart 1)\n(port 8081)\n(doc_root \"/srv/html\")\n");
            var read = Send("GET", "/config/webserver", "admin");
            Assert.Contains("\"Enabled\":true", read.Body);
            Assert.Contains("\"Port\":8081", read.Body);
            Assert.Contains("\"DocumentRoot\":\"/srv/html\"", read.Body);

            var written = Send("POST", "/config/webserver", "admin", "{\"Enabled\":false,\"Port\":8082,\"SslPort\":8443,\"DocumentRoot\":\"/srv/www\"}");
            Assert.Equal(200, written.Status);
            Assert.Contains("\"Code\":\"None\"", written.Body);
            string saved = File.ReadAllText(file);
            Assert.Contains("(autostart 0)", saved);
            Assert.Contains("(port 8082)", saved);
            Assert.Contains("(doc_root \"/srv/www\")", saved);
            Assert.Contains(host.Messages.ToArray(), m => m == "hub command: (reload_plugin \"Web Server\")");
            Assert.Contains("<Port>8082</Port>", Send("GET", "/config/webserver", "admin", accept: "application/xml").Body);
        }

        [Fact]
        public void LoginWithTheGoodPasswordPassesAndWithAWrongOneIsAskedAgain()
        {
            Assert.Equal(200, Send("GET", "/config/tunnel", "admin").Status);
            var wrong = Send("GET", "/config/tunnel", "admin", password: "guess");
            Assert.Equal(401, wrong.Status);
            Assert.Equal("Basic realm=\"DataHub\"", wrong.Authenticate);
            Assert.Equal(401, Send("GET", "/config/tunnel").Status);
        }

        [Fact]
        public void UserWithoutThePermissionIsRefusedAndPathsOfNoModuleAreNotGated()
        {
            Assert.Equal(403, Send("GET", "/config/webserver", "viewer").Status);
            Assert.Equal(403, Send("POST", "/config/webserver", "viewer", "{\"Port\":1}").Status);
            Assert.False(File.Exists(Path.Combine(ConfigDir, "Plugin_WebServer.cfg")));
            Assert.Equal(200, Send("GET", "/config/about", "viewer").Status);
            Assert.Equal(404, Send("GET", "/config/nosuchmodule").Status);
        }

        [Fact]
        public void MalformedBodyIsAnsweredWithTheModulesOwnError()
        {
            var answer = Send("POST", "/config/tunnel", "admin", "{\"Enabled\": tru");
            Assert.Equal(500, answer.Status);
            Assert.Equal("Required parameter: 'body' is missing at 'SetConfiguration'", answer.Body);
            Assert.False(File.Exists(Path.Combine(ConfigDir, "__temp_Tunnel")));
        }

        [Fact]
        public void QueryParametersAreRequiredAndMustConvert()
        {
            Assert.Equal("Required parameter: 'is64Bit' is missing at 'GetDsnList'", Send("GET", "/config/logging/dsnlist", "admin").Body);
            Assert.Equal("Invalid value 'maybe' for parameter 'is64Bit'", Send("GET", "/config/logging/dsnlist?is64Bit=maybe", "admin").Body);
            Assert.DoesNotContain("parameter", Send("GET", "/config/logging/dsnlist?is64Bit=1", "admin").Body);
        }

        [Fact]
        public void BridgeWithoutTheOptionalFlagsIsSetAgain()
        {
            var answer = Send("POST", "/config/bridging", "admin", "{\"Enabled\":true,\"Bridges\":[{\"Source\":\"DataHub:a\",\"Destination\":\"DataHub:b\",\"Multiply\":1,\"Add\":0,\"SrcMin\":0,\"SrcMax\":1,\"DstMin\":0,\"DstMax\":1}],\"Transforms\":[]}");
            Assert.Contains("\"Code\":\"None\"", answer.Body);
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("(bridge DataHub:a DataHub:b 0 1 0 0 1 0 1)"));
            Assert.Single(host.Messages.ToArray(), m => m.Contains("(bridge_remove_pattern * *)"));
        }

        [Fact]
        public void EmailActionWithoutAConditionIsSaved()
        {
            string file = Path.Combine(ConfigDir, "email.cfg");
            File.Delete(file);
            try {
                var answer = Send("POST", "/config/email", "admin", "{\"IsEnabled\":true,\"Port\":25,\"Server\":\"127.0.0.1\",\"EmailActions\":{\"EmailActions\":[{\"Enabled\":true,\"EmailSpec\":{\"Subject\":\"Tank level\"},\"EventTrigger\":{\"Type\":\"TimerTrigger\",\"Repeatrate\":60}}]}}");
                Assert.Contains("\"Code\":\"None\"", answer.Body);
                Assert.Contains("(subject . \"Tank level\")", File.ReadAllText(file));
            } finally {
                File.Delete(file);
                File.Delete(Path.Combine(ConfigDir, "Plugin_Email.cfg"));
            }
        }

        [Fact]
        public void WebServerConfigurationThatCannotBeWrittenIsNotReportedAsSaved()
        {
            string file = Path.Combine(ConfigDir, "Plugin_WebServer.cfg");
            Directory.CreateDirectory(file);
            try {
                Assert.Equal(500, Send("POST", "/config/webserver", "admin", "{\"Enabled\":true,\"Port\":8082}").Status);
            } finally {
                Directory.Delete(file);
            }
        }

        internal class Answer
        {
            public int Status;
            public string Body, ContentType, Authenticate;
        }

        internal Answer Send(string method, string path, string user = null, string body = null, string password = "secret", string accept = "application/json")
        {
            HttpWebRequest request = WebRequest.CreateHttp("http://127.0.0.1:" + port + path);
            request.Method = method;
            request.Accept = accept;
            if (user != null) {
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            }
            if (body != null) {
                request.ContentType = "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            catch (WebException)
            {
                return new Answer();
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return new Answer { Status = (int)response.StatusCode, Body = reader.ReadToEnd(), ContentType = response.ContentType, Authenticate = response.Headers["WWW-Authenticate"] };
            }
        }

        static string Json(string text)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(text);
        }

        /// <summary>
        /// The security manager's principal of a known user: authenticated, with the user's
        /// DataHub permissions.
        /// </summary>
        static IDataHubPrincipal Principal(string user)
        {
            HashSet<string> permissions = new HashSet<string>(user == "admin" ? new[] { "AdministerConfigFiles" } : new string[0]);
            IDataHubIdentity identity = Fake<IDataHubIdentity>((name, args) =>
                name == "get_IsAuthenticated" ? (object)true : name == "get_Name" ? user : null);
            return Fake<IDataHubPrincipal>((name, args) =>
                name == "get_Identity" ? identity : name == "HasDataHubPermission" ? (object)permissions.Contains((string)args[0]) : null);
        }

        static T Fake<T>(Func<string, object[], object> answer)
        {
            return (T)new FakeProxy(typeof(T), answer).GetTransparentProxy();
        }

        /// <summary>
        /// An object of an interface whose calls the function answers by method name.
        /// </summary>
        class FakeProxy : RealProxy
        {
            readonly Func<string, object[], object> answer;

            public FakeProxy(Type type, Func<string, object[], object> answer) : base(type)
            {
                this.answer = answer;
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
