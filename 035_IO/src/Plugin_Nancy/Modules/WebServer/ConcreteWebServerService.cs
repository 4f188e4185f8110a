/*
 * Reads and writes the web server plugin's settings. GetConfiguration starts from defaults rooted
 * in the plugin's config and install directories and, if Plugin_WebServer.cfg exists, overwrites
 * ten fields from it. SetConfiguration serializes the same ten keys, writes them to that file
 * through ConcreteHelper and asks the plugin named by PluginClassName to reload.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using System;
using System.IO;

namespace Plugin_Nancy.Modules.WebServer
{
  public class ConcreteWebServerService : WebserverService
  {
    /// <summary>
    /// The configuration file name.
    /// </summary>
    private readonly string ConfigFileName;

    /// <summary>
    /// The configuration directory.
    /// </summary>
    private readonly string ConfigDir;

    /// <summary>
    /// The installation directory.
    /// </summary>
    private readonly string InstallDir;

    /// <summary>
    /// This name is passed to SendReloadCommand to choose which plugin reloads after a save.
    /// </summary>
    private readonly string PluginClassName = "Web Server";

    /// <summary>
    /// Initializes a new instance of the <see cref="ConcreteWebServerService" /> class.
    /// </summary>
    public ConcreteWebServerService()
    {
      // Like the tunnel service, this reads NancyThread.Current, so construction depends on that
      // thread context being set.
      ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
      ConfigFileName = Path.Combine(ConfigDir, "Plugin_WebServer.cfg");
      InstallDir = NancyThread.Current.PluginClassInstance.m_InstallDir;
    }


    public WebServerConfiguration GetConfiguration(Nancy.NancyContext context)
    {
      var config = WebServerConfiguration.Builder()
                  .AccessLog(Path.Combine(ConfigDir, "log\\access.log"))
                  .AllowDirListing(false)
                  .AuthenticationRealm("")
                  .DocumentRoot(Path.Combine(InstallDir, "Plugin\\WebServer\\html"))
                  .Enabled(true)
                  .ErrorLog(Path.Combine(ConfigDir, "log\\error.log"))
                  .IsSsl(false)
                  .Port(80)
                  .SslCertificate(Path.Combine(InstallDir, "Plugin\\WebServer\\etc\\datahub.pem"))
                  .SslPort(80)
                  .UsePassword(false)
                  .Build();

      // Read config from file
      if (File.Exists(ConfigFileName))
      {
        var cfg = new LispConfigLoader(ConfigFileName);
        // Fields are patched in place, so only AuthenticationRealm keeps its default when the file
        // exists. The autostart key feeds Enabled, matching how SetConfiguration writes Enabled
        // under autostart.
        config.Enabled = cfg.ReadBool("autostart");
        config.AllowDirListing = cfg.ReadBool("allow_dir");
        config.IsSsl = cfg.ReadBool("use_ssl");
        config.UsePassword = cfg.ReadBool("use_password");
        config.Port = cfg.ReadInt("port");
        config.SslPort = cfg.ReadInt("ssl_port");
        config.DocumentRoot = cfg.ReadString("doc_root");
        config.ErrorLog = cfg.ReadString("error_log");
        config.AccessLog = cfg.ReadString("access_log");
        config.SslCertificate = cfg.ReadString("ssl_certificate");
      }

      return config;
    }


    public ApiResponse SetConfiguration(Nancy.NancyContext context, WebServerConfiguration body)
    {
      var builder = new ConfigBuilder();
      // Key names must match those GetConfiguration reads, or a saved value will not load back on
      // the next read.
      builder.Append("autostart", body.Enabled)
             .Append("allow_dir", body.AllowDirListing)
             .Append("use_ssl", body.IsSsl)
             .Append("use_password", body.UsePassword)
             .Append("port", body.Port)
             .Append("ssl_port", body.SslPort)
             .Append("doc_root", body.DocumentRoot)
             .Append("error_log", body.ErrorLog)
             .Append("access_log", body.AccessLog)
             .Append("ssl_certificate", body.SslCertificate);


      string contents = builder.ToString();

      // The file is written before the reload is sent, so the plugin reloads with the new
      // contents.
      ConcreteHelper.WriteConfigFile(ConfigFileName, contents);
      ConcreteHelper.SendReloadCommand(PluginClassName);

      return ApiResponse.Builder().Code(ErrorCode.None).Build();
    }
  }
}
