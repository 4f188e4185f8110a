/*
 * Command that turns the plugin's OPC UA server on or off, in the same way UAEnableClient handles
 * the client. It reads an optional boolean in args[1], calls StartCallback or StopCallback, sets
 * OpcUaServer.IsEnabled, refreshes the window and saves the configuration. It returns "nil" only
 * when the argument does not parse.
 */
using System;
using Valrotia;

namespace Plugin_OPCUA
{
	#region Command2 : UAEnableServer
	public class UAEnableServer : DataHubCommand
	{
		const int True = 1;
		const int False = 0;

		#region Constructors
		public UAEnableServer()
		{
		}

		public UAEnableServer(string name, int minArgsCount, int maxArgsCount, string description, uint authFlags,
                              OpcUaConfiguration pluginConfig)
			: base(name, minArgsCount, maxArgsCount, description, authFlags, pluginConfig)
		{
		}

        public UAEnableServer(string name, int minArgsCount, int maxArgsCount, string description, uint authFlags,
							  OpcUaConfiguration pluginConfig, Action startCallback, Action stopCallback)
            : base(name, minArgsCount, maxArgsCount, description, authFlags, pluginConfig)
        {
            this.StartCallback = startCallback;
            this.StopCallback = stopCallback;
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

			bool value = this.PluginConfig.OpcUaServer.IsEnabled;
			// Without args[1] the stored server flag is applied again, so the matching callback
			// runs even when nothing changes.
			if (args.Length > 1)
			{
				// Parsing uses bool.TryParse, so only "true" or "false" in any case passes; any
				// other text is logged as not supported and the configuration is left as it was.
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
				// Both callbacks must be set, because only the constructor with callbacks assigns
				// them; the flag is stored after the callback returns.
				this.StartCallback();
                this.PluginConfig.OpcUaServer.IsEnabled = true;
			}
			else
			{
				this.StopCallback();
                this.PluginConfig.OpcUaServer.IsEnabled = false;
			}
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
