/*
 * Maps the InfluxDB plugin's configuration between the running InfluxMain instance and the Swagger
 * API models. GetConfiguration builds a fresh API model and fills in the top-level fields, each
 * connection with its settings, each console server, and the Grafana, InfluxDB and Chronograf
 * entries. Along the way it rebuilds every settings property list item by item, adding enum names
 * where a property is an enum. SetConfiguration reverses this into a new InfluxConfig, taking the
 * three dedicated servers from body.Servers by name, and hands it to ApplyAndWriteConfiguration.
 * GetStatusInformation lists the name and status of each configured server.
 * ConcreteHelper.CopySimilarTypes is called with the object being filled first and the source
 * second.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using Nancy;
using Plugin_Influxdb;
using Plugin_Nancy.Modules.RealtimeService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin_Nancy.Modules.InfluxDB
{
    public class ConcreteInfluxDBService : InfluxdbService
    {
        public ConcreteInfluxDBService()
        {
        }

        /// <summary>
        /// Returns null when InfluxMain.Current is null or returns no configuration, so callers
        /// must handle a null result.
        /// </summary>
        public InfluxConfiguration GetConfiguration(NancyContext context)
        {
            IO.Swagger.config.Models.InfluxConfiguration influxConfigUI = null;
            if (InfluxMain.Current != null)
            {
                var influxConfig = InfluxMain.Current.GetConfiguration();
                if (influxConfig != null)
                {
                    // Empty lists and empty server objects are set first so the copy and the Add
                    // calls below have non-null targets; the four server objects are replaced
                    // further down by ones with their own property lists.
                    influxConfigUI = InfluxConfiguration.Builder()
                    .Servers(new List<IO.Swagger.config.Models.ConsoleServer>())
                    .Connections(new List<IO.Swagger.config.Models.InfluxConnectionConfig>())
                    .GrafanaServer(IO.Swagger.config.Models.GrafanaServer.Builder().Build())
                    .InfluxServer(IO.Swagger.config.Models.InfluxDBServer.Builder().Build())
                    .ChronografServer(IO.Swagger.config.Models.ChronografServer.Builder().Build())
                    .KapacitorServer(IO.Swagger.config.Models.KapacitorServer.Builder().Build())
                    .Build();
                    ConcreteHelper.CopySimilarTypes(influxConfigUI, influxConfig);

                    // Each connection gets its own model with an empty Settings object, and the
                    // settings are filled by a second copy because they are a nested object.
                    foreach (var influxConnection in influxConfig.Connections)
                    {
                        IO.Swagger.config.Models.InfluxConnectionConfig connectionConfigUI = IO.Swagger.config.Models.InfluxConnectionConfig.Builder()
                            .Settings(IO.Swagger.config.Models.HistorianSettings.Builder().Build())
                            .Build();
                        ConcreteHelper.CopySimilarTypes(connectionConfigUI, influxConnection);
                        ConcreteHelper.CopySimilarTypes(connectionConfigUI.Settings, influxConnection.Settings);

                        influxConfigUI.Connections.Add(connectionConfigUI);
                    }

                    foreach (var consoleServer in influxConfig.Servers)
                    {
                        // The property list is rebuilt one SettingsProperty at a time rather than
                        // taken from the source, so that each entry gets an EnumValues list.
                        IO.Swagger.config.Models.ConsoleServer consoleServerUI = IO.Swagger.config.Models.ConsoleServer.Builder()
                            .ConfigFileProperties(IO.Swagger.config.Models.ConfigProperties.Builder().Properties(new List<SettingsProperty>()).Build())
                            .Build();
                        foreach (var srv in consoleServer.ConfigFileProperties.Properties)
                        {
                            var propertyUI = SettingsProperty.Builder().Build();
                            ConcreteHelper.CopySimilarTypes(propertyUI, srv);
                            // EnumValues is never left null: non-enum properties get an empty
                            // list, and properties whose Type is exactly "Enum" get the keys of
                            // GetEnumValues, e.g. keys Low and High give ["Low", "High"] in
                            // dictionary order.
                            propertyUI.EnumValues = new List<string>();
                            if (srv.Type == "Enum")
                            {
                                Dictionary<String, object> enums = srv.GetEnumValues();
                                propertyUI.EnumValues = enums.Keys.ToList();
                            }
                            consoleServerUI.ConfigFileProperties.Properties.Add(propertyUI);
                        }

                        // The server's own fields are copied only after its property list is in
                        // place.
                        ConcreteHelper.CopySimilarTypes(consoleServerUI, consoleServer);
                        influxConfigUI.Servers.Add(consoleServerUI);
                    }
                    //GrafanaServer Section

                    influxConfigUI.GrafanaServer = IO.Swagger.config.Models.GrafanaServer.Builder()
                        .ConfigFileProperties(IO.Swagger.config.Models.ConfigProperties.Builder().Properties(new List<SettingsProperty>()).Build())
                        .Build();
                    foreach (var srv in influxConfig.GrafanaServer.ConfigFileProperties.Properties)
                    {
                        var propertyUI = SettingsProperty.Builder().Build();
                        ConcreteHelper.CopySimilarTypes(propertyUI, srv);
                        propertyUI.EnumValues = new List<string>();
                        if (srv.Type == "Enum")
                        {
                            Dictionary<String, object> enums = srv.GetEnumValues();
                            propertyUI.EnumValues = enums.Keys.ToList();
                        }
                        influxConfigUI.GrafanaServer.ConfigFileProperties.Properties.Add(propertyUI);
                    }

                    ConcreteHelper.CopySimilarTypes(influxConfigUI.GrafanaServer, influxConfig.GrafanaServer);
                    //InfluxDB Section
                    influxConfigUI.InfluxServer = IO.Swagger.config.Models.InfluxDBServer.Builder()
                        .ConfigFileProperties(IO.Swagger.config.Models.ConfigProperties.Builder().Properties(new List<SettingsProperty>()).Build())
                        .Build();
                    foreach (var srv in influxConfig.InfluxServer.ConfigFileProperties.Properties)
                    {
                        var propertyUI = SettingsProperty.Builder().Build();
                        ConcreteHelper.CopySimilarTypes(propertyUI, srv);
                        propertyUI.EnumValues = new List<string>();
                        if (srv.Type == "Enum")
                        {
                            Dictionary<String, object> enums = srv.GetEnumValues();
                            propertyUI.EnumValues = enums.Keys.ToList();
                        }
                        influxConfigUI.InfluxServer.ConfigFileProperties.Properties.Add(propertyUI);
                    }

                    ConcreteHelper.CopySimilarTypes(influxConfigUI.InfluxServer, influxConfig.InfluxServer);

                    //Chronograf Section

                    influxConfigUI.ChronografServer = IO.Swagger.config.Models.ChronografServer.Builder()
                       .ConfigFileProperties(IO.Swagger.config.Models.ConfigProperties.Builder().Properties(new List<SettingsProperty>()).Build())
                       .Build();
                    foreach (var srv in influxConfig.ChronografServer.ConfigFileProperties.Properties)
                    {
                        var propertyUI = SettingsProperty.Builder().Build();
                        ConcreteHelper.CopySimilarTypes(propertyUI, srv);
                        propertyUI.EnumValues = new List<string>();
                        if (srv.Type == "Enum")
                        {
                            Dictionary<String, object> enums = srv.GetEnumValues();
                            propertyUI.EnumValues = enums.Keys.ToList();
                        }
                        influxConfigUI.ChronografServer.ConfigFileProperties.Properties.Add(propertyUI);
                    }

                    ConcreteHelper.CopySimilarTypes(influxConfigUI.ChronografServer, influxConfig.ChronografServer);
                }
            }
            return influxConfigUI;
        }

        /// <summary>
        /// Always returns a status object; any exception while reading the servers is swallowed, so
        /// a missing InfluxMain or configuration results in fewer or no entries rather than an
        /// error.
        /// </summary>
        public InfluxDBStatusInformation GetStatusInformation(NancyContext context)
        {
            List<ClientConnectionStatus> statusList = new List<ClientConnectionStatus>();
            var statusInfo = InfluxDBStatusInformation.Builder()
                        .ClientStatusList(statusList)
                        .Build();

            try
            {
                // The loop over InfluxMain's servers is passed as a delegate to the MQTT main
                // thread's RunInMainlineSync instead of running directly on the Nancy thread.
                Plugin_Mqtt.MqttMainThread.Current.RunInMainlineSync(() =>
                {
                    foreach (var client in InfluxMain.Current.Config.Servers)
                    {
                        // One entry per configured server, in configuration order, with Status
                        // sent as the ToString text of client.Status.
                        statusList.Add(ClientConnectionStatus.Builder()
                            .ConnectionName(client.Name)
                            .Status(client.Status.ToString())
                            .Build());
                    }
                });
            }
            catch (Exception)
            {
            }

            return statusInfo;
        }

        /// <summary>
        /// Builds a new InfluxConfig from body and hands it to InfluxMain; servers and their
        /// properties are converted item by item here, while everything else goes through the
        /// single top-level copy.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, InfluxConfiguration body)
        {
            var config = new InfluxConfig();
            ConcreteHelper.CopySimilarTypes(config, body);

            foreach(var srver in body.Servers)
            {
                // Each API server becomes a Plugin_Influxdb.ConsoleServer whose properties are
                // rebuilt as Valrotia.SettingsProperty objects.
                var cs = new Plugin_Influxdb.ConsoleServer();
                ConcreteHelper.CopySimilarTypes(cs, srver);
                foreach (var prop in srver.ConfigFileProperties.Properties)
                {
                    var p = new Valrotia.SettingsProperty();
                    ConcreteHelper.CopySimilarTypes(p, prop);
                    cs.ConfigFileProperties.Properties.Add(p);
                }
                config.Servers.Add(cs);
            }

            // The Grafana entry is taken from body.Servers by the exact, case-sensitive name
            // "Grafana", not from body.GrafanaServer; List.Find returns the first match, so later
            // entries with the same name are ignored.
            config.GrafanaServer = new Plugin_Influxdb.GrafanaServer();
            var grafanapSrvUI = body.Servers.Find(x => x.Name == "Grafana");
            ConcreteHelper.CopySimilarTypes(config.GrafanaServer, grafanapSrvUI);
            // A new property collection replaces whatever the copy set, so the Grafana properties
            // are exactly the converted list below.
            config.GrafanaServer.ConfigFileProperties = new Plugin_Influxdb.ConfigProperties();
            config.GrafanaServer.ConfigFileProperties.Properties = new System.Collections.ObjectModel.ObservableCollection<Valrotia.SettingsProperty>();

            foreach (var prop in grafanapSrvUI.ConfigFileProperties.Properties)
            {
                var p = new Valrotia.SettingsProperty();
                ConcreteHelper.CopySimilarTypes(p, prop);
                config.GrafanaServer.ConfigFileProperties.Properties.Add(p);
            }


            // Same steps for the server entry named "InfluxDB".
            config.InfluxServer = new Plugin_Influxdb.InfluxDBServer();
            var influxDBSrvUI = body.Servers.Find(x => x.Name == "InfluxDB");
            ConcreteHelper.CopySimilarTypes(config.InfluxServer, influxDBSrvUI);
            config.InfluxServer.ConfigFileProperties = new Plugin_Influxdb.ConfigProperties();
            config.InfluxServer.ConfigFileProperties.Properties = new System.Collections.ObjectModel.ObservableCollection<Valrotia.SettingsProperty>();

            foreach (var prop in influxDBSrvUI.ConfigFileProperties.Properties)
            {
                var p = new Valrotia.SettingsProperty();
                ConcreteHelper.CopySimilarTypes(p, prop);
                config.InfluxServer.ConfigFileProperties.Properties.Add(p);
            }


            // Same steps for the server entry named "Chronograf".
            config.ChronografServer = new Plugin_Influxdb.ChronografServer();
            var chronografSrvUI = body.Servers.Find(x => x.Name == "Chronograf");
            ConcreteHelper.CopySimilarTypes(config.ChronografServer, chronografSrvUI);
            config.ChronografServer.ConfigFileProperties = new Plugin_Influxdb.ConfigProperties();
            config.ChronografServer.ConfigFileProperties.Properties = new System.Collections.ObjectModel.ObservableCollection<Valrotia.SettingsProperty>();

            foreach (var prop in chronografSrvUI.ConfigFileProperties.Properties)
            {
                var p = new Valrotia.SettingsProperty();
                ConcreteHelper.CopySimilarTypes(p, prop);
                config.ChronografServer.ConfigFileProperties.Properties.Add(p);
            }


            // The whole new configuration is applied in one call; the response carries
            // ErrorCode.None once it returns.
            InfluxMain.Current.ApplyAndWriteConfiguration(config);

            var retVal = ApiResponse.Builder()
              .Code(ErrorCode.None)
              .Build();

            return retVal;
        }


    }
}
