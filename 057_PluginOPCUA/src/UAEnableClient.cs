/*
 * Command that turns the plugin's OPC UA client on or off. It reads an optional boolean in
 * args[1], runs StartCallback or StopCallback, stores the flag in the configuration, refreshes the
 * window and saves the configuration. It returns "t" on success and "nil" when the argument does
 * not parse.
 */
using System;
using Valrotia;

namespace Plugin_OPCUA
{
    // (UAENABLECLIENT [T/nil])
    #region Command 1 : UAEnableClient
    public class UAEnableClient : DataHubCommand
    {
        const int True = 1;
        const int False = 0;

        #region Constructors
        public UAEnableClient()
        {
        }

        public UAEnableClient(string name, int minArgsCount, int maxArgsCount, string description, uint authFlags,
                              OpcUaConfiguration pluginConfig)
            : base(name, minArgsCount, maxArgsCount, description, authFlags, pluginConfig)
        {
        }

        public UAEnableClient(string name, int minArgsCount, int maxArgsCount, string description, uint authFlags,
                              OpcUaConfiguration pluginConfig, Action startCallback, Action stopCallback)
            : base(name, minArgsCount, maxArgsCount, description, authFlags, pluginConfig)
        {
            this.StartCallback = startCallback;
            this.StopCallback  = stopCallback;
        }
        #endregion

        #region Public Property
        public Action StartCallback { get; set; }

        public Action StopCallback { get; set; }
        #endregion

        #region Override Method
        public override string Execute(string[] args)
        {
            string result = "t";

            bool value = this.PluginConfig.OpcUaClient.IsEnabled;
            // Only args[1] is read; with no argument the current IsEnabled value is applied again,
            // so an already enabled client gets StartCallback once more.
            if (args.Length > 1)
            {
                // bool.TryParse accepts only "true" or "false" in any letter case, with
                // surrounding whitespace allowed; for example, "1" fails and the command returns
                // "nil" with nothing changed.
                if (!bool.TryParse(args[1], out value))
                {
                    result = "nil";

                    if (this.WriteCommandErrorLogCallback != null)
                    {
                        this.WriteCommandErrorLogCallback(args, "Command not supported");
                    }
                    return result;
                }
            }

            if (value)
            {
                // The callback runs before the flag is set and must be set, as the constructor
                // that takes callbacks does.
                this.StartCallback();
                this.PluginConfig.OpcUaClient.IsEnabled = true;
            }
            else
            {
                this.StopCallback();
                this.PluginConfig.OpcUaClient.IsEnabled = false;
            }

            // The window is refreshed from a clone of the updated configuration before the file is
            // saved.
            this.UpdateWindowValues();

            if (this.WriteConfigFileCallback != null)
            {
                this.WriteConfigFileCallback();
            }
            return result;
        }
        #endregion
    }
    #endregion
}
