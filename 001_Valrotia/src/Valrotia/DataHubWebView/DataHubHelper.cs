using System;
using System.IO;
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
    }
}
