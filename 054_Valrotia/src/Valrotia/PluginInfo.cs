/*
 * Describes one plugin by three strings (an extension name, a module name and a DLL name) that
 * serialize as XML elements and raise PropertyChanged when they change. Display labels for the
 * extension and module names are looked up in two static maps. The static constructor fills these
 * maps once, so every instance shares them. Setting either name also raises a change for its
 * label, because the label is derived from the name on each read.
 */
namespace Valrotia
{
    using Valrotia.DataHub.Security.Literals.Plugins;
    using DataHubPlugin.Helpers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [XmlRoot]
    public class PluginInfo : INotifyPropertyChanged, IEquatable<PluginInfo>
    {
        /// <summary>
        /// Shared by all instances and keyed by extension name; a name with no entry gives a null
        /// ExtensionLabel.
        /// </summary>
        private static Dictionary<string, string> m_ExtensionLabels = new Dictionary<string, string>();
        private static Dictionary<string, string> m_ModuleLabels = new Dictionary<string, string>();
        private string m_ExtensionName;
        private string m_DllName;
        private string m_ModuleName;

        public event PropertyChangedEventHandler PropertyChanged;

        static PluginInfo()
        {
            InitializeExtendedPropertyDictionaries();
        }

        public bool Equals(PluginInfo other)
        {
            // Compares all three names with string ==, so the match is ordinal and case-sensitive;
            // labels are not compared because they follow from the names.
            return ((this.ExtensionName == other.ExtensionName) && (this.DllName == other.DllName)) && (this.ModuleName == other.ModuleName);
        }

        /// <summary>
        /// Copies through the property setters, so each name that differs raises its
        /// PropertyChanged events, label event included, on this instance.
        /// </summary>
        public void CopyFrom(PluginInfo other)
        {
            this.ExtensionName = other.ExtensionName;
            this.DllName = other.DllName;
            this.ModuleName = other.ModuleName;
        }

        public PluginInfo Copy()
        {
            PluginInfo copy = new PluginInfo();
            copy.CopyFrom(this);
            return copy;
        }

        private static void InitializeExtendedPropertyDictionaries()
        {
            ReflectionHelper.AssociateLiterals<string>(m_ExtensionLabels, typeof(ExtensionNames), typeof(ExtensionLabels));
            ReflectionHelper.AssociateLiterals<string>(m_ModuleLabels, typeof(ModuleNames), typeof(ModuleLabels));
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local once so the null check and the call use the same
            // delegate even if a subscriber leaves in between.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// For example, extension Ext, module Mod and dll A.dll print as "PluginInfo: Ext
        /// (module=Mod | dll=A.dll)"; GetType gives the runtime type, so a subclass prints its own
        /// name.
        /// </summary>
        public override string ToString() => 
            base.GetType().Name + ": " + this.ExtensionName + " (module=" + this.ModuleName + " | dll=" + this.DllName + ")";

        [XmlElement]
        public string DllName
        {
            get => 
                this.m_DllName;
            set
            {
                // Ordinal comparison means a change of letter case alone counts as a change and
                // raises the event.
                if (!string.Equals(this.m_DllName, value, StringComparison.Ordinal))
                {
                    this.m_DllName = value;
                    this.OnPropertyChanged(nameof(DllName));
                }
            }
        }

        [XmlElement]
        public string ExtensionLabel =>
            (!m_ExtensionLabels.TryGetValue(this.ExtensionName, out string str) ? null : str);

        [XmlElement]
        public string ExtensionName
        {
            get => 
                this.m_ExtensionName;
            set
            {
                if (!string.Equals(this.m_ExtensionName, value, StringComparison.Ordinal))
                {
                    this.m_ExtensionName = value;
                    // ExtensionLabel is raised too because it has no setter of its own and is
                    // computed from ExtensionName on every read.
                    this.OnPropertyChanged(nameof(ExtensionLabel));
                    this.OnPropertyChanged(nameof(ExtensionName));
                }
            }
        }

        [XmlElement]
        public string ModuleLabel =>
            (!m_ModuleLabels.TryGetValue(this.ModuleName, out string str) ? null : str);

        [XmlElement]
        public string ModuleName
        {
            get => 
                this.m_ModuleName;
            set
            {
                if (!string.Equals(this.m_ModuleName, value, StringComparison.Ordinal))
                {
                    this.m_ModuleName = value;
                    this.OnPropertyChanged(nameof(ModuleLabel));
                    this.OnPropertyChanged(nameof(ModuleName));
                }
            }
        }
    }
}
