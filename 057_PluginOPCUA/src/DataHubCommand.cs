/*
 * Base class for the plugin's named commands. It holds each command's name, the allowed range of
 * argument counts, a description, authorization flags, the OPC UA configuration, an optional
 * configuration window and the callbacks for error logging and for saving the configuration.
 * Subclasses override Execute, and after changing the configuration they call UpdateWindowValues,
 * which passes a clone of the configuration to the window.
 */
using System;
using System.Diagnostics;
using Valrotia;

namespace Plugin_OPCUA
{
    [DebuggerDisplay("Name = {Name}")]
    public abstract class DataHubCommand : IDataHubCommand
    {
        #region Private Field
        int m_minArgsCount;
        int m_maxArgsCount;
        #endregion

        #region Constructors
        public DataHubCommand()
        {
            this.Name        = string.Empty;
            this.Description = string.Empty;
        }

        /// <summary>
        /// MinArgsCount is assigned before MaxArgsCount because the Max setter checks against Min;
        /// reversing the two lines could throw for valid input.
        /// </summary>
        public DataHubCommand(string name, int minArgsCount, int maxArgsCount, string description, uint authFlags,
                              OpcUaConfiguration pluginConfig)
        {
            this.Name          = name           ;
            this.MinArgsCount  = minArgsCount   ;
            this.MaxArgsCount  = maxArgsCount   ;
            this.Description   = description    ;
            this.AuthFlags     = authFlags      ;
            this.PluginConfig  = pluginConfig   ;
        }
        #endregion

        #region Public Property
        public string Name { get; set; }

        /// <summary>
        /// Values below 1 are raised to 1; for example, 0 or -3 is stored as 1. The parameterless
        /// constructor never calls this setter, so there the field stays 0.
        /// </summary>
        public int MinArgsCount
        {
            get { return m_minArgsCount; }
            set
            {
                m_minArgsCount = value;
                if (m_minArgsCount < 1)
                {
                    m_minArgsCount = 1;
                }
            }
        }

        /// <summary>
        /// The value is stored first and then checked; for example, Min 2 and Max 1 throws
        /// ArgumentException but leaves 1 in the field.
        /// </summary>
        public int MaxArgsCount
        {
            get { return m_maxArgsCount; }
            set
            {
                m_maxArgsCount = value;
                if (m_maxArgsCount < this.MinArgsCount)
                {
                    throw new ArgumentException("It must be values more than MinArgsCount.");
                }
            }
        }

        public string Description { get; set; }

        public uint AuthFlags { get; set; }

        public OpcUaConfiguration PluginConfig { get; set; }

        public OpcUaConfigWindow ConfigWindow { get; set; }

        public Action<string[], string> WriteCommandErrorLogCallback { get; set; }

        public Action WriteConfigFileCallback { get; set; }
        #endregion

        #region Virtual Method
        public virtual string Execute(string[] args)
        {
		        // Unless a subclass overrides it, every command returns "t".
		        return "t";
        }

        public virtual void SetConfiguration(OpcUaConfiguration pluginConfig, OpcUaConfigWindow configWindow)
        {
            this.PluginConfig = pluginConfig;
            this.ConfigWindow = configWindow;
        }

        public virtual void UpdateWindowValues()
        {
            if (this.ConfigWindow != null)
            {
                // The window receives PluginConfig.Clone(), not the live PluginConfig object.
                this.ConfigWindow.UpdateWindowValues(this.PluginConfig.Clone());
            }
        }
        #endregion
    }
}
