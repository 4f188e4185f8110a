/*
 * Finds an element beneath a given one by a depth-first walk of its visual children, matching an
 * optional type and an optional Name. Each child is tested before its own subtree, and the next
 * sibling only afterwards. If no visual descendant matches and the start element is a
 * ContentControl, its Content is tested and searched as well.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.Controls
{
    public static class DataGridExtensions
    {

        /// <summary>
        /// A null targettype or null name matches anything, so passing both returns the first
        /// visual child. Returns null when nothing matches.
        /// </summary>
        public static DependencyObject FindVisualChild(DependencyObject obj, System.Type targettype, string name)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(child))
                    {
                        if (name == null || (child.GetValue(FrameworkElement.NameProperty) as string) == name)
                        {
                            return child;
                        }
                    }
                }

                if (child != null)
                {
                    // Searching a child's subtree before its next sibling means a deep match under
                    // child 0 wins over a direct match at child 1.
                    DependencyObject childOfChild = FindVisualChild(child, targettype, name);

                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            // This is reached only when the visual walk found nothing, so Content is examined even
            // when it is not among the visual children.
            if (obj is ContentControl)
            {
                DependencyObject obj2 = obj.GetValue(ContentControl.ContentProperty) as DependencyObject;


                if (obj2 != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(obj2))
                    {
                        if (name == null || (obj2.GetValue(FrameworkElement.NameProperty) as string) == name)
                        {
                            return obj2;
                        }
                    }
                }

                // Only UIElement content is searched further. Its result, null included, is
                // returned directly.
                if (obj2 != null)
                {
                    if (obj2 is UIElement)
                    {
                        return FindVisualChild(obj2, targettype, name);
                    }
                }

            }

            return null;
        }


    }
}
