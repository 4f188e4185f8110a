/*
 * Delivers a notification as an HTTP request made with WebClient. Initialize registers URL and
 * header settings edited as ASP text, plus the method, user name and password. The two editors
 * share one template tree. Deliver uses the message's Sender as the request address. It adds each
 * configured header line and attaches credentials when both are set. It then either downloads from
 * that address (Get) or uploads the message body as UTF-8. Request errors are logged and make
 * Deliver return false.
 */
using System;
using System.Net;
using System.Text;
using Valrotia;
using Valrotia.Wpf;
using Newtonsoft.Json;

namespace Plugin_Notification.Notifiers
{
    [Notifier(Id = "Http", Name = "HTTP", LicenseKey="NOT")]
    public class HttpNotifier : Notifier, INotifier, IScriptDocHost
    {
        public HttpNotifier()
        {
        }

        public override INotifier Copy()
        {
            HttpNotifier copy = new HttpNotifier();
            copy.CopyFrom(this);
            return copy;
        }

        public override void Initialize(NotificationThread owner)
        {
            base.Initialize(owner);

            // This template tree is passed to both ASP editors. It holds an empty My Templates
            // group and a Headers group with two Content-Type examples.
            ScriptDocItem aspTemplatesItem = new ScriptDocItem("root");

            aspTemplatesItem.Add(new ScriptDocItem("My Templates"));

            ScriptDocItem scriptItem2 = new ScriptDocItem("Headers");
            aspTemplatesItem.Add(scriptItem2);
            scriptItem2.Add(new ScriptDocItem("Content-Type: text/json"));
            scriptItem2.Add(new ScriptDocItem("Content-Type: text/xml"));


            Settings.AddAspEditor("URL", _("Server URL (ASP)"), _("Server Settings"), 1, String.Empty, 
                new AspPropertyData(aspTemplatesItem, "AspUrl"));
            // Get is the default method.
            Settings.AddEnum("Method", _("Method"), typeof(HttpNotifierMethod), _("Server Settings"), 2, HttpNotifierMethod.Get);
            Settings.AddAspEditor("Headers", _("HTTP Headers (ASP)"), _("Server Settings"), 3, String.Empty,
                new AspPropertyData(aspTemplatesItem, "AspHeader"));
            Settings.AddString("Username", _("Username"), _("Server Settings"), 4, "");
            Settings.AddPassword("Password", _("Password"), _("Server Settings"), 5, "");
        }

        public override void CopyFrom(INotifier other)
        {
            base.CopyFrom(other);
        }

        public override bool Deliver(MessageData message)
        {
            bool result = false;
            string sender = message.Sender;
            string body = message.Body;
            if (IsEnabled)
            {
                HttpNotifierMethod method = Settings.GetEnum<HttpNotifierMethod>("Method");
                string headers = Settings.GetString("Headers");
                string [] headersList = null;
                string username = Settings.GetString("Username");
                string password = Settings.GetPasswordString("Password");

                if (!string.IsNullOrEmpty(headers))
                {
                    // Splitting on both CR and LF with RemoveEmptyEntries keeps CRLF line ends
                    // from producing blank entries, e.g. "A: 1\r\nB: 2" becomes ["A: 1", "B: 2"].
                    headersList = headers.Split(new char [] { '\n', '\r'  }, StringSplitOptions.RemoveEmptyEntries);
                }

                WebClient wc = new WebClient();
                if (headersList != null)
                {
                    foreach (string header in headersList)
                    {
                        // WebHeaderCollection.Add(string) expects each line in name:value form and
                        // throws for a line without a colon.
                        wc.Headers.Add(header);
                    }
                }
                // Credentials are attached only when both user name and password are non-empty.
                if(!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    wc.Credentials = new NetworkCredential(username, password);
                }
                try
                {
                    if (method == HttpNotifierMethod.Get)
                    {
                        // result is set as soon as the download returns, so any non-throwing
                        // response counts as delivered.
                        byte [] response = wc.DownloadData(sender);
                        result = true;
                        string reply = Encoding.UTF8.GetString(response);

                        if(!String.IsNullOrWhiteSpace(wc.ResponseHeaders[HttpResponseHeader.ContentType]) &&
                            wc.ResponseHeaders[HttpResponseHeader.ContentType].ToLowerInvariant().Contains("json"))
                        {
                            try
                            {
                                object value = JsonConvert.DeserializeObject(reply);
                            }
                            catch (Exception )
                            {
                            }
                        }

                    }
                    else
                    {
                        // Every method other than Get goes here, and WebClient.UploadData with no
                        // method argument sends a POST.
                        wc.UploadData(sender, Encoding.UTF8.GetBytes(body));
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    Owner.Log(LogLevel.Error, "REST message to notifier {0}: {1}", Name, ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// This notifier adds no script documentation items of its own.
        /// </summary>
        public void AddDocItems(ActionDefinition action, ScriptDocItem rootItem)
        {
        }
    }
}
