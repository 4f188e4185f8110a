/*
 * Reads and writes the product's general settings, which are split between the product's .cfg
 * file, registry values and the per-user Windows Run key. The constructor takes the config
 * directory and product name from NancyThread.Current.PluginClassInstance, so that instance must
 * exist when the service is created. GetConfiguration returns built-in defaults unless the .cfg
 * file exists; in that case every field comes from the file or the registry. SetConfiguration
 * sends each file-backed setting to the data hub as its own command and writes registry values
 * directly. It then reconciles the data domain list against the file and finally sends a save
 * command.
 */
using IO.Swagger.config.Models;
using Microsoft.Win32;
using Nancy;
using NodaTime;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Plugin_Nancy.Modules.General
{
  public class ConcreteGeneralService : IO.Swagger.config.Modules.GeneralService
  {
    readonly string ConfigFileName;
    readonly string ConfigDir;

    public ConcreteGeneralService() 
    {
      ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
      ConfigFileName = Path.Combine(ConfigDir, NancyThread.Current.PluginClassInstance.m_ProductName + ".cfg");
    }

    public GeneralConfiguration GetConfiguration(NancyContext context)
    {
      var gc = GeneralConfiguration.Builder()
        .AllowOnlyOneInstance(true)
        .AutoCreateDomains(true)
        .AutoTimestamp(true)
        .DataDomains(new List<string> { "datahub" })
        .IgnoreOldData(false)
        .ShowDemoWarning(true)
        .ShowSplashScreen(true)
        .StartOnLogin(false)
        .TransmitInsignificant(false)
        .Build();

      RegistryLoader reg = new RegistryLoader();

      if (File.Exists(ConfigFileName))
      {
        LispConfigLoader lispLoad = new LispConfigLoader(ConfigFileName);

        gc.AllowOnlyOneInstance = reg.ReadBool(Registry.LocalMachine, "SingleInstance");
        gc.AutoCreateDomains = lispLoad.ReadBool("auto_create_domains");
        gc.AutoTimestamp = lispLoad.ReadBool("auto_timestamp");
        // Once the file exists the defaults are discarded. Domains come only from create_domain
        // entries, so a file with none yields an empty list rather than "datahub".
        gc.DataDomains = new List<string>();
        gc.IgnoreOldData = lispLoad.ReadBool("ignore_old_data");
        gc.ShowDemoWarning = reg.ReadBool("WarnDemo");
        gc.ShowSplashScreen = reg.ReadBool("ShowSplash");
        // Start-on-login reports whether the per-user Run entry named after the product exists.
        gc.StartOnLogin = false;
        RegistryKey rkRun = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false);
        if (rkRun != null)
        {
          gc.StartOnLogin = rkRun.GetValue(NancyThread.Current.PluginClassInstance.m_ProductName) != null;
          rkRun.Close();
        }
        gc.TransmitInsignificant = lispLoad.ReadBool("transmit_insignificant");

        foreach (string[] propParam in lispLoad.GetAllProperties("create_domain"))
        {
          // Only entries with a second element are used, and that element is taken as the domain
          // name.
          if (propParam.Length > 1)
          {
            gc.DataDomains.Add(propParam[1]);
          }
        }
      }

      return gc;
    }

    public ApiResponse SetConfiguration(NancyContext context, GeneralConfiguration body)
    {
      ConfigBuilder builder = new ConfigBuilder();
      RegistryLoader reg = new RegistryLoader();

      builder.Append("auto_timestamp", body.AutoTimestamp);
      ConcreteHelper.DataHubCommand(builder);

      builder.Append("ignore_old_data", body.IgnoreOldData);
      ConcreteHelper.DataHubCommand(builder);

      builder.Append("transmit_insignificant", body.TransmitInsignificant);
      ConcreteHelper.DataHubCommand(builder);

      reg.WriteBool(Registry.LocalMachine, "SingleInstance", body.AllowOnlyOneInstance);
      reg.WriteBool(Registry.CurrentUser, "WarnDemo", body.ShowDemoWarning);
      reg.WriteBool(Registry.CurrentUser, "ShowSplash", body.ShowSplashScreen);


      RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
      if (rkApp != null)
      {
        var exeName = NancyThread.Current.PluginClassInstance.m_ProductName;
        // Anything but true falls through to the removal branch.
        if (body.StartOnLogin == true)
        {
          // The executable path is quoted so that a path containing spaces stays one command in
          // the Run entry.
          var value = "\"" + System.Windows.Forms.Application.ExecutablePath + "\"";
          rkApp.SetValue(exeName, value);
        }
        else if(rkApp.GetValue(exeName) != null)
        {
          // RegistryKey.DeleteValue throws when the value is absent, hence the existence check
          // before it.
          rkApp.DeleteValue(exeName);
        }
        rkApp.Close();
      }


      //Apply changes to plugin...

      builder.Append("auto_create_domains", 1);
      // Automatic domain creation is forced on while the create_domain commands run. The request's
      // own setting is applied only after the domain list has been reconciled.
      ConcreteHelper.DataHubCommand(builder);


      foreach (string domain in body.DataDomains)
      {
        builder.Append("create_domain", domain);
        ConcreteHelper.DataHubCommand(builder);
      }

      LispConfigLoader lispLoad = new LispConfigLoader(ConfigFileName);

      //unfortunately, the config file may have remove_domain directives in it, so we have to diff the current config file
      var existingDomains = new List<string>();
      foreach (string[] propParam in lispLoad.GetAllProperties("create_domain"))
      {
        if (propParam.Length > 1)
        {
          existingDomains.Add(propParam[1]);
        }
      }
      // Domains listed in the file but not in the request are removed. For example, a file with a
      // and b and a request with b and c sends create_domain for b and c, then remove_domain for
      // a.
      var removedDomains = existingDomains.Except(body.DataDomains).ToList();

      foreach (var domain in removedDomains)
      {
        builder.Append("remove_domain", domain);
        ConcreteHelper.DataHubCommand(builder);
      }

      builder.Append("auto_create_domains", body.AutoCreateDomains);
      ConcreteHelper.DataHubCommand(builder);

      // The save is sent as a raw command string rather than through the ConfigBuilder, after
      // every setting command above.
      NancyThread.Current.DataHubCommand("(save_config)");

      return ApiResponse.Builder()
        .Code(ErrorCode.None)
        .Build();
    }
  }
}
