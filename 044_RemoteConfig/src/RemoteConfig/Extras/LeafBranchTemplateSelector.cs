/*
 * Picks a tree row template. A DataPointViewModel that is not an assembly gets a leaf template,
 * and one that is an assembly gets a branch template. Any other item, null included, gets the
 * domain template. Whether the checked variant is used comes from the DataTemplateParameters
 * attached properties on the nearest TreeView above the container.
 */
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubAPI;
using System.Windows.Media;

namespace RemoteConfig.Extras
{
    public class LeafBranchTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LeafTemplate { get; set; }
        public DataTemplate BranchTemplate { get; set; }
        public DataTemplate DomainTemplate { get; set; }

        public DataTemplate CheckedLeafTemplate { get; set; }
        public DataTemplate CheckedBranchTemplate { get; set; }
        public DataTemplate CheckedDomainTemplate { get; set; }


        public bool UseDomainCheckboxes { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var p = item as DataPointViewModel;

            var useDomainCheckBoxes = false;
            var useBranchCheckboxes = false;
            var useLeafCheckboxes = false;

            // walk up the tree to find the treeview
            var views = container;
            // Walks up the visual parents until it reaches a TreeView or the root. If no TreeView
            // is found, all three flags stay false and the plain templates are returned.
            while (views != null && !(views is TreeView))
            {
                views = VisualTreeHelper.GetParent(views);
            }

            if (views != null)
            {
                useDomainCheckBoxes = (bool) views.GetValue(DataTemplateParameters.UseDomainCheckboxesProperty);
                useBranchCheckboxes = (bool) views.GetValue(DataTemplateParameters.UseBranchCheckboxesProperty);
                useLeafCheckboxes = (bool) views.GetValue(DataTemplateParameters.UseLeafCheckboxesProperty);
            }


            if (p != null)
            {
                if (!p.IsAssembly)
                {
                    return useLeafCheckboxes ? CheckedLeafTemplate : LeafTemplate;
                }

                return useBranchCheckboxes ? CheckedBranchTemplate : BranchTemplate;
            }

            return useDomainCheckBoxes ? CheckedDomainTemplate : DomainTemplate;

        }
    }
}
