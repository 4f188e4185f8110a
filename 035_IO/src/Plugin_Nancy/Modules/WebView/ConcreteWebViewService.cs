/*
 * Serves the web view settings for the API by translating between a WebViewConfiguration model and
 * a Lisp-style config file in the plugin's config directory. GetConfiguration reads scalar
 * settings and one flags bitmask from that file. It merges the file's domain entries with the
 * domains from NancyThread.Current.GetDomains, and fetches page and branding-folder lists through
 * DataHubCommand. SetConfiguration goes the other way: it packs the booleans into the bitmask,
 * writes the file and sends a reload command. The two methods share only the file path fixed in
 * the constructor.
 */
using Valrotia;
using IO.Swagger.config.Models;
using IO.Swagger.Model;
using Nancy;
using Nancy.Authentication.Basic;
using Nancy.Security;
using System.IO;
using System.Linq;

namespace Plugin_Nancy.Modules.WebView
{
    public class ConcreteWebViewService : IO.Swagger.config.Modules.WebViewService {
        readonly string ConfigFileName;
        readonly string ConfigDir;

        /// <summary>
        /// Name sent with the reload command after a save.
        /// </summary>
        readonly string PluginClassName = "WebView";
        public ConcreteWebViewService() {
            // Must run where NancyThread.Current has a plugin instance, because the config
            // directory comes from it.
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir,"plugin_Silverlight.cfg");
        }

        /// <summary>
        /// Any exception while reading or parsing is swallowed and null is returned. The result is
        /// assigned only in the last step, so a caller never receives a partial configuration.
        /// </summary>
        public WebViewConfiguration GetConfiguration(NancyContext context) {
            WebViewConfiguration webviewConfig = null;
            try {
                LispConfigLoader m_ConfigLoader = new LispConfigLoader(ConfigFileName);

                // flags is a single integer whose bits map to the eight booleans set in the
                // builder below.
                SilverlightFlags silverlight_flags = (SilverlightFlags)m_ConfigLoader.ReadInt("flags");
                Valrotia.DataDomain[] pds = NancyThread.Current.GetDomains("*");

                System.Collections.Generic.Dictionary<string, WebViewDomain> m_DataDomains = new System.Collections.Generic.Dictionary<string, WebViewDomain>();
                // Every known domain starts out disabled. Dictionary.Add throws on a duplicate
                // name, which ends in the catch and a null result.
                foreach (var domain in pds) {
                    m_DataDomains.Add(domain.Name, WebViewDomain.Builder().Name(domain.Name).Enabled(false).Build());
                }

                var configdomains = m_ConfigLoader.GetAllProperties("domain");
                foreach (var ed in configdomains) {
                    // Each domain entry is a parsed expression: ed[1] is the name and ed[2], when
                    // present, the enabled value. An entry without a third item counts as
                    // disabled, and names absent from the known list are added as well.
                    bool enabled = (ed.Length > 2) ? (bool)ConcreteHelper.ToBool(ed[2]) : false;
                    if (!m_DataDomains.ContainsKey(ed[1])) {
                        m_DataDomains.Add(ed[1],
                        WebViewDomain.Builder()
                            .Name(ed[1])
                            .Enabled(false)
                            .Build());
                    }
                    m_DataDomains[ed[1]].Enabled = enabled;
                }

                System.Collections.Generic.List<System.String> pages = new System.Collections.Generic.List<System.String>();
                // The first item of the parsed reply is skipped and names start at index 1. A
                // reply whose first item is "error", or that has nothing after the first item,
                // leaves the list empty.
                string[] response = (new Valrotia.LispString(ConcreteHelper.DataHubCommand("(WebViewGetPages)"))).GetNextExpression();
                if (response.Length > 1 && response[0] != "error") {
                    for (int i = 1; i < response.Length; ++i)
                        pages.Add(response[i]);
                }
                // Sorted with the culture-aware string comparison of CompareTo.
                pages.Sort((x, y) => x.CompareTo(y));

                System.Collections.Generic.List<System.String> brandingdirs = new System.Collections.Generic.List<System.String>();
                response = (new Valrotia.LispString(ConcreteHelper.DataHubCommand("(WebViewGetBrandingFolders)"))).GetNextExpression();
                if (response.Length > 1 && response[0] != "error") {
                    for (int i = 1; i < response.Length; ++i)
                        brandingdirs.Add(response[i]);
                }
                brandingdirs.Sort((x, y) => x.CompareTo(y));

                // Sorting by name keeps the reply order independent of dictionary order.
                var dds = m_DataDomains.Values.ToList();
                dds.Sort((x, y) => x.Name.CompareTo(y.Name));

                webviewConfig = WebViewConfiguration.Builder()
                    .Enabled(m_ConfigLoader.ReadBool("enable"))
                    .ActAsPolicyServer(m_ConfigLoader.ReadBool("enable_silverlight"))
                    .PolicyXml(m_ConfigLoader.ReadString("access_policy"))
                    .CustomBrandingDirectory(m_ConfigLoader.ReadString("brandingfolder"))
                    .DataDomains(dds)
                    .DisableDataWrites((silverlight_flags & SilverlightFlags.READONLY) != 0)
                    .DisableDesignMode((silverlight_flags & SilverlightFlags.DISABLEDESIGN) != 0)
                    .EnablePageInformation((silverlight_flags & SilverlightFlags.PAGEINFO) != 0)
                    .LoadCustomBranding((silverlight_flags & SilverlightFlags.REBRAND) != 0)
                    .LoadPageAtStartup((silverlight_flags & SilverlightFlags.AUTOLOAD) != 0)
                    .StartInKioskMode((silverlight_flags & SilverlightFlags.KIOSKMODE) != 0)
                    .StartInRunMode((silverlight_flags & SilverlightFlags.RUNMODE) != 0)
                    .LimitDomains((silverlight_flags & SilverlightFlags.LIMITDOMAINS) != 0)
                    .StartupPage(m_ConfigLoader.ReadString("startpage"))
                    .Pages(pages)
                    .BrandingDirectories(brandingdirs)
                    .Build();

            }
            catch(System.Exception ) {

            }
            return webviewConfig;
        }

