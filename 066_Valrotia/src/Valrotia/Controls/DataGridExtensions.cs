/*
 * Searches depth-first under a dependency object for the first element that matches an optional
 * type and an optional name, where null for either matches anything. It walks visual children
 * first. If nothing matches and the start object is a ContentControl, it then checks that
 * control's Content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.Controls
{
    public static class DataGridExtensions
    {
        public static DependencyObject FindVisualChild(DependencyObject obj, Type targettype, string name)
        {
            // Each child is tested before its own subtree, so a matching child wins over its
            // descendants, and an earlier sibling's whole subtree is searched before later
            // siblings.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject dd = VisualTreeHelper.GetChild(obj, i);
                if (dd != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(dd))
                    {
                        if (name == null || (dd.GetValue(FrameworkElement.NameProperty) as string) == name)
                        {
                            return dd;
                        }
                    }
                    DependencyObject d = FindVisualChild(dd, targettype, name);
                    if (d != null) return d;
                }

            }

            // Content that is not yet in the visual tree is reached only through this
            // ContentControl fallback.
            if (!(obj is ContentControl))
            {
                return null;
            }

            DependencyObject obj2 = obj.GetValue(ContentControl.ContentProperty) as DependencyObject;
            if (obj2 != null)
            {
                if (targettype == null || targettype.IsInstanceOfType(obj2))
                {
                    if (name != null)
                    {
                        if ((obj2.GetValue(FrameworkElement.NameProperty) as string) == name)
                        {
                            return obj2;
                        }
                    }
                    else
                    {
                        return obj2;
                    }

                }
                if (obj2 is UIElement)
                {
                    // The recursive result is returned even when it is null, so no other path is
                    // tried after this one.
                    return FindVisualChild(obj2, targettype, name);
                }
            }
            return null;
        }
    }
}
