/*
 * Picks the WPF data template for editing a settings property, based on the property's Type
 * string. Control types registered through the static Add are instantiated when a selector is
 * constructed, and each one's string-keyed DataTemplate resources are copied into a per-selector
 * lookup. Nine built-in type names have settable template properties that are seeded from that
 * lookup and can be replaced from XAML. SelectTemplate uses those properties for the built-in
 * names and falls back to the lookup for any other name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;

namespace Valrotia.Wpf
{
    /// <summary>
    /// This template selector implementation allows each property group type
    /// to have a data template which displays the correct editing control based on property data type.
    /// </summary>
    public class PropertyItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Shared by all selectors: maps a type name to a UserControl type whose resources hold
        /// data templates. Only Add writes to it, and it keeps the first registration for a name.
        /// </summary>
        private static Dictionary<string, Type> DataTemplateControlTypes;

        static PropertyItemTemplateSelector()
        {
            DataTemplateControlTypes = new Dictionary<string, Type>();
        }
        /// <summary>
        /// Filled once, in the constructor. When two scanned controls define the same key, the one
        /// scanned later wins.
        /// </summary>
        private Dictionary<string, DataTemplate> PropertyDataTemplates = new Dictionary<string, DataTemplate>();

        /// <summary>
        /// The built-in template properties are read after the registered controls' resources are
        /// scanned; XAML may set them afterwards.
        /// </summary>
        public PropertyItemTemplateSelector()
        {
            foreach (var key in DataTemplateControlTypes.Keys)
            {
                // A control is created only so its resources can be read. If the registered type
                // is not a UserControl, the cast yields null and that type is skipped.
                UserControl control = Activator.CreateInstance(DataTemplateControlTypes[key]) as UserControl;
                if (control != null)
                {
                    foreach (DictionaryEntry entry in control.Resources)
                    {
                        // Entries whose key is not a non-empty string, or whose value is not a
                        // DataTemplate, are ignored.
                        if (!string.IsNullOrEmpty(entry.Key as string) && entry.Value is DataTemplate)
                        {
                            PropertyDataTemplates[entry.Key as string] = entry.Value as DataTemplate;
                        }
                    }
                }
            }

            // A missing key leaves that property null until XAML or code sets it.
            IntegerTemplate = GetTemplate("Integer");
            RealTemplate = GetTemplate("Real");
            StringTemplate = GetTemplate("String");
            IdentifierTemplate = GetTemplate("Identifier");
            BooleanTemplate = GetTemplate("Boolean");
            EnumTemplate = GetTemplate("Enum");
            FolderTemplate = GetTemplate("Folder");
            FileTemplate = GetTemplate("File");
            PasswordTemplate = GetTemplate("Password");
        }

        private DataTemplate GetTemplate(string typeName)
        {
            if (!PropertyDataTemplates.ContainsKey(typeName))
                return null;
            return PropertyDataTemplates[typeName];
        }

        /// <summary>
        /// The registration only reaches selectors constructed afterwards, because templates are
        /// copied only in the constructor.
        /// </summary>
        public static void Add(string typeName, Type dataTemplateControlType)
        {
            if (!DataTemplateControlTypes.ContainsKey(typeName))
                DataTemplateControlTypes.Add(typeName, dataTemplateControlType);
        }

        public DataTemplate IntegerTemplate { get; set; }

        public DataTemplate RealTemplate { get; set; }

        public DataTemplate StringTemplate { get; set; }

        public DataTemplate IdentifierTemplate { get; set; }

        public DataTemplate BooleanTemplate { get; set; }

        public DataTemplate EnumTemplate { get; set; }

        public DataTemplate FolderTemplate { get; set; }

        public DataTemplate FileTemplate { get; set; }

        public DataTemplate PasswordTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            DataTemplate template = null;
            // The result stays null unless the container is a FrameworkElement and the item is a
            // SettingsProperty.
            if (element != null && item != null && item is SettingsProperty)
            {
                SettingsProperty prop = item as SettingsProperty;
                // Built-in names go through the public properties, so a template assigned from
                // XAML takes precedence over the registered resource with the same key.
                switch (prop.Type)
                {
                    case "Integer":
                        template = this.IntegerTemplate;
                        break;
                    case "Real":
                        template = this.RealTemplate;
                        break;
                    case "String":
                        template = this.StringTemplate;
                        break;
                    case "Identifier":
                        template = this.IdentifierTemplate;
                        break;
                    case "Boolean":
                        template = this.BooleanTemplate;
                        break;
                    case "Enum":
                        template = this.EnumTemplate;
                        break;
                    case "Folder":
                        template = this.FolderTemplate;
                        break;
                    case "File":
                        template = this.FileTemplate;
                        break;
                    case "Password":
                        template = this.PasswordTemplate;
                        break;
                    default:
                        // Module-defined ones
                        template = GetTemplate(prop.Type);
                        break;
                }
            }
            return template;
        }
    }
}