        /// <summary>
        /// The flag booleans are read through .Value, so each one must be present in the body; a
        /// missing one throws InvalidOperationException before anything is written.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, WebViewConfiguration body) {
            ConfigBuilder configBuilder = new ConfigBuilder();
            SilverlightFlags silverlightflags = SilverlightFlags.NONE;
            // Each true option ORs in its bit; for example, DisableDataWrites and StartInKioskMode
            // true with the rest false gives READONLY | KIOSKMODE.
            silverlightflags |= (body.DisableDataWrites.Value) ? SilverlightFlags.READONLY : (SilverlightFlags)0;
            silverlightflags |= (body.DisableDesignMode.Value) ? SilverlightFlags.DISABLEDESIGN : (SilverlightFlags)0;
            silverlightflags |= (body.EnablePageInformation.Value) ? SilverlightFlags.PAGEINFO : (SilverlightFlags)0;
            silverlightflags |= (body.LoadCustomBranding.Value) ? SilverlightFlags.REBRAND : (SilverlightFlags)0;
            silverlightflags |= (body.LoadPageAtStartup.Value) ? SilverlightFlags.AUTOLOAD : (SilverlightFlags)0;
            silverlightflags |= (body.StartInKioskMode.Value) ? SilverlightFlags.KIOSKMODE : (SilverlightFlags)0;
            silverlightflags |= (body.StartInRunMode.Value) ? SilverlightFlags.RUNMODE : (SilverlightFlags)0;
            silverlightflags |= (body.LimitDomains.Value) ? SilverlightFlags.LIMITDOMAINS : (SilverlightFlags)0;

            configBuilder
                .Append("enable", body.Enabled, false)
                .Append("enable_silverlight", body.ActAsPolicyServer, false)
                .Append("port", (int)943, false)
                .Append("access_policy", body.PolicyXml, false)
                .Append("flags", (int)silverlightflags, false)
                .Append("startpage", body.StartupPage, false)
                .Append("brandingfolder", body.CustomBrandingDirectory, false)
                ;
            // Only enabled domains are written, each as (domain name 1). A domain left out is read
            // back as disabled by GetConfiguration, so enabled state survives a round trip.
            foreach(var dd in body.DataDomains) {
                if(dd.Enabled.Value) {
                    configBuilder.AppendFormat("(domain {0} {1})\n", Valrotia.LispString.EscapedString(dd.Name , true,true), dd.Enabled.Value ? 1 : 0);
                }
            }
            string config = configBuilder.ToString();

            // Write and reload failures are passed on to the caller; the reply is ErrorCode.None only on success.
            ConcreteHelper.WriteConfigFile(ConfigFileName, config);
            // The reload follows the write so the plugin rereads the new file.
            ConcreteHelper.SendReloadCommand(PluginClassName);
            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }
    }
}
