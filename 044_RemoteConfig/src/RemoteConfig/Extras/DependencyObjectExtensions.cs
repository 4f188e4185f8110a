using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RemoteConfig.Extras {
    public static class DependencyObjectExtensions {
        //
        // Find the visual ancestor (up the tree ) of type T
        // 
        public static T FindVisualAncestor<T>(this DependencyObject obj) where T : DependencyObject {
            DependencyObject p = VisualTreeHelper.GetParent(obj.FindVisualTreeRoot());

            while (p != null) {
                if (p is T)
                    return (T)p;

                p = VisualTreeHelper.GetParent(p);
            }
            return null;
        }


        //
        // Find the visual child (down the tree) of a given type
        //
        public static T FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); ++i) {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                    return (T)child;

                T found = child.FindVisualChild<T>();
                if(found != null)   return found;
            }

            return null;
        }


        //
        // So you can do foreach(DepObj child in obj.FindVisualChildren()){}
        //
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject obj) where T : DependencyObject {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); ++i) {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                    yield return (T)child;

                foreach (T childOfChild in child.FindVisualChildren<T>())
                    yield return childOfChild;
            }
        }


        //
        // Consider abj is a control within a template
        // this function returns the visual root
        // this will return obj if it is a Visual or Visual3D, else traverse up the tree to get the enclosing template or other Visual
        //
        public static DependencyObject FindVisualTreeRoot(this DependencyObject obj) {
            DependencyObject curr = obj;
            DependencyObject prev = obj;

            while (curr != null) {
                prev = curr;

                if (curr is Visual || curr is System.Windows.Media.Media3D.Visual3D)
                    break;

                curr = LogicalTreeHelper.GetParent(curr);
            }

            return prev;
        }

    }
}
