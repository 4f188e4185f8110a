using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valrotia;
using IO.Swagger.config.Models;
using Nancy;

namespace Plugin_Nancy.Modules.Modbus
{
    /// <summary>
    /// Web API service for the Modbus client plugin. It reads and writes the plugin's settings
    /// file.
    /// </summary>
    public class ConcreteModbusService : IO.Swagger.config.Modules.ModbusService
    {
        public ConcreteModbusService()
        {
        }

        /// <summary>
        /// The running Modbus plugin's own settings file, as the hub named it for the plugin: the
        /// file its reload command reads. Null when the plugin does not run.
        /// </summary>
        string ConfigFileName
        {
            get
            {
                var plugin = Plugin_Modbus.ModbusMain.Current;
                return plugin == null ? null : Path.Combine(plugin.m_InstallDir, plugin.m_ConfigFile);
            }
        }

        /// <summary>
        /// Returns null when the Modbus plugin is not running, even if the file exists. The server
        /// settings are always null.
        /// </summary>
        public ModbusSettings GetConfiguration(NancyContext context)
        {
            ModbusClientSettings clientSettings = ModbusClientSettings.Builder()
                .Clients(new List<ModbusClientSpec>())
                .IsEnabled(false)
                .Build();

            // With no config file, the reply holds an empty, disabled client list.
            if (File.Exists(ConfigFileName))
            {
                var currentConfig = ConcreteHelper.ReadConfigFile<Plugin_Modbus.ModbusSettings>(ConfigFileName);
                List<ModbusClientSpec> clients = new List<ModbusClientSpec>();
                foreach (var item in currentConfig.ClientSettings.Clients)
                {
                    List<ModbusPointOrRangeMap> points = new List<ModbusPointOrRangeMap>();
                    foreach (var point in item.Points)
                    {
                        // Sets the point's back-reference to the client it came from, on the
                        // object just read from the file.
                        point.Connection = item;
                        ModbusTransform transform = ModbusTransform.Builder()
                            .Build();
                        ConcreteHelper.CopySimilarTypes(transform, point.Transform, copyNullsToNulls: false);

                        ModbusPointOrRangeMap p = ModbusPointOrRangeMap.Builder()
                                .Count(0)
                                .NameOffset(0)
                                .Build();
                        ConcreteHelper.CopySimilarTypes(p, point, copyNullsToNulls: false);
                        p.Transform = transform;

                        ModbusDataType dataType = ModbusDataType.Builder()
                            .Name("")
                            .Build();
                        ConcreteHelper.CopySimilarTypes(dataType, point.DataType, copyNullsToNulls: false);
                        p.DataType = dataType;

                        // Works out the API sign and parse types from the plugin flags. Float is
                        // checked before string, and anything else counts as integer.
                        dataType.SignType = point.DataType.IsSigned ? ModbusSignType.Signed : ModbusSignType.Unsigned;
                        if (point.DataType.IsFloat)
                            dataType.ParseType = ModbusParseType.Float;
                        else if (point.DataType.IsString)
                            dataType.ParseType = ModbusParseType.String;
                        else
                            dataType.ParseType = ModbusParseType.Integer;

                        // Whether a point is a range is taken from its plugin class, not from a
                        // stored field.
                        p.IsRange = point is Plugin_Modbus.ModbusRangeMap;
                        points.Add(p);
                    }

                    var client = ModbusClientSpec.Builder()
                        .Build();
                    ConcreteHelper.CopySimilarTypes(client, item, copyNullsToNulls: false);

                    client.Points = points;
                    clients.Add(client);
                }
                clientSettings = ModbusClientSettings.Builder()
                    .Clients(clients)
                    .IsEnabled(currentConfig.ClientSettings.IsEnabled)
                    .Build();
            }

            ModbusServerSettings serverSettings = null;

            ModbusSettings settings = null;
            if (Plugin_Modbus.ModbusMain.Current != null)
            {
                settings = ModbusSettings.Builder()
                    .ClientSettings(clientSettings)
                    .ServerSettings(serverSettings)
                    .Build();
            }

            return settings;
        }

        public ModbusStatusInformation GetStatusInformation(NancyContext context)
        {
            if (Plugin_Modbus.ModbusMain.Current == null)
            {
                return ModbusStatusInformation.Builder()
                    .ClientStatusList(new List<ClientConnectionStatus>())
                    .Build();
            }
            var clientStatus = Plugin_Modbus.ModbusMain.Current.Settings.ClientSettings.Clients.Select(x => ClientConnectionStatus.Builder()
                .Status(x.Status)
                .ConnectionName(x.Name)
                .Build()
            ).ToList();

            return ModbusStatusInformation.Builder()
                .ClientStatusList(clientStatus)
                .Build();
        }
        /// <summary>
        /// Digital input or output blocks are 1 bit. Other blocks use NAddrs × BytesPerAddr × 8.
        /// For example, 2 addresses × 2 bytes gives 32 bits.
        /// </summary>
        int GetBitDepth(ModbusPointOrRangeMap point)
        {
            int bitdepth = 16;
            if (point.DataType.IoBlockType == ModbusIoBlockType.MB_DI ||
                point.DataType.IoBlockType == ModbusIoBlockType.MB_DO)
            {
                bitdepth = 1;
            }
            else
            {
                // Throws if NAddrs or BytesPerAddr is null for a non-digital block.
                bitdepth = point.DataType.NAddrs.Value * point.DataType.BytesPerAddr.Value * 8;
            }
            return bitdepth;
        }

