using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using DataHub;
using Microsoft.Data.Sqlite;
using Plugin_Security;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using Xunit;
using Api = Valrotia.DataHubAPI;
using SecurityMain = Valrotia.DataHub.Security.SecurityMain;
using RSACrypto = Valrotia.DataHubWebView.RSACrypto;
using WebViewSerialization = Valrotia.DataHubWebView.SerializationHelper;

namespace Valrotia.Tests
{
    /// <summary>
    /// The security manager plugin (041) with the ASP host (031) behind the host stand-in's web
    /// server on 127.0.0.1, on a fresh security database (config/Security.db) and a web root with
    /// a page and a control; its content manager (032) runs over that web root.
    /// </summary>
    public class SecurityManagerTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly string root = Path.Combine(Path.GetTempPath(), "security-" + Guid.NewGuid().ToString("N"));
        readonly SecurityMain security;
        readonly string database;

        public SecurityManagerTests()
        {
            string config = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config");
            database = Path.Combine(config, "Security.db");
            File.Delete(database);
            File.Delete(Path.Combine(config, "AspHost.xml"));
            Directory.CreateDirectory(Path.Combine(root, "Content", "Common", "Pages"));
            Directory.CreateDirectory(Path.Combine(root, "Content", "Common", "Controls"));
            File.WriteAllText(Path.Combine(root, "Content", "Common", "Pages", "Main.xml"), Page("Main"));
            File.WriteAllText(Path.Combine(root, "Content", "Common", "Controls", "Gauge.xml"),
                "<c:EditableObjectConfig xmlns:c=\"urn:c\" ControlID=\"Gauge1\" ControlName=\"Gauge\" Category=\"Meters\" ControlFileName=\"Gauge.xaml\">"
                + "<c:EditableObjectConfig.PlatformSupport><c:EditableObjectConfigPlatform Platform=\"HTML5\" IsSupported=\"True\" /></c:EditableObjectConfig.PlatformSupport></c:EditableObjectConfig>");

            int port = MqttPeer.FreePort();
            host.WebRoot = root;
            host.WebPort = port;
            host.Load("Plugin_AspHost.AspHostMain");
            security = (SecurityMain)host.Load("Valrotia.DataHub.Security.SecurityMain");
            host.AllLoaded();
            // The database worker has built the tables, users and groups, and the content
            // manager has cached the web root.
            Assert.True(Wait.Until(() => security.ConfigThread == null && host.Command(new[] { "IsContentManagerReady" }) == "(IsContentManagerReady 1)", 30));
        }

        public void Dispose()
        {
            host.Dispose();
            // The security manager stays the hub's once started; later tests start without one.
            Valrotia.DataHub.ManagerAccessor.SetSecurityManager(null);
            Directory.Delete(root, true);
        }

        static string Page(string name)
        {
            return "<c:InterfaceLayout xmlns:c=\"urn:c\" PageName=\"" + name + "\" Owner=\"admin\" />";
        }

        /// <summary>
        /// The answer to a GET, or to a POST where a body is given.
        /// </summary>
        string Http(string target, string headers = "", byte[] body = null)
        {
            return AspHostTests.Http(host, body == null ? "GET" : "POST", target, headers, body);
        }

        /// <summary>
        /// Logs in over /Session (the request comes as over TLS, X-SSL) and gives the answer.
        /// </summary>
        string Login(string user, string password)
        {
            return Http("/Session/createsessionusingcredentials.dhreq?user=" + user + "&password=" + password, "X-SSL: 1\r\n");
        }

        static string SessionId(string response)
        {
            return Regex.Match(response, "<SessionId>([^<]+)</SessionId>").Groups[1].Value;
        }

        string Command(params string[] argv)
        {
            return host.Command(argv);
        }

