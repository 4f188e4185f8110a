/*
 * Maps the General Historian plugin's configuration and status to the Swagger API models and back.
 * GetConfiguration builds connection templates for each visible, licensed historian type and
 * converts the current connections and forwarding strategies. It also lists the type descriptions
 * that have templates. GetStatusInformation collects each connection's label and status through
 * the MQTT main thread. SetConfiguration rebuilds a GeneralHistorianConfig from the request and
 * applies and writes it, falling back to the running configuration for window settings, for
 * connections whose type is no longer registered, and for property data. Most field copying goes
 * through ConcreteHelper.CopySimilarTypes, while nested lists are built by hand.
 */
using Valrotia;
using Valrotia.Historian;
using IO.Swagger.config.Models;
using Nancy;
using Plugin_GeneralHistorian;
using Plugin_Mqtt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Plugin_Nancy.Modules.GeneralHistorian
{
  public class ConcreteGeneralHistorianService : IO.Swagger.config.Modules.GeneralhistorianService
  {
    public ConcreteGeneralHistorianService() { }

    /// <summary>
    /// Copies the documentation tree of an AspPropertyData into the Swagger doc item. Any other
    /// property data type, or a null target, leaves the target unchanged. Children is created when
    /// missing before the target is passed to FillDocItems.
    /// </summary>
    void CopySettingsProperties(SettingsPropertyData propertyData, ScriptDocItem targetDocItems)
    {
      var aspPtyData = propertyData as Valrotia.AspPropertyData;
      if ((aspPtyData != null) && (targetDocItems != null))
      {
        if (targetDocItems.Children == null)
        {
          targetDocItems.Children = new List<ScriptDocItem>();
        }
        ConcreteHelper.FillDocItems(aspPtyData.DocItems.Children, targetDocItems);
      }
    }

    public GeneralHistorianConfiguration GetConfiguration(NancyContext context)
    {
      GeneralHistorianConfiguration ret = null;

      // Returns null both when the historian plugin is not loaded and when it yields no
      // configuration, so callers must handle a null result.
      if (GeneralHistorianMain.Current == null)
      {
        return ret;
      }
      GeneralHistorianConfig cfg = GeneralHistorianMain.Current.GetConfiguration();
      // Hidden types are dropped here, so they get neither templates nor type entries. Connections
      // of a hidden type are still returned, but they keep an empty HistorianType.
      var pluginHistorianTypes = Valrotia.Historian.Historian.GetHistorianTypes()
        .Where(x => !x.IsHidden)
        .ToList();

      if (cfg != null)
      {
        ret = GeneralHistorianConfiguration.Builder()
          .ForwardingStrategies(new List<IO.Swagger.config.Models.ForwardingStrategy>())
          .Connections(new List<IO.Swagger.config.Models.HistorianConnection>())
          .HistorianConnectionTemplates(new List<IO.Swagger.config.Models.HistorianConnection>())
          .HistorianTypes(new List<IO.Swagger.config.Models.HistorianPluginType>())
          .Build();

        ConcreteHelper.CopySimilarTypes(ret, cfg);
        var licInfo = NancyThread.Current.GetLicenseInfo();

        //populate connection templates
        foreach (var pluginHistorianType in pluginHistorianTypes)
        {
          // Only types covered by the node license get a template, and through the template a
          // HistorianTypes entry below.
          bool isLicensed = licInfo.HaveNodeLicense(pluginHistorianType.LicenseKey);
          if ((!pluginHistorianType.IsHidden) && (isLicensed))
          {
            // The template is a fresh connection of the type with no owner. RebuildSettings
            // populates its settings before they are copied, which gives the template its
            // defaults.
            var pluginConnectionTemplate =
              Valrotia.Historian.Historian.CreateConnection(null, pluginHistorianType.Type) as Valrotia.Historian.HistorianConnection;
            pluginConnectionTemplate.RebuildSettings();

            // The nested Settings, Points, Properties and Deadband objects are built up front so
            // the copies and Add calls below have non-null targets.
            IO.Swagger.config.Models.HistorianConnection histConnTemplate =
              IO.Swagger.config.Models.HistorianConnection.Builder()
                .HistorianType(IO.Swagger.config.Models.HistorianPluginType.Builder().Build())
                .Settings(IO.Swagger.config.Models.HistorianSettings.Builder()
                  .Points(new List<string>())
                  .Properties(new List<IO.Swagger.config.Models.SettingsProperty>())
                  .Deadband(IO.Swagger.config.Models.HistorianDeadband.Builder().Build())
                  .Build())
                .Build();

            ConcreteHelper.CopySimilarTypes(histConnTemplate, pluginConnectionTemplate);

            Valrotia.Historian.HistorianPluginType pluginType = pluginHistorianTypes.FirstOrDefault(x => x.Id == pluginConnectionTemplate.HistorianType);
            ConcreteHelper.CopySimilarTypes(histConnTemplate.HistorianType, pluginType);
            ConcreteHelper.CopySimilarTypes(histConnTemplate.Settings, pluginConnectionTemplate.Settings);

            foreach (var propToTransfer in pluginConnectionTemplate.Settings.Properties)
            {
              var swgPt = IO.Swagger.config.Models.SettingsProperty.Builder().Build();

              ConcreteHelper.CopySimilarTypes(swgPt, propToTransfer);

              swgPt.EnumValues = new List<string>();

              // Only Enum properties get values, taken from the keys of GetEnumValues; properties
              // of other types keep an empty list.
              if (propToTransfer.Type == "Enum")
              {
                var enumVals = propToTransfer.GetEnumValues();
                swgPt.EnumValues = enumVals.Keys.ToList();
              }

              // swgPt.Data or its DocItems may be null after the copy; the helper then copies
              // nothing.
              CopySettingsProperties(propToTransfer.Data, swgPt?.Data?.DocItems);
              histConnTemplate.Settings.Properties.Add(swgPt);
            }

            ret.HistorianConnectionTemplates.Add(histConnTemplate);
          }
        }

        foreach (var pluginConn in cfg.Connections)
        {
          IO.Swagger.config.Models.HistorianConnection histConn =
              IO.Swagger.config.Models.HistorianConnection.Builder()
                .HistorianType(IO.Swagger.config.Models.HistorianPluginType.Builder().Build())
                .Settings(IO.Swagger.config.Models.HistorianSettings.Builder()
                  .Points(new List<string>())
                  .Properties(new List<IO.Swagger.config.Models.SettingsProperty>())
                  .Deadband(IO.Swagger.config.Models.HistorianDeadband.Builder().Build())
                  .Build())
                .Build();

          ConcreteHelper.CopySimilarTypes(histConn, pluginConn);

          Valrotia.Historian.HistorianPluginType pluginType = pluginHistorianTypes.FirstOrDefault(x => x.Id == pluginConn.HistorianType);

          if (pluginType != null)
          {
            ConcreteHelper.CopySimilarTypes(histConn.HistorianType, pluginType);
            // IsForwardingSource and CanRead are set only for connections whose type is visible.
            // CanRead here comes from the connection instance rather than from the type.
            histConn.HistorianType.IsForwardingSource = Valrotia.Historian.Historian.GetIsForwardingSource(histConn.HistorianType.Id);
            histConn.HistorianType.CanRead = pluginConn.CanRead;
          }

          ConcreteHelper.CopySimilarTypes(histConn.Settings, pluginConn.Settings);
          histConn.Settings.Points.AddRange(pluginConn.Settings.Points);

          foreach (var propToTransfer in pluginConn.Settings.Properties)
          {
            var swgPt = IO.Swagger.config.Models.SettingsProperty.Builder().Build();

            ConcreteHelper.CopySimilarTypes(swgPt, propToTransfer);

            swgPt.EnumValues = new List<string>();
            if (propToTransfer.Type == "Enum")
            {
              var enumVals = propToTransfer.GetEnumValues();
              if (enumVals != null)
              {
                swgPt.EnumValues = enumVals.Keys.ToList();
              }
            }
            CopySettingsProperties(propToTransfer.Data, swgPt?.Data?.DocItems);
            histConn.Settings.Properties.Add(swgPt);
          }

          ret.Connections.Add(histConn);
        }

        foreach (var pluginFor in cfg.ForwardingStrategies)
        {
          var forwardConn = IO.Swagger.config.Models.ForwardingStrategy.Builder()
            .Settings(new List<IO.Swagger.config.Models.SettingsProperty>())
            .Build();

          ConcreteHelper.CopySimilarTypes(forwardConn, pluginFor);

          // Forwarding strategy settings are copied field by field only; no enum values or doc
          // items are added to them.
          foreach (var propToTransfer in pluginFor.Settings)
          {
            var swgPt = IO.Swagger.config.Models.SettingsProperty.Builder().Build();

            ConcreteHelper.CopySimilarTypes(swgPt, propToTransfer);
            forwardConn.Settings.Add(swgPt);
          }

          ret.ForwardingStrategies.Add(forwardConn);
        }

        foreach (var pluginHistorianType in pluginHistorianTypes)
        {
          // Type entries are emitted only for types that produced a template, matched by name, so
          // unlicensed types are left out.
          if (ret.HistorianConnectionTemplates.Any(x => (x.HistorianType?.Name == pluginHistorianType.Name)))
          {
            // CanRead is read by reflection as a public static property, including inherited ones;
            // a type without it reports false.
            PropertyInfo fiCanRead = pluginHistorianType.Type.GetProperty("CanRead", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static);
            var ht = IO.Swagger.config.Models.HistorianPluginType.Builder().Build();
            ConcreteHelper.CopySimilarTypes(ht, pluginHistorianType);

            ht.CanRead = (fiCanRead != null) ? (bool)fiCanRead.GetValue(null) : false;
            ht.IsForwardingSource = Valrotia.Historian.Historian.GetIsForwardingSource(ht.Id);
            ret.HistorianTypes.Add(ht);
          }
        }
      }

      return ret;
    }

    public GeneralHistorianStatusInformation GetStatusInformation(NancyContext context)
    {
      var statusList = new List<ClientConnectionStatus>();

      var generalHistorianStatusInformation = GeneralHistorianStatusInformation.Builder()
        .ClientStatusList(statusList)
        .Build();

      // The connection list is walked inside the delegate given to RunInMainlineSync, which fills
      // statusList, the list already handed to the builder above.
      MqttMainThread.Current.RunInMainlineSync(
        delegate ()
        {
          var generalHistorianMainThread = GeneralHistorianMain.Current;
          if (generalHistorianMainThread == null)
          {
            // When no historian plugin is loaded, no statuses are added.
            return;
          }

          foreach (var connection in generalHistorianMainThread.Config.Connections)
          {
            statusList.Add(ClientConnectionStatus.Builder()
                .ConnectionName(connection.Label)
                .Status(connection.Status != null ? connection.Status.ToString() : "")
                .Build()
              );
          }
        }
      );

      return generalHistorianStatusInformation;
    }

    public ApiResponse SetConfiguration(NancyContext context, GeneralHistorianConfiguration body)
    {
      // This starts from a new config, so anything the request does not carry, and that is not
      // restored below, keeps its default value.
      var cfg = new GeneralHistorianConfig();
      ConcreteHelper.CopySimilarTypes(cfg, body);

      //don't have these values in the API yet, so put the current ones back in the configuration object
      var oldCfg = GeneralHistorianMain.Current?.GetConfiguration();
      if (oldCfg != null)
      {
        cfg.WindowSettings = oldCfg.WindowSettings;
      }

      List<Valrotia.Historian.HistorianPluginType> historianTypes = Valrotia.Historian.Historian.GetHistorianTypes();

      //populate connections
      foreach (var conn in body.Connections)
      {
        Valrotia.Historian.HistorianConnection connToAdd = null;

        // Types are looked up by Id in the full list, hidden types included, unlike in
        // GetConfiguration.
        var curHistType = historianTypes.FirstOrDefault(x => x.Id == conn.HistorianType.Id);

        // The running connection with the same Label supplies fallback data, so the label is what
        // links a request entry to an old connection.
        var oldConn = oldCfg?.Connections.FirstOrDefault(x => x.Label == conn.Label);

        if (curHistType == null)
        {
          //not in product anymore -- rebuild the old one...
          if (oldConn != null)
          {
            connToAdd = oldConn.Copy() as Valrotia.Historian.HistorianConnection;
          }
        }
        else
        {
          connToAdd = Valrotia.Historian.Historian.CreateConnection(null, curHistType.Type) as Valrotia.Historian.HistorianConnection;
        }

        // A null here means the type is not registered and no old connection has the same label,
        // so this request entry is left out of the saved config.
        if (connToAdd != null)
        {

          ConcreteHelper.CopySimilarTypes(connToAdd, conn);
          // Properties are replaced wholesale, so only properties present in the request survive.
          connToAdd.Settings.Properties = new SettingsList();

          foreach (var prop in conn.Settings.Properties)
          {
            // Data is seeded from the old property of the same name before the request's fields
            // are copied in; with no old connection, Data is null.
            var oldPt = oldConn?.Settings?.Properties?[prop.Name];

            Valrotia.SettingsProperty pt = new Valrotia.SettingsProperty
            {
              Data = oldPt?.Data
            };
            ConcreteHelper.CopySimilarTypes(pt, prop);

            connToAdd.Settings.Properties.Add(pt);
          }

          // Points are cleared first so the request's list replaces, rather than extends, any
          // points carried over by the copy or from the old connection.
          connToAdd.Settings.Points.Clear();
          foreach (var pt in conn.Settings.Points)
          {
            connToAdd.Settings.Points.Add(pt);
          }

          cfg.Connections.Add(connToAdd);
        }

      }

      //populate forwarding strategies
      foreach (var fs in body.ForwardingStrategies)
      {
        Valrotia.Historian.ForwardingStrategy fwdStrat = new Valrotia.Historian.ForwardingStrategy();
        ConcreteHelper.CopySimilarTypes(fwdStrat, fs);

        // Each strategy's settings are rebuilt as new SettingsProperty objects from the request.
        fwdStrat.Settings = new SettingsList();
        foreach (var setting in fs.Settings)
        {
          Valrotia.SettingsProperty prop = new Valrotia.SettingsProperty();
          ConcreteHelper.CopySimilarTypes(prop, setting);
          fwdStrat.Settings.Add(prop);
        }

        cfg.ForwardingStrategies.Add(fwdStrat);
      }
      // The config is applied and written only when the plugin is loaded; the response below is
      // ErrorCode.None in either case.
      GeneralHistorianMain.Current?.ApplyAndWriteConfiguration(cfg);

      return ApiResponse.Builder()
        .Code(ErrorCode.None)
        .Build();
    }
  }
}
