/*
 * Translates the features configuration between the auto-update plugin's config and the Swagger
 * API models. GetConfiguration copies the shared auto-update config into a FeaturesConfiguration
 * and rebuilds its license states as Swagger objects. It returns only the states that have at
 * least one plugin allowed for remote access by the Nancy module settings. SetConfiguration
 * applies the request's values and enabled flags to a copy of the auto-update config and passes
 * that copy to ApplyConfiguration. Without AutoUpdateMain.Current.Config, Get returns an empty
 * license list and Set returns an error response.
 */
using IO.Swagger.config.Models;
using Nancy;
using Plugin_AutoUpdate;
using System.Collections.Generic;
using System.Linq;
using LicenseState = IO.Swagger.config.Models.LicenseState;

namespace Plugin_Nancy.Modules.Features
{
  class ConcreteFeaturesService : IO.Swagger.config.Modules.FeaturesService
  {
    public FeaturesConfiguration GetConfiguration(NancyContext context)
    {
      FeaturesConfiguration fc = 
        FeaturesConfiguration.Builder()
        .LicenseStates(new List<LicenseState>())
        .Build();

      if (NancyMain.Current?.Config != null)
      {
        if (AutoUpdateMain.Current?.Config != null)
        {
          var nc = NancyMain.Current.Config;
          var cfg = AutoUpdateMain.Current.Config;

          // This writes to the live auto-update config, not a copy, so the requester's shutdown
          // permission is stored there before being copied into fc. An identity that is not a
          // NancyDataHubIdentity, or that has no principal, yields false.
          cfg.UserHasShutdownPermission = (context.CurrentUser as NancyDataHubIdentity)?.Principal?.HasDataHubPermission("Shutdown")  ?? false;

          cfg.CheckDataHubFileServerVersion(false);

          ConcreteHelper.CopySimilarTypes(fc, cfg);

          //yeah, this is gross. convert swagger model for autoupdate call and back again.
          //it's done this way because the LicenseState and PluginInfo models are different objects
          //for autoupdate and swagger stuff.
          List<LicenseState> licenseStates = new List<LicenseState>();
          List<LicenseState> removeStates = new List<LicenseState>();

          foreach (var ls in cfg.LicenseStates)
          {
            LicenseState lsObj = LicenseState.Builder()
              .Plugins(new List<PluginInfo>())
              .Build();

            ConcreteHelper.CopySimilarTypes(lsObj, ls);
            foreach (var pluginInfo in ls.Plugins)
            {
              PluginInfo plInfoObj = PluginInfo.Builder()
                .Build();
              ConcreteHelper.CopySimilarTypes(plInfoObj, pluginInfo);
              lsObj.Plugins.Add(plInfoObj);
            }

            licenseStates.Add(lsObj);
          }

          foreach (var ls in licenseStates)
          {
            foreach (var plug in ls.Plugins)
            {
              NancyModuleConfig modCfg;

              // Every known historian extension shares the single "generalhistorian" module
              // config, so historian plugins are allowed or blocked together.
              if (Valrotia.DataHub.Security.Literals.Plugins.ExtensionNames.KnownHistorians.Contains(plug.ExtensionName, System.StringComparer.InvariantCultureIgnoreCase))
              {
                modCfg = nc.GetModuleConfig("generalhistorian");
              }
              else
              {
                modCfg = nc.GetModuleConfig(plug.ExtensionName);
              }

              // A plugin with no module config falls back to the built-in generally-allowed list.
              // A license state is added once for each allowed plugin, so a state with two allowed
              // plugins is added twice here and collapsed to one by the Distinct below.
              bool allow = (modCfg != null) ? modCfg.AllowRemote : Valrotia.DataHub.Security.Literals.Plugins.ExtensionNames.KnownCoreGenerallyAllowed.Contains(plug.ExtensionName, System.StringComparer.InvariantCultureIgnoreCase);
              if (allow)
              {
                removeStates.Add(ls);
              }
            }
          }

          //remove duplicates
          fc.LicenseStates = removeStates.Distinct().ToList();
        }
      }

      return fc;
    }

    public ApiResponse SetConfiguration(NancyContext context, FeaturesConfiguration body)
    {
      var ac = AutoUpdateMain.Current?.Config;
      if (ac != null)
      {
        var fc = body;

        var ncCopy = ac.Copy();
        ConcreteHelper.CopySimilarTypes(ncCopy, fc);

        foreach (LicenseState licenseState in fc.LicenseStates)
        {
          // Matching is by LicenseCode; request entries whose code has no match in the copy are
          // ignored.
          var licstate = ncCopy.LicenseStates.FirstOrDefault(x => x.LicenseCode == licenseState.LicenseCode);
          if (licstate != null)
          {
            // The CORE license is never toggled. For any other license, a null IsEnabled in the
            // request counts as false, so a state that is currently enabled and sent as null ends
            // up disabled.
            if ( (licstate.IsEnabled != licenseState.IsEnabled) && (licstate.LicenseCode != "CORE") )
            {
              licstate.IsEnabled = licenseState.IsEnabled ?? false;
            }
          }
        }

        AutoUpdateMain.Current.ApplyConfiguration(ncCopy);

        return ApiResponse.Builder()
          .Code(ErrorCode.None)
          .Build();
      }
      else
      {
        return ApiResponse.Builder()
          .Code(ErrorCode.Error)
          .Message("Unable to set configuration: AutoUpdateMain.Current.Config is null.")
          .Build();
      }
    }
  }
}
