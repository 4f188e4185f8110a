using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Reads content from the hub for the user interface.
    /// </summary>
    public static class DataHubHelper
    {
        /// <summary>
        /// Reads an image through the request queue (with the session's headers) and sets it as the
        /// member (such as "Source") of the target on the UI thread. waitUntilClear makes the read
        /// wait until no other request is outstanding.
        /// </summary>
        public static void AsyncLoadImage(object target, string member, Uri uri, bool waitUntilClear)
        {
            RememberLoadedImage(target, member, uri);
            AsyncReadQueue.AsyncHttpRequest(uri, null, target, (sender, e) =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Trace.TraceWarning(string.Format("Image '{0}' could not be read. {1}", uri, e.Error != null ? e.Error.Message : null), true);
                    return;
                }
                var bytes = new MemoryStream();
                e.Result.CopyTo(bytes);
                StaticDispatcher.BeginInvoke(new Action(() =>
                {
                    PropertyInfo property = target.GetType().GetProperty(member);
                    property.SetValue(target, ImageHelper.CreateBitmapImage(target, bytes.ToArray()), null);
                }));
            }, waitUntilClear, true);
        }

        /// <summary>
        /// Reads again every image loaded from the content item (a URL relative to the hub, as a
        /// content change notice names it, or an absolute one), so the changed content shows.
        /// </summary>
        public static void AsyncReloadImage(string contentItemUrl)
        {
            string url = DataHubConnectionController.CreateDynamicURL(contentItemUrl);
            ReloadImages(image => string.Equals(image.Uri.AbsoluteUri, url, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reads again every image loaded so far, so none shows out-of-date content.
        /// </summary>
        public static void AsyncLoadImageClearCache()
        {
            ReloadImages(image => true);
        }

        /// <summary>
        /// Asks the hub to keep a history of the point.
        /// </summary>
        public static void StartHistoryLogging(string pointName)
        {
            DataHubConnectionController.ReadXMLFromURL("WebView/StartHistoryLogging.dhreq", string.Format("point={0}", Valrotia.Helper.StringFunctions.UrlEncode(pointName)), null);
        }

        /// <summary>
        /// Reads the point's history between two times (OLE automation dates, UTC) from the hub;
        /// callback gets the reply (a HistoricalPoints document) with userdata.
        /// </summary>
        public static void QueryHistory(string pointName, double startOADateUTC, double endOADateUTC, DataHubConnectionController.XMLReadDelegate callback, object userdata)
        {
            string args = string.Format(CultureInfo.InvariantCulture, "point={0}&start={1}&end={2}", Valrotia.Helper.StringFunctions.UrlEncode(pointName), startOADateUTC, endOADateUTC);
            DataHubConnectionController.ReadXMLFromURL("WebView/QueryHistory.dhreq", args, callback, userdata);
        }

        private class LoadedImage
        {
            public WeakReference Target;
            public string Member;
            public Uri Uri;
        }

        private static readonly List<LoadedImage> s_LoadedImages = new List<LoadedImage>();

        private static void RememberLoadedImage(object target, string member, Uri uri)
        {
            lock (s_LoadedImages)
            {
                s_LoadedImages.RemoveAll(i => !i.Target.IsAlive || (i.Target.Target == target && i.Member == member));
                s_LoadedImages.Add(new LoadedImage { Target = new WeakReference(target), Member = member, Uri = uri });
            }
        }

        private static void ReloadImages(Func<LoadedImage, bool> which)
        {
            List<LoadedImage> images;
            lock (s_LoadedImages)
            {
                images = s_LoadedImages.Where(which).ToList();
            }
            foreach (LoadedImage image in images)
            {
                object target = image.Target.Target;
                if (target != null)
                {
                    AsyncLoadImage(target, image.Member, image.Uri, false);
                }
            }
        }
    }
}