        public ApiResponse SetConfiguration(NancyContext context, ModbusSettings body)
        {
            Plugin_Modbus.ModbusSettings settings = new Plugin_Modbus.ModbusSettings();
            Plugin_Modbus.ModbusClientSettings client = new Plugin_Modbus.ModbusClientSettings();
            ConcreteHelper.CopySimilarTypes(client, body.ClientSettings, copyNullsToNulls: false);
            settings.ClientSettings = client;
            foreach (var item in body.ClientSettings.Clients)
            {
                Plugin_Modbus.ModbusClientSpec client1 = new Plugin_Modbus.ModbusClientSpec();
                ConcreteHelper.CopySimilarTypes(client1, item, copyNullsToNulls: false);

                foreach (var point in item.Points)
                {

                    Plugin_Modbus.ModbusPointOrRangeMap p;
                    // IsRange must be set in the request. It decides which plugin class the point
                    // becomes.
                    if (point.IsRange.Value)
                    {
                        p = new Plugin_Modbus.ModbusRangeMap();
                    }
                    else
                    {
                        p = new Plugin_Modbus.ModbusPointMap();
                    }

                    switch (point.DataType.IoBlockType)
                    {
                        case ModbusIoBlockType.MB_DI:
                            // Digital blocks are always parsed as integers, so their type string
                            // becomes "b". This also changes the request object.
                            point.DataType.ParseType = ModbusParseType.Integer;
                            break;
                        case ModbusIoBlockType.MB_DO:
                            point.DataType.ParseType = ModbusParseType.Integer;
                            break;
                        case ModbusIoBlockType.MB_AI:
                            break;
                        case ModbusIoBlockType.MB_AO:
                            break;
                    }
                    ConcreteHelper.CopySimilarTypes(p, point, copyNullsToNulls: false);
                    // A new transform replaces whatever the property copy left. Only non-null
                    // request values are copied into it.
                    p.Transform = new Plugin_Modbus.ModbusTransform();
                    ConcreteHelper.CopySimilarTypes(p.Transform, point.Transform, copyNullsToNulls: false);
                    ConcreteHelper.CopySimilarTypes(p.DataType, point.DataType, copyNullsToNulls: false);
                    /*
                      Specifies the register data type.

                       Where the first letter is:
                            b - single bit
                            u - unsigned int
                            i - signed int
                            r - float (real)
                            s - string
                            x - hex
                       And optional 2nd letter is:
                            i - integer (default)
                            r - real
                            s - string
                        The length is specified as a number of bytes (or words for ModBus)
                        The ending characters are:
                            b - byte swap ordering
                            w - word order swap for int32 and real32
                            d - double word order swap for int64
                            - - if included for signed after the data size designation
                            u - utf-8 encoding for ASCII strings
                     */
                    var type = "";
                    // Builds the type string as letter, then byte count, then ".", then suffixes.
                    // For example, an unsigned 32-bit float with word swap gives "r4.w". A signed
                    // 16-bit integer gives "i2.-", and a single bit "b1.".
                    var bitDepth = GetBitDepth(point);
                    switch (point.DataType.ParseType)
                    {
                        case ModbusParseType.Float:
                            type += "r";
                            break;
                        case ModbusParseType.Integer:
                            if (bitDepth == 1)
                            {
                                // This is a single bit
                                // binary number
                                type += "b";
                            }
                            else
                            {
                                type += "i";
                            }
                            break;
                        case ModbusParseType.String:
                            type += "s";
                            break;
                    }
                    // Single bits get size 1, as the plugin needs a size. Other sizes are in bytes, so
                    // a 16-bit register gives "2".
                    type += bitDepth > 1 ? (bitDepth / 8).ToString() : "1";

                    type += ".";

                    // Strings only get "u" for UTF-8. The signed "-" applies only to types that
                    // are not strings.
                    if (point.DataType.ParseType == ModbusParseType.String)
                    {
                        // We are going to hope that string are utf-8
                        switch (point.DataType.StringType)
                        {
                            case ModbusStringType.None:
                                break;
                            case ModbusStringType.ASCII:
                                break;
                            case ModbusStringType.UTF16:
                                break;
                            case ModbusStringType.UTF8:
                                type += "u";
                                break;
                        }
                    }
                    else if (point.DataType.SignType == ModbusSignType.Signed)
                    {
                        type += "-";
                    }

                    // SwapBytes, SwapWords and SwapDwords must all be set in the request.
                    if (point.DataType.SwapBytes.Value)
                        type += "b";
                    if (point.DataType.SwapWords.Value)
                        type += "w";
                    if (point.DataType.SwapDwords.Value)
                        type += "d";

                    // This will convert the new types, coil, input, discrete, holding, to the perfomatted values that the plugin expects.
                    p.Block = point.DataType.IoBlockType.ToString();
                    p.Type = type;
                    p.Block = point.DataType.IoBlockType.ToString();

                    client1.Points.Add(p);
                }

                settings.ClientSettings.Clients.Add(client1);
            }

            // The settings are written to the file first. Then the plugin is told to reload, so it
            // reads the new file.
            ConcreteHelper.WriteConfigFile<Plugin_Modbus.ModbusSettings>(settings, ConfigFileName);
            NancyThread.Current.DataHubCommand("(ModbusReloadSettings)");
            return ApiResponse.Builder()
                .Code(ErrorCode.None)
                .Build();
        }
    }
}