        /// <summary>
        /// A session from AuthStartSession (the internal Anonymous user) at the address.
        /// </summary>
        string StartSession(string ipAddress = "127.0.0.1")
        {
            return Regex.Match(Command("AuthStartSession", ipAddress), "\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Runs SQL on the security database, with $0, $1... as parameters.
        /// </summary>
        void Sql(string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database, Pooling = false }.ToString()))
            {
                connection.Open();
                SqliteCommand command = new SqliteCommand(sql, connection);
                for (int i = 0; i < values.Length; i++) {
                    command.Parameters.AddWithValue("$" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A group holding the permissions ("Category:Name" and value) with admin as a member.
        /// </summary>
        void GiveAdminGroup(string group, params object[] permissionsAndValues)
        {
            Sql("insert into Groups (GroupName) values ($0)", group);
            Sql("insert into UserGroups (UserID, GroupID) select u.ID, g.ID from Users u, Groups g where u.UserName = 'admin' and g.GroupName = $0", group);
            for (int i = 0; i < permissionsAndValues.Length; i += 2) {
                string[] permission = ((string)permissionsAndValues[i]).Split(':');
                Sql("insert into GroupPermissions (GroupID, PermissionID, Value) select g.ID, p.ID, $3 from Groups g, PermissionTypes p join PermissionCategories c on c.ID = p.CategoryID"
                    + " where g.GroupName = $0 and c.CatName = $1 and p.PermName = $2", group, permission[0], permission[1], permissionsAndValues[i + 1]);
            }
        }

        [Fact]
        public void UserLogsInOverSessionAndAWrongPasswordIsRefused()
        {
            string login = Login("admin", "admin");
            Assert.StartsWith("HTTP/1.1 200", login);
            string sid = SessionId(login);
            Assert.True(sid.Length > 0, login);
            Assert.Equal("(AuthGetPermission \"" + sid + "\" \"\" Connect 1)", host.Command(new[] { "AuthGetPermission", sid, "", "Connect" }));

            string refused = Login("admin", "wrong");
            Assert.DoesNotContain("<SessionId>", refused);
            Assert.Contains("Invalid credentials.", refused);
        }

        /// <summary>
        /// 040's client logs in to the host's data port with a user of the security database.
        /// </summary>
        [Fact]
        public void DataPortLogsInThroughTheSecurityManagerAndRefusesAWrongPassword()
        {
            host.ListenPort = MqttPeer.FreePort();
            foreach (string password in new[] { "wrong", "admin" }) {
                DataHubApiTests.Consumer consumer = new DataHubApiTests.Consumer();
                var connector = new Api.DataHubConnector<Api.DataPoint>(consumer);
                connector.setConnectionParms("127.0.0.1", host.ListenPort, "admin", password);
                connector.openConnection();
                Api.DataHubConnectionStatus expected = password == "admin" ? Api.DataHubConnectionStatus.Connected : Api.DataHubConnectionStatus.Disconnected;
                Assert.True(Wait.Until(() => consumer.Status == (int)expected), string.Join(" ", consumer.Failures));
                connector.shutdown("test over");
            }
        }

        /// <summary>
        /// Reads a hub request as the WebView client reads its answers (ZipHelper), in the session
        /// when one is given.
        /// </summary>
        string Read(string target, string sessionId = null)
        {
            using (WebClient client = new WebClient())
            {
                if (sessionId != null) {
                    client.Headers["X-Session-ID"] = sessionId;
                }
                return Valrotia.DataHubWebView.Helpers.ZipHelper.GetStringFromEncodedStream(client.OpenRead("http://127.0.0.1:" + host.WebPort + "/" + target));
            }
        }

        /// <summary>
        /// The WebView client's key exchange and login (001's DataHubConnectionController:
        /// SecureHandshake, ValidateCredentials) through its pieces that run under Mono: the RSA
        /// keys (RSACrypto), the reading of the answers (ZipHelper, SerializationHelper). The
        /// controller is a WPF Grid, and Mono's System.Xaml fails once WindowsBase is loaded, so
        /// the answer's attributes and the AES steps are taken here as the controller takes them.
        /// </summary>
        [Fact]
        public void WebViewClientExchangesKeysWithTheHubLogsInAndAWrongPasswordIsRefused()
        {
            RSACrypto hubKey = new RSACrypto();
            hubKey.FromXmlString(Read("Security/GetServerPublicKey.dhreq"));
            RSACrypto clientKey = RSACrypto.CreateNewInstance();
            string wvpk = Valrotia.Helper.StringFunctions.UrlEncode(Convert.ToBase64String(hubKey.Encrypt(Encoding.UTF8.GetBytes(clientKey.ToXmlString(false)))));
            string version = Valrotia.DataHubWebView.VersionHelper.GetVersionMajorMinor(Valrotia.DataHubWebView.VersionHelper.AppVersion).ToString(System.Globalization.CultureInfo.InvariantCulture);
            XElement handshake = XElement.Parse(Read("Security/CreateSession.dhreq?wvpk=" + wvpk + "&originalsid=" + Guid.Empty + "&client=DTWV&version=" + version));
            Func<string, byte[]> field = name => Convert.FromBase64String((string)handshake.Attribute(name));
            string sessionId = (string)handshake.Attribute("SessionId");
            Assert.Equal("127.0.0.1", (string)handshake.Attribute("IPAddress"));

            var sessionKey = new AesManaged { Key = clientKey.Decrypt(field("SKey")), IV = clientKey.Decrypt(field("SIV")) };
            Assert.Equal("Hello World!", Encoding.UTF8.GetString(sessionKey.CreateDecryptor().TransformFinalBlock(field("TestData"), 0, field("TestData").Length)));
            Func<string, string> validateCredentials = password => {
                byte[] plain = Encoding.UTF8.GetBytes(password);
                string evidence = Convert.ToBase64String(sessionKey.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
                return Read("Security/ValidateCredentials.dhreq?organization=Local&user=admin&evidence=" + Valrotia.Helper.StringFunctions.UrlEncode(evidence), sessionId);
            };

            // A wrong password is answered with a RequestError (the controller's login fails on it).
            string refused = validateCredentials("wrong");
            Assert.Equal("ValidateCredentials", WebViewSerialization.DeserializeObject<Valrotia.DataHub.Serialization.RequestError>(refused).Method);
            Assert.Null(WebViewSerialization.DeserializeObject<Valrotia.DataHub.Serialization.UserProfile>(refused));
            Func<string> designRight = () => Command("AuthSecurityCheck", sessionId, "http", "GET", "127.0.0.1", "/Content/Common/Pages/", "WebDesignMode_SavePage");
            Assert.Equal("(AuthSecurityCheck 0)", designRight());
            var profile = WebViewSerialization.DeserializeObject<Valrotia.DataHub.Serialization.UserProfile>(validateCredentials("admin"));
            Assert.True(profile.IsAuthenticated);
            Assert.Equal("admin", profile.UserName.Value);
            Assert.Equal("(AuthSecurityCheck 1)", designRight());
        }

        [Fact]
        public void AuthSecurityCheckGrantsAndRefusesAsThePermissionsSay()
        {
            string sid = StartSession();
            // Anonymous is in HTTPUser (HTTP:Connect, read access to web content), not in WebView.
            Assert.Equal("(AuthSecurityCheck 1)", Command("AuthSecurityCheck", sid, "http", "GET", "127.0.0.1", "/Content/Common/Pages/Main.xml"));
            Assert.Equal("(AuthSecurityCheck 0)", Command("AuthSecurityCheck", sid, "http", "GET", "127.0.0.1", "/Content/Common/Pages/", "WebDesignMode_SavePage"));

            Assert.StartsWith("(AuthAuthenticateSession", Command("AuthAuthenticateSession", sid, "Local", "admin", "127.0.0.1", "admin", "0"));
            Assert.Equal("(AuthSecurityCheck 1)", Command("AuthSecurityCheck", sid, "http", "GET", "127.0.0.1", "/Content/Common/Pages/", "WebDesignMode_SavePage"));
            Assert.Equal("(AuthSecurityCheck 0)", Command("AuthSecurityCheck", Guid.NewGuid().ToString(), "http", "GET", "127.0.0.1", "/Content/Common/Pages/"));
        }

        [Fact]
        public void PermissionQueryAnswersFromTheSecurityDatabase()
        {
            string sid = SessionId(Login("admin", "admin"));
            Assert.StartsWith("(error", Command("AuthGetPermission", sid, "", "Shutdown"));
            Assert.Contains("(\"*\" Connection Connect True)", Command("AuthGetPermissions", sid));

            GiveAdminGroup("Operators", "Admin:Shutdown", "1");
            string later = SessionId(Login("admin", "admin"));
            Assert.Equal("(AuthGetPermission \"" + later + "\" \"\" Shutdown 1)", Command("AuthGetPermission", later, "", "Shutdown"));
        }

        [Fact]
        public void PermissionsOfSeveralGroupsCombineByTheirTypeAndDataPermissionsHoldForEveryDomain()
        {
            // Connect combines AnyTrue, LimitConcurrentLogins AnyFalse.
            GiveAdminGroup("Limited", "Connection:Connect", "0", "Restrictions:LimitConcurrentLogins", "1");
            GiveAdminGroup("Unlimited", "Restrictions:LimitConcurrentLogins", "0");
            string sid = SessionId(Login("admin", "admin"));

            string permissions = Command("AuthGetPermissions", sid);
            Assert.Contains("(\"*\" Connection Connect True)", permissions);
            Assert.Contains("(\"*\" Restrictions LimitConcurrentLogins False)", permissions);
            Assert.StartsWith("(AuthGetPermission", Command("AuthGetPermission", sid, "AnyDomain", "WritePoint"));
        }

        [Fact]
        public void ALoggedInUserIsInTheRolesOfItsGroupsByTheirName()
        {
            string sid = SessionId(Login("admin", "admin"));
            Valrotia.DataHub.Security.IDataHubPrincipal principal = Valrotia.DataHub.ManagerAccessor.SecurityManagerHelper.GetSessionInfo(sid, "127.0.0.1").Principal;
            Assert.True(principal.IsInRole("BasicConnectivity", false));
            Assert.False(principal.IsInRole("Operators", false));
        }

        [Fact]
        public void ARemovedGroupTakesItsPermissionsWithIt()
        {
            GiveAdminGroup("Operators", "Admin:Shutdown", "1");
            SQLiteResultSet groups = Valrotia.DataHub.Security.DataOperator.RemoteConfig.GetAllGroups();
            string id = Convert.ToString(groups.GetColumnValue<long>(groups.Rows.Single(r => groups.GetColumnValue<string>(r, "GroupName") == "Operators"), "ID"));
            Valrotia.DataHub.Security.DataOperator.RemoteConfig.RemoveGroup(id);
            Sql("insert into Groups (ID, GroupName) values ($0, 'Later')", id);
            Sql("insert into UserGroups (UserID, GroupID) select ID, $0 from Users where UserName = 'admin'", id);
            Assert.StartsWith("(error", Command("AuthGetPermission", SessionId(Login("admin", "admin")), "", "Shutdown"));
        }

        [Fact]
        public void SessionIsBoundToItsAddressKeepsItsUserAndEndsWhenClosed()
        {
            string sid = StartSession("10.0.0.5");
            Command("AuthAuthenticateSession", sid, "Local", "admin", "10.0.0.5", "admin", "0");
            Assert.Equal("(AuthSecurityCheck 1)", Command("AuthSecurityCheck", sid, "http", "GET", "10.0.0.5", "/Content/"));
            Assert.Equal("(AuthSecurityCheck 0)", Command("AuthSecurityCheck", sid, "http", "GET", "10.1.2.3", "/Content/"));

            // Once a user holds the session no other user takes it over.
            Sql("insert into Users (UserName, Password) values ('operator', '4b583376b2767b923c3e1da60d10de59')"); // MD5 of "operator"
            Assert.Contains("already been set", Command("AuthAuthenticateSession", sid, "Local", "operator", "10.0.0.5", "operator", "0"));

            // A session being handed over stays usable until it is closed.
            string local = SessionId(Login("admin", "admin"));
            Assert.Contains("(success transitionsession)", Http("/Session/transitionsession.dhreq", "X-Session-ID: " + local + "\r\n"));
            Assert.Equal("(AuthSecurityCheck 1)", Command("AuthSecurityCheck", local, "http", "GET", "127.0.0.1", "/Content/"));
            Assert.Equal("t", Command("AuthEndSession", local));
            Assert.Equal("(AuthSecurityCheck 0)", Command("AuthSecurityCheck", local, "http", "GET", "127.0.0.1", "/Content/"));
            Assert.Contains("session not found", Command("AuthGetPermission", local, "", "Connect"));
        }

        [Fact]
        public void SessionGivenItsFirstAddressGivesItToItsPrincipal()
        {
            string data = Regex.Match(Command("AuthStartSession"), "\"([^\"]+)\"").Groups[1].Value;
            // The primary is not logged in: the handover stops once the data session has taken 10.0.0.5.
            Assert.Contains("must be an authenticated", Command("AuthAssociateWithSessionPrincipal", StartSession("10.0.0.5"), data, "10.0.0.5"));
            Assert.Equal("(AuthAuthenticateSession \"" + data + "\" \"Anonymous\" \"10.0.0.5\")", Command("AuthAuthenticateSession", data, "Internal", "Anonymous", "10.0.0.5", "", "0"));
        }

        [Fact]
        public void ContentManagerListsThePagesAndControlsOfTheWebRootAndPicksUpANewPage()
        {
            string session = "X-Session-ID: " + SessionId(Login("admin", "admin")) + "\r\n";
            Assert.Contains("PageName=\"Main\"", Http("/WebView/getcontentitemlist.dhreq?contentItemType=Page", session));
            Assert.Contains("ControlID=\"Gauge1\"", Http("/WebView/getcontentitemlist.dhreq?contentItemType=Command&platform=HTML5", session));

            File.WriteAllText(Path.Combine(root, "Content", "Common", "Pages", "Second.xml"), Page("Second"));
            Assert.True(Wait.Until(() => Command("GetContentItemList", "dha").Contains("Content/Common/Pages/Second.xml")), string.Join("\n", host.Messages.Where(m => m.Contains("Watcher") || m.Contains("Second"))));
            Assert.Contains("PageName=\"Second\"", Http("/WebView/getcontentitemlist.dhreq?contentItemType=Page", session));
        }

        /// <summary>
        /// Starts the REST API (035) on a free port and gives the port.
        /// </summary>
        int StartRestApi()
        {
            int port = MqttPeer.FreePort();
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(database), "Nancy.config"), "<NancyConfig Port=\"" + port + "\" />");
            host.Load("Plugin_Nancy.NancyMain");
            return port;
        }

        /// <summary>
        /// 030's client against the REST API (035) with this security manager behind its login.
        /// </summary>
        [Fact]
        public void RestApiLogsInThroughTheSecurityManagerAndEditsItsGroups()
        {
            int port = StartRestApi();
            Func<string, SecurityApi> api = password => new SecurityApi(NancyApiClientTests.Login(port, password));
            // admin does not hold the ConfigAdmin right at first.
            Assert.True(Wait.Until(() => { try { api("admin").GetConfiguration(); return false; } catch (ApiException e) { return e.ErrorCode == 403; } }));
            GiveAdminGroup("Configurators", "Admin:ConfigAdmin", "1");

            SecurityConfiguration read = api("admin").GetConfiguration();
            Assert.Contains(read.Users, u => u.UserName == "admin");
            read.Groups.Add(new SecurityGroup(GroupName: "Operators", Permissions: new ObservableCollection<SecurityGroupPermission>()));
            Assert.Equal(ErrorCode.None, api("admin").SetConfiguration(read).Code);
            Assert.Contains(api("admin").GetConfiguration().Groups, g => g.GroupName == "Operators");
            Assert.Equal(401, Assert.Throws<ApiException>(() => api("wrong").GetConfiguration()).ErrorCode);
        }

        /// <summary>
        /// The REST API's Azure security rules come from this security manager through 050's Azure
        /// management client, which, with no organization registered with Azure, refuses without
        /// calling the service: no rules, and the refusal in the log.
        /// </summary>
        [Fact]
        public void RestApiAzureSecurityRulesAnswerThroughTheAzureManagementClient()
        {
            GiveAdminGroup("Configurators", "Admin:ConfigAdmin", "1");
            ApplicationApi api = new ApplicationApi(NancyApiClientTests.Login(StartRestApi(), "admin"));
            AzureSecurityRules rules = null;
            Assert.True(Wait.Until(() => {
                try { rules = api.GetAzureSecurityRulesAsync().Result; return true; }
                catch (AggregateException e) when (((ApiException)e.InnerException).ErrorCode == 0) { return false; }
            }));
            Assert.Empty(rules.Rules);
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("GetAzureSecurityRules: The organization name registered with Azure has not yet been set. (417 ExpectationFailed)"));
        }

        /// <summary>
        /// The first elFinder root of a logged-in session is its user's image folder in the
        /// writable content cache (config/WebContent); the session id comes in the query.
        /// </summary>
        [Fact]
        public void ElfinderListsAndUploadsFilesInItsRootForALoggedInSession()
        {
            string session = "&X-Session-ID=" + SessionId(Login("admin", "admin"));
            string webContent = Path.Combine(Path.GetDirectoryName(database), "WebContent");
            foreach (string earlier in Directory.GetFiles(webContent, "uploaded.png", SearchOption.AllDirectories))
                File.Delete(earlier);
            string init = Http("/filesystem/elfinder?cmd=open&init=1" + session);
            Assert.Contains("\"cwd\":{\"volumeId\":\"v0_\",\"dirs\":0,\"name\":\"[User,Local] My Images\"", init);
            Assert.DoesNotContain("uploaded.png", init);

            const string boundary = "b0undary";
            byte[] upload = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"cmd\"\r\n\r\nupload\r\n--" + boundary
                + "\r\nContent-Disposition: form-data; name=\"upload[]\"; filename=\"uploaded.png\"\r\nContent-Type: image/png\r\n\r\npng\r\n--" + boundary + "--\r\n");
            Assert.Contains("\"added\":[{", Http("/filesystem/elfinder?target=v0_" + session, "Content-Type: multipart/form-data; boundary=" + boundary + "\r\n", upload));

            Assert.Contains("\"name\":\"uploaded.png\"", Http("/filesystem/elfinder?cmd=open&target=v0_" + session));
            string stored = Directory.GetFiles(webContent, "uploaded.png", SearchOption.AllDirectories).Single();
            Assert.Equal("png", File.ReadAllText(stored));
            File.Delete(stored);
        }

        [Fact]
        public void ConfigWindowOpensAndStartsThePermissionEditor()
        {
            Form dialog = host.OpenConfig(security);
            Button configure = host.OnMain(() => (Button)dialog.Controls.Find("BConfigure", true).Single());
            Assert.Equal("Configure Permissions", host.OnMain(() => configure.Text));

            host.OnMain(() => configure.PerformClick());
            PermissionEditor editor = null;
            Assert.True(Wait.Until(() => (editor = host.OnMain(() => Application.OpenForms.OfType<PermissionEditor>().FirstOrDefault())) != null));
            host.OnThread(editor.PluginThread, editor.Close);
        }
    }
}
