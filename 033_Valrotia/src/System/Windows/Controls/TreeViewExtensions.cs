using System.Windows.Controls;

namespace System.Windows.Controls
{
    /// <summary>
    /// WPF already provides the ability to manage tree containers via indexing, but neither indices nor the index of a container 
    /// are added to the class as a DependencyProperty, which means we can't easily manage containers from XAML. Furthermore, 
    /// our tree filtering utilitzes a recursive filter to manage treeview object containers, 
    /// which immediately impacts performance and will generally peg the processor for a few moments once the Visibility 
    /// of each container is recursilvely cleared. Broadly speaking, we aim to utilize the ability to find container and model instances via 
    /// their internal predicates to filter the tree dramatically. 
    /// 
    /// http://stackoverflow.com/questions/766509/how-do-i-set-the-selected-item-in-a-wpf-treeview
    /// https://msdn.microsoft.com/en-us/library/ms742239(v=vs.110).aspx#ItemProvider
    /// </summary>
    public static class TreeViewWorkarounds
    {
        /// <summary> Find a matching container based on a hypothetically complex predicate. </summary>
        /// <param name="treeView"> The treeview. </param>
        /// <param name="condition"> The predicate. </param>
        /// <returns> Item container that matches the predicate. </returns>
        public static TreeViewItem FindContainer(this TreeView treeView, Predicate<TreeViewItem> condition)
        {
            // The search is depth-first and tests a node before its children, so the first match
            // in that order wins and an empty tree gives null.
            return FindContainer(treeView.ItemContainerGenerator, treeView.Items, condition);
        }

        // Recursive workaround method to find info from treeview childrens
        private static TreeViewItem FindContainer(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, Predicate<TreeViewItem> condition)
        {
            // Each level is read through its owner's generator, because a generator only maps the
            // items of its own control and never those of nested levels.
            foreach (var item in itemCollection)
            {
                //Get the container from the current item at the current level

                TreeViewItem container = ((TreeViewItem)parentItemContainerGenerator.ContainerFromItem(item));

                // ContainerFromItem yields null for an item whose container has not been
                // generated, such as the children of a collapsed node; returning here also skips
                // every later sibling at this level.
                if (container == null)
                    return null;

                // Check if the container matches the condition.
                if (condition(container))
                {
                    // A matching parent is returned before any of its descendants are tested.
                    return container;
                }

                //Process all child items from the TreeViewItem
                TreeViewItem result = FindContainer(container.ItemContainerGenerator, container.Items, condition);

                //Return the child item that we found
                if (result != null)
                    return result;
            }
            // Also reached when the collection is empty.
            return null;
        }

        /// <summary> Get the container corresponding to the model object, if it exists. </summary>
        /// <param name="treeView"> The treeview. </param>
        /// <param name="item"> The model object. </param>
        /// <returns> The container. </returns>
        public static TreeViewItem ContainerFromItem(this TreeView treeView, object item)
        {
            //The starting point is your master ItemContainerGenerator
            TreeViewItem container = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);

            //If you found the item at root level, return it right away.
            if (container != null)
                return container;

            // Otherwise, call our workaround method to sink into the childrens.
            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        // Recursive workaround method to find info from treeview childrens
        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            // The root level was already checked by the public overload, so each pass here asks a
            // child container's own generator about its direct items before descending.
            foreach (var i in itemCollection)
            {
                // The explicit cast requires every generated container to be a TreeViewItem; any
                // other container type throws here.
                TreeViewItem container = ((TreeViewItem)parentItemContainerGenerator.ContainerFromItem(i));

                // This container object should be non-null, since ItemsControls utilize lazy container generation. If it is null then there are no more items to check, so we can return null.
                if (container == null)
                    return null;

                // Check for the specific Item.
                else if (null != (TreeViewItem)container.ItemContainerGenerator.ContainerFromItem(item))
                    return (TreeViewItem)container.ItemContainerGenerator.ContainerFromItem(item);

                // If the item was not found on the first level of generated containers, process all child items from the TreeViewItem.
                else if (ContainerFromItem(container.ItemContainerGenerator, container.Items, item) != null)
                    return ContainerFromItem(container.ItemContainerGenerator, container.Items, item);
            }

            // We likely need more info for why we didn't find the object.
            return null;
        }

        /// <summary> Get the model instance corresponding to a container object.  </summary>
        /// <param name="treeView"> The treeview. </param>
        /// <param name="container"> The container. </param>
        /// <returns> The model instance. </returns>
        public static object ItemFromContainer(this TreeView treeView, TreeViewItem container)
        {
            //The starting point is your master ItemContainerGenerator
            object result = treeView.ItemContainerGenerator.ItemFromContainer(container);

            //If you found the item at root level, return it right away.
            if (result != null && result != DependencyProperty.UnsetValue)
                return result;

            //else, call our workaround method to sink into childrens.
            return ItemFromContainer(treeView.ItemContainerGenerator, treeView.Items, container);
        }

        // Recursive workaround method to find info from treeview childrens
        static object ItemFromContainer(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, TreeViewItem container)
        {
            // ItemFromContainer returns DependencyProperty.UnsetValue rather than null when the
            // container does not belong to that generator, so both values have to be rejected.
            foreach (var i in itemCollection)
            {
                //Get the TreeViewItem from the current item at the current level
                TreeViewItem currentContainer = ((TreeViewItem)parentItemContainerGenerator.ContainerFromItem(i));

                // This container object should be non-null, since ItemsControls utilize lazy container generation. If it is null then there are no more items to check, so we can return null.
                if (currentContainer == null)
                    return null;

                // It should have a non-null ItemContainerGenerator, since thisis the foreach loop as opposed to the recursive call. It still might be null, but it shoudl be non-null.
                object found = currentContainer.ItemContainerGenerator.ItemFromContainer(container);
                // Only a real item ends the search; the recursive call never returns UnsetValue,
                // which is why the later check tests only for null.
                if (found != null && found != DependencyProperty.UnsetValue)
                    return found;

                // If the item was not found on the first level of generated containers, process all child items from the TreeViewItem.
                object result = ItemFromContainer(currentContainer.ItemContainerGenerator, currentContainer.Items, container);

                //Return the child item that we found.
                if (result != null)
                    return result;
            }

            // Not sure why we didn't find the object at this point.
            return null;
        }
    }

    /// <summary> Event arguments for container generation/preparation event. </summary>
    public class ContainerPreparedEventArgs: EventArgs
    {
        /// <summary>
        /// Neither argument is checked, so Container and Item can both be null.
        /// </summary>
        public ContainerPreparedEventArgs(TreeViewItemExtended container, object item) 
        {
            Container = container;
            Item = item;
        }
        public TreeViewItemExtended Container { get; set; }
        public object Item { get; set; }
    }
}
