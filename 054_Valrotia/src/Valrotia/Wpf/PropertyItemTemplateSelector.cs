/*
 * Picks the editing template for a settings property row by the property's type name. Controls
 * registered through the static Add are created when a selector is built, and their string-keyed
 * DataTemplate resources are copied into that selector's dictionary. The nine named template
 * properties are filled from that dictionary. SelectTemplate reads the type from a local or a
 * remote SettingsProperty and maps it to one of those properties, or, for other names, to a
 * gathered template or the string template.
 */
namespace Valrotia.Wpf
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class PropertyItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Editor documents open in the templates of DataTemplates unless a plugin adds its own.
        /// Registered here and not by SettingType, so the settings work without WPF loaded.
        /// </summary>
        static PropertyItemTemplateSelector()
        {
            // Shared by all selectors: Add fills it and each new selector reads it, so a
            // registration made after a selector is built does not reach that selector.
            DataTemplateControlTypes = new Dictionary<string, Type>();
            Add(SettingType.Editor, typeof(Valrotia.Wpf.DataTemplates));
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

        public PropertyItemTemplateSelector()
        {
            foreach (var typeName in DataTemplateControlTypes.Keys)
            {
                // Each registered type is created through Activator.CreateInstance and needs a
                // parameterless constructor; results that are not UserControls are skipped.
                UserControl uc = Activator.CreateInstance(DataTemplateControlTypes[typeName]) as UserControl;

                if (uc != null)
                {
                    foreach (DictionaryEntry rsrc in uc.Resources)
                    {
                        if (!string.IsNullOrEmpty(rsrc.Key as string) && rsrc.Value is DataTemplate)
                        {
                            // Only resources with a non-empty string key and a DataTemplate value
                            // are kept; a key found in more than one control keeps the template
                            // from the control enumerated last.
                            PropertyDataTemplates[rsrc.Key as string] = rsrc.Value as DataTemplate;
                        }
                    }
                }
            }

            // A name with no matching resource leaves its property null; these properties are
            // settable, so values assigned after construction replace them.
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

        /// <summary>
        /// Returns null for an unknown name instead of throwing, which lets the default case fall
        /// back.
        /// </summary>
        private DataTemplate GetTemplate(string typeName)
        {
            if (!PropertyDataTemplates.ContainsKey(typeName))
            {
                return null;
            }

            return PropertyDataTemplates[typeName];
        }

        #region Public Methods

        /// <summary>
        /// The first registration for a name wins and later calls with the same name are ignored,
        /// so the Editor control cannot be replaced this way.
        /// </summary>
        public static void Add(string typeName, Type dataTemplateControlType)
        {
            if (!DataTemplateControlTypes.ContainsKey(typeName))
            {
                DataTemplateControlTypes.Add(typeName, dataTemplateControlType);
            }
        }

        #endregion Public Methods

        #region Public Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            DataTemplate dt = null;

            // Gives null for a non-FrameworkElement container or any item that is not a
            // SettingsProperty, the library's or the REST model's (030) that the remote
            // configuration program edits.
            var remoteProp = item as Valrotia.NancyApi.Model.SettingsProperty;
            if (element != null && item != null && (item is SettingsProperty || remoteProp != null))
            {
                // A remote property's Type is used when the item is one; otherwise the item is the
                // local SettingsProperty.
                string type = remoteProp != null ? remoteProp.Type : (item as SettingsProperty).Type;

                switch (type)
                {
                    // Each listed name returns its property as it stands, with no string fallback,
                    // so "Password" with no Password resource gives null.
                    case "Integer":
                        dt = IntegerTemplate;
                        break;

                    case "Real":
                        dt = RealTemplate;
                        break;

                    case "String":
                        dt = StringTemplate;
                        break;

                    case "Identifier":
                        dt = IdentifierTemplate;
                        break;

                    case "Boolean":
                        dt = BooleanTemplate;
                        break;

                    case "Enum":
                        dt = EnumTemplate;
                        break;

                    case "Folder":
                        dt = FolderTemplate;
                        break;

                    case "File":
                        dt = FileTemplate;
                        break;

                    case "Password":
                        dt = PasswordTemplate;
                        break;

                    // Unlisted type names fall back to templates gathered from registered
                    // controls, matched case-sensitively, and then to the string template.
                    default:
                        dt = GetTemplate(type) ?? StringTemplate;
                        break;
                }
            }

            return dt;
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Per instance, keyed by resource key, for example "Integer" mapped to the template an
        /// Integer property uses.
        /// </summary>
        private Dictionary<string, DataTemplate> PropertyDataTemplates = new Dictionary<string, DataTemplate>();
        private static Dictionary<string, Type> DataTemplateControlTypes;

        #endregion Private Fields
    }
}
