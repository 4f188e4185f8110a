/*
 * Extension helpers for restoring and focusing a window, turning an OPC UA certificate response
 * into an X509Certificate2, and searching the WPF visual tree up or down for the first element of
 * a given type.
 */
using System.Windows;
using System.Windows.Media;
using Valrotia.NancyApi.Model;
using System.Security.Cryptography.X509Certificates;
using System;

namespace RemoteConfig
{
    public static class Extensions
    {
        public static void Restore(this Window window)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.BringIntoView();
            window.Focus();
        }

        public static X509Certificate2 GetCertificate(this OpcUaCertificateResponse certResponse)
        {
            // The Base64 content is decoded to raw bytes and passed to the X509Certificate2
            // constructor; malformed Base64 throws FormatException.
            return new X509Certificate2(Convert.FromBase64String(certResponse.Certificate.Base64Content));
        }

        /// <summary>
        /// Walks up one parent at a time and returns the nearest ancestor of type T, or null at the
        /// root. The starting element itself is never tested.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject me) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(me);
            if (parent == null)
            {
                return null;
            }
            if (parent is T)
            {
                return (T)parent;
            }
            return parent.FindVisualParent<T>();
        }

        public static T FindVisualChild<T>(this DependencyObject me) where T : DependencyObject
        {
            // Depth-first search: each child is tested before its descendants, so the first match
            // in tree order wins; returns null if there is none.
            int childCount = VisualTreeHelper.GetChildrenCount(me);
            for (int childIndex = 0; childIndex < childCount; childIndex++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(me, childIndex);
                if (child is T)
                {
                    return (T)child;
                }
                child = child.FindVisualChild<T>();
                if (child != null)
                {
                    return (T)child;
                }
            }
            return null;
        }
    }
}
