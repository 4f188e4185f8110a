using System.Windows;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Attached bool flags that LeafBranchTemplateSelector reads from the enclosing TreeView to
    /// choose checked or unchecked templates.
    /// </summary>
    public class DataTemplateParameters : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so each flag reads false until it is set.
        /// </summary>
        public static readonly DependencyProperty UseDomainCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseDomainCheckboxes", typeof(bool), typeof(DataTemplateParameters));

        public static readonly DependencyProperty UseLeafCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseLeafCheckboxes", typeof(bool), typeof(DataTemplateParameters));

        public static readonly DependencyProperty UseBranchCheckboxesProperty =
            DependencyProperty.RegisterAttached("UseBranchCheckboxes", typeof(bool), typeof(DataTemplateParameters));


        /// <summary>
        /// The selector reads these properties through GetValue and casts the result to bool, so it
        /// does not go through these accessors.
        /// </summary>
        public static double GetUseDomainCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseDomainCheckboxesProperty) ? 1.0 : 0.0;
        }

        public static void SetUseDomainCheckboxes(DependencyObject obj, double value)
        {
            obj.SetValue(UseDomainCheckboxesProperty, value != 0);
        }

        public static double GetUseLeafCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseLeafCheckboxesProperty) ? 1.0 : 0.0;
        }

        public static void SetUseLeafCheckboxes(DependencyObject obj, double value)
        {
            obj.SetValue(UseLeafCheckboxesProperty, value != 0);
        }

        public static double GetUseBranchCheckboxes(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseBranchCheckboxesProperty) ? 1.0 : 0.0;
        }

        public static void SetUseBranchCheckboxes(DependencyObject obj, double value)
        {
            obj.SetValue(UseBranchCheckboxesProperty, value != 0);
        }

    }

}
