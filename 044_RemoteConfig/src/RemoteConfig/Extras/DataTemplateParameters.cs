/*
 * Declares three attached bool properties that a TreeView carries to tell
 * LeafBranchTemplateSelector whether domain, branch and leaf rows use their checkbox templates.
 * The selector reads them straight from the TreeView through the property fields. The static Get
 * and Set pairs are the accessors XAML needs to set them as attached properties.
 */
using System.Windows;

namespace RemoteConfig.Extras
{
    public class DataTemplateParameters : DependencyObject
    {
        /// <summary>
        /// Each is registered with no metadata, so an unset value reads back as false and the casts
        /// in the getters always receive a bool.
        /// </summary>
        public static readonly DependencyProperty UseDomainCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseDomainCheckboxes", typeof(bool), typeof(DataTemplateParameters));

        public static readonly DependencyProperty UseLeafCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseLeafCheckboxes", typeof(bool), typeof(DataTemplateParameters));

        public static readonly DependencyProperty UseBranchCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseBranchCheckboxes", typeof(bool), typeof(DataTemplateParameters));


        public static bool GetUseDomainCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseDomainCheckboxesProperty);
        }

        public static void SetUseDomainCheckboxes(DependencyObject obj, bool value)
        {
            obj.SetValue(UseDomainCheckboxesProperty, value);
        }

        public static bool GetUseLeafCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseLeafCheckboxesProperty);
        }

        public static void SetUseLeafCheckboxes(DependencyObject obj, bool value)
        {
            obj.SetValue(UseLeafCheckboxesProperty, value);
        }

        public static bool GetUseBranchCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseBranchCheckboxesProperty);
        }

        public static void SetUseBranchCheckboxes(DependencyObject obj, bool value)
        {
            obj.SetValue(UseBranchCheckboxesProperty, value);
        }

    }

}
