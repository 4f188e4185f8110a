/*
 * Extension methods for walking WPF element trees. FindElementsInHostCoordinates hit-tests a
 * subtree at a point given relative to the application root and returns the hit elements with
 * their ancestors. TryFindParent climbs the tree through GetParentObject, which prefers the
 * logical parent and falls back to the visual parent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    public static class VisualTreeHelperExt
    {
        /// <summary>
        /// The elements of the subtree under a point given in the coordinates of the application's
        /// root visual (Silverlight's VisualTreeHelper.FindElementsInHostCoordinates): each element
        /// hit and its ancestors up to the subtree, topmost first.
        /// </summary>
        public static IList<UIElement> FindElementsInHostCoordinates(this UIElement subtree, Point hostPoint)
        {
            UIElement root = AppHelper.GetApplication() as UIElement;
            // Translates the point from root coordinates into subtree coordinates; with no root
            // element, or when the subtree is the root, the point is used as given.
            Point point = (root == null || root == subtree) ? hostPoint : root.TranslatePoint(hostPoint, subtree);
            var hits = new List<UIElement>();
            // The null filter lets every visual be tested. The callback climbs from each hit up to
            // the subtree, adding each UIElement once, and returns Continue so all overlapping
            // hits are collected, not just the top one.
            VisualTreeHelper.HitTest(subtree, null, result =>
            {
                for (DependencyObject d = result.VisualHit; d != null; d = VisualTreeHelper.GetParent(d))
                {
                    UIElement element = d as UIElement;
                    if (element != null && !hits.Contains(element))
                        hits.Add(element);
                    if (d == subtree)
                        break;
                }
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(point));
            return hits;
        }

        /// <summary>
        /// A recursive climb that matches the exact runtime type only, so a subclass of parentType
        /// is passed over; returns null when the top of the tree is reached.
        /// </summary>
        public static DependencyObject TryFindParent(this DependencyObject child, Type parentType)
        {
            DependencyObject dpParent = GetParentObject(child);

            if (dpParent == null)
            {
                return null;
            }

            if (dpParent.GetType() == parentType)
            {
                return dpParent;
            }

            return dpParent.TryFindParent(parentType);
        }

        /// <summary>
        /// A ContentElement uses its content parent, then its logical parent, and never the visual
        /// tree. A FrameworkElement with no logical parent, or any other element, falls back to
        /// VisualTreeHelper.GetParent.
        /// </summary>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            // Handle ContentElement
            if (child is ContentElement)
            {
                DependencyObject dpParent = ContentOperations.GetParent(child as ContentElement);

                if (dpParent != null)
                {
                    return dpParent;
                }

                FrameworkContentElement fce = child as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            // Handle `FrameworkElement`
            FrameworkElement fe = child as FrameworkElement;

            if (fe != null)
            {
                DependencyObject dpParent = fe.Parent;

                if (dpParent != null)
                {
                    return dpParent;
                }
            }

            // Handle 2D and 3D visual, for other Visual-derived elements
            return VisualTreeHelper.GetParent(child);
        }
    }
}
