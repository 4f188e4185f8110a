/*
 * Makes every generated tree container, at each depth, an ExTreeViewItem whose IsExpanded is
 * two-way bound to the data item's IsExpanded property.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace RemoteConfig.Extras {
    public class ExTreeView : TreeView {
        protected override DependencyObject GetContainerForItemOverride() {
            return new ExTreeViewItem();
        }
    }

    public class ExTreeViewItem : TreeViewItem {
        public ExTreeViewItem() {
            // Because the binding is made in the constructor, the expansion state follows each
            // container's data context.
            this.SetBinding(TreeViewItem.IsExpandedProperty, new System.Windows.Data.Binding("IsExpanded") { Mode = BindingMode.TwoWay });
        }

        protected override DependencyObject GetContainerForItemOverride() {
            return new ExTreeViewItem();
        }
    }

}
