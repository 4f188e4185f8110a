/*
 * Fetches content item lists, single content items, page lists, control lists and user settings
 * from the server, and uploads content items to it. Each read builds a query string and calls
 * ReadXMLFromURL with a Received* callback and userdata. The callback checks the status and queues
 * a Process* handler on StaticDispatcher. That handler first tries to read the reply as a
 * RequestError, then parses it with XamlReader, validates it and raises a Fire* event. The fields
 * m_PendingContentItemLists and m_PendingUserSettings mark list and settings requests as in flight
 * until a successful response, and failed list and settings reads are rescheduled after
 * NORMAL_RETRY_INTERVAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Browser;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Text;
using System.IO;
using Valrotia.DataHubWebView.Diagnostics;
using System.Windows.Threading;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection
    {
        #region Data Getters

        #region ContentItemList
        /// <summary>
        /// Reads the content item list.
        /// </summary>
        /// <param name="contentItemType">Type of the content item.</param>
        /// <param name="filter">The filter.</param>
        public void ReadContentItemList(ContentItemType contentItemType, string filter)
        {
            // Until the secure handshake is complete and initial permissions have arrived, the
            // call is dropped without queuing anything, raising a status or sending a request;
            // nothing here retries it later.
            if (Current.IsSecureHandshakeComplete)
            {
                if (!PermissionManagement.AwaitingInitialPermissions())
                {
                    // A type is recorded as pending once even if requested repeatedly, but each
                    // call still sends its own request; the entry is removed only in
                    // ReceivedContentItemList on a successful response.
                    if (!m_PendingContentItemLists.Contains(contentItemType))
                        m_PendingContentItemLists.Add(contentItemType);

                    // Load notification
                    if (StatusChanged != null)
                    {
                        // The resource key is built from the enum name, so Image reads
                        // "STATUS_LoadingContent_Image"; the same pattern is used for every status
                        // message in this file.
                        StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContent_" + contentItemType)));
                    }

                    // Only Control and ControlAssembly lists send a platform value; every other
                    // type sends an empty one.
                    string platform = (contentItemType == ContentItemType.Control || contentItemType == ContentItemType.ControlAssembly) ? "Silverlight" : string.Empty;

                    // For Control with filter "abc" the request is
                    // "contentItemType=Control&filter=abc&platform=Silverlight"; for Image it ends
                    // in "platform=".
                    string request = string.Format("contentItemType={0}&filter={1}&platform={2}", contentItemType, filter, platform);
                    // The userdata is an object[2] holding the type and filter, which
                    // ReceivedContentItemList unpacks so a retry can resend the same filter.
                    ReadXMLFromURL("WebView/GetContentItemList.dhreq", request, ReceivedContentItemList, new object[] { contentItemType, filter }, true);
                }
            }
        }

        /// <summary>
        /// Receiveds the content item list.
        /// </summary>
        /// <param name="result">The result.</param>
        private void ReceivedContentItemList(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Process the response
            ContentItemProcessHandler processor;
            // The type and filter come only from userdata, since the HTTP callback carries no
            // other link back to the request.
            ContentItemType contentItemType;
            string filter = null;
            // Two userdata shapes are accepted: an object[2] whose first element is a
            // ContentItemType, where the filter is null if the second element is not a string, or
            // a bare ContentItemType, where the filter stays null. Anything else throws before the
            // status is examined.
            if (userdata is object[] && (userdata as object[]).Length == 2 && (userdata as object[])[0] is ContentItemType)
            {
                contentItemType = (ContentItemType)(userdata as object[])[0];
                filter = (userdata as object[])[1] as string;
            }
            else if (userdata is ContentItemType)
            {
                contentItemType = (ContentItemType)userdata;
            }
            else
                throw new Exception("Callback userdata must be ContentItemType or object[2]");

            // Control and Page lists get their own processors, seven other types share the generic
            // list processor, and any other value throws.
            switch (contentItemType)
            {
                case ContentItemType.Control:
                    processor = ProcessControlList;
                    break;
                case ContentItemType.Page:
                    processor = ProcessPageList;
                    break;
                case ContentItemType.Image:
                case ContentItemType.Media:
                case ContentItemType.Symbol:
                case ContentItemType.SymbolMap:
                case ContentItemType.ControlAssembly:
                case ContentItemType.Script:
                case ContentItemType.LanguageSupport:
                    processor = ProcessContentItemList;
                    break;
                default:
                    throw new Exception(string.Format("Unexpected ContentItemType '{0}'", contentItemType));
            }

            // Success needs status 200 and a body that is not that exact "NotFound" error text,
            // compared ignoring case; a 200 carrying that text is handled like a failure.
            if (statusCode == HttpStatusCode.OK && !result.Equals("The remote server returned an error: NotFound.", StringComparison.InvariantCultureIgnoreCase))
            {
                // The pending entry is cleared only here, so the type stays pending through any
                // number of failed attempts and retries.
                if (m_PendingContentItemLists.Contains(contentItemType))
                    m_PendingContentItemLists.Remove(contentItemType);
                // Processing is queued on StaticDispatcher instead of running in this callback, so
                // parsing and the loaded events run on that dispatcher.
                StaticDispatcher.BeginInvoke(processor, new object[] { contentItemType, result });
            }
            else
            {
                // On failure a warning is traced, ReReadContentItemList is scheduled after
                // NORMAL_RETRY_INTERVAL with the same type and filter, and m_ContentListRequested
                // is raised if anything is subscribed.
                Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + contentItemType) + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"), true);
                StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithContentItemTypeAndFilterArguments(ReReadContentItemList), contentItemType, filter);
                if (m_ContentListRequested != null)
                    m_ContentListRequested(this, new EventArgs());
            }
        }

        /// <summary>
        /// Processes the content item list.
        /// </summary>
        /// <param name="contentItemType">Type of the content item.</param>
        /// <param name="result">The result.</param>
        private void ProcessContentItemList(ContentItemType contentItemType, string result)
        {
            // ex is still null when FireContentItemListLoaded is called, so the event only ever
            // receives a null exception from this method.
            ContentItemList content = null;
            Exception ex = null;
            // An empty or null reply reports an error and returns without raising any event.
            if (string.IsNullOrEmpty(result))
            {
                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType));
                return;
            }

            try
            {
                // A non-null RequestError means the server sent an error document; it is reported
                // as info and no event is raised. Exceptions from this step or from parsing go to
                // the catch below.
                RequestError serviceError = SerializationHelper.DeserializeObject<RequestError>(result);
                if (serviceError != null)
                {
                    SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType), serviceError.Message));
                }
                else
                {
                    // Parse the raw XML into a ContentItemList
                    content = (ContentItemList)XamlReader.Parse(result);

                    // The parsed list has three outcomes: null is reported as not available, a
                    // ContentType differing from the requested type throws into the catch, and
                    // otherwise the user is checked.
                    if (null == content)
                        SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + contentItemType));
                    else if (content.ContentType != contentItemType)
                        throw new Exception(string.Format("ContentType mismatch: expected '{0}'; actual '{1}'.", contentItemType, content.ContentType));
                    else
                    {
                        bool verifyUser = true;
                        // LanguageSupport lists skip the user check; every other type must name
                        // FullUsername, compared ignoring case, or the mismatch throws into the
                        // catch and no event is raised.
                        if (ContentItemType.LanguageSupport == contentItemType)
                        {
                            verifyUser = false;
                        }

                        if (verifyUser && !content.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
                            throw new Exception(string.Format("User mismatch: expected '{0}'; actual '{1}'.", FullUsername, content.User));

                        // The success status and event are reached only after the parse, type and
                        // user checks all pass.
                        SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + contentItemType));
                        FireContentItemListLoaded(contentItemType, content, ex);
                    }
                }
            }
            catch (Exception exception)
            {
                ex = exception;
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType), exception.Message));
            }
        }
        #endregion // ContentItemList

        #region ContentItem (e.g. Image, Media, Symbol, etc)


        /// <summary>
        /// Reads the content item btytes.
        /// </summary>
        /// <param name="contentItemType">Type of the content item.</param>
        /// <param name="fileName">Name of the file.</param>
        public void ReadContentItem(ContentItemType contentItemType, string fileName)
        {
            // For Image and "a.png" the request is "contentItemType=Image&file=a.png"; the bare
            // type is passed as userdata because ReceivedContentItem accepts only that shape.
            string request = string.Format("contentItemType={0}&file={1}", contentItemType, fileName);
            ReadXMLFromURL("WebView/GetContentItem.dhreq", request, ReceivedContentItem, contentItemType, true);
        }

        /// <summary>
        /// Receiveds the content item bytes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="result">The result.</param>
        /// <param name="statusCode">The Status code of the Response</param>
        /// <param name="userdata">The userdata.</param>
        private void ReceivedContentItem(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Process the response
            ContentItemType contentItemType;
            ContentItemProcessHandler processor;
            // Unlike the list callback, an object[] is rejected here; ProcessContentItem is the
            // only processor.
            if (userdata is ContentItemType)
            {
                contentItemType = (ContentItemType)userdata;
                processor = ProcessContentItem;
            }
            else
                throw new Exception("Callback userdata must be ContentItemType");

            // A non-OK status only traces a warning. No retry is scheduled, no pending state is
            // kept and no event is raised, so callers receive nothing for that request.
            if (statusCode == HttpStatusCode.OK)
                StaticDispatcher.BeginInvoke(processor, new object[] { contentItemType, result });
            else
                Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + contentItemType) + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"), true);
        }

        /// <summary>
        /// Processes the content item bytes.
        /// </summary>
        /// <param name="contentItemType">Name of contentItem</param>
        /// <param name="result">XML result from Service (ContentItemFileInfo)</param>
        private void ProcessContentItem(ContentItemType contentItemType, string result)
        {
            // An empty reply is reported and ends processing without an event.
            if (string.IsNullOrEmpty(result))
            {
                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()));
                return;
            }

            ContentItemFileInfo content = null;
            Exception ex = null;
            try
            {
                // A server error document is reported as info by formatting the "FailedEmpty" text
                // with the server's message.
                RequestError serviceError = SerializationHelper.DeserializeObject<RequestError>(result);
                if (serviceError != null)
                {
                    SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()), serviceError.Message));
                }
                else
                {
                    // If the root element is not a ContentItemFileInfo, the cast throws and the
                    // catch reports it; there is no user or type check on a single item, unlike
                    // the list processors.
                    content = (ContentItemFileInfo)XamlReader.Parse(result);
                    if (content != null)
                    {
                        // ex is still null here, so FireContentItemLoaded receives the item with
                        // no exception.
                        FireContentItemLoaded(contentItemType, content, ex);
                    }
                    else
                        SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()));
                }
            }
            catch (Exception exception)
            {
                ex = exception;
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType.ToString()), exception.Message));
            }

        }
        #endregion // ContentItem

        #region ContentItem (Upload: e.g. Image, Media, Symbol, etc)

        /// <summary>
        /// Uploads the content item.
        /// </summary>
        /// <param name="contentItemType">Type of the content item.</param>
        /// <param name="contentFolder">The content folder.</param>
        /// <param name="folder">The folder path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="data">The data.</param>
        public void UploadContentItem(ContentItemType contentItemType, ContentFolder contentFolder, string folder, string fileName, string data)
        {
            string url = null;
            Uri requestUri;
            
            // A null URL ends the upload silently, before any prefix registration or request is
            // made.
            url = CreateDynamicURL_worker("WebView/UploadContentItem.dhreq");

            if (url == null)
                return;

            requestUri = new Uri(url);
            // Registering the client HTTP stack for both schemes makes the WebClient below use it;
            // the finally block restores the browser stack.
            WebRequest.RegisterPrefix("http://", WebRequestCreator.ClientHttp);
            WebRequest.RegisterPrefix("https://", WebRequestCreator.ClientHttp);

            try
            {
                // Credentials are cleared, so the request is authenticated only by the headers
                // that AddSessionAndSecurityHeaders adds.
                WebClient client = new WebClient();
                client.Encoding = System.Text.Encoding.UTF8;
                client.UseDefaultCredentials = false;
                client.Credentials = null;
                AddSessionAndSecurityHeaders(client);
                // The folder, file name and data are URL-encoded, so an ampersand or equals sign
                // in them stays inside its own form field.
                byte[] payload = System.Text.Encoding.UTF8.GetBytes(string.Format("contentItemType={0}&contentfolder={1}&folder={2}&file={3}&data={4}", contentItemType, contentFolder, HttpUtility.UrlEncode(folder), HttpUtility.UrlEncode(fileName), HttpUtility.UrlEncode(data)));
                client.Headers["Content-Type"] = "application/x-www-form-urlencoded";
                client.Headers["Content-Length"] = payload.Length.ToString();
                // The body is written only once the write stream opens. A failed open happens
                // after this method has returned, so it is reported from the handler itself.
                client.OpenWriteCompleted += (openWriteSender, openWrite_e) =>
                {
                    // A failed or cancelled open is reported here with the error text, or with
                    // "Cancelled" if there is no error, and nothing is written.
                    if (openWrite_e.Cancelled || openWrite_e.Error != null)
                    {
                        string message = openWrite_e.Error != null ? openWrite_e.Error.Message : "Cancelled";
                        Trace.TraceError(message, true);
                        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), message));
                        return;
                    }
                    // Closing the stream sends the body and reads the server's reply; a failed
                    // upload throws there and is reported here.
                    try
                    {
                        // The using block disposes the stream even if Write throws, and the catch
                        // reports that failure.
                        using (Stream wstream = openWrite_e.Result)
                        {
                            wstream.Write(payload, 0, payload.Length);
                            wstream.Close();
                        }
                    }
                    catch (Exception closeException)
                    {
                        Trace.TraceError(closeException.Message, true);
                        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), closeException.Message));
                    }
                };
                // This call only starts the request. The finally block restores the browser HTTP
                // stack as soon as it returns, before the write stream has opened.
                client.OpenWriteAsync(requestUri, "POST", client);
            }
            catch (Exception exception)
            {
                // The catch covers only failures while building the client, setting headers or
                // starting the request; later failures are reported inside the handler.
                Trace.TraceError(exception.Message, true);
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), exception.Message));
            }
            finally
            {
                WebRequest.RegisterPrefix("http://", WebRequestCreator.BrowserHttp);
                WebRequest.RegisterPrefix("https://", WebRequestCreator.BrowserHttp);
            }
        }
        #endregion // ContentItem

        #region PageList

        /// <summary>
        /// Processes the page list.
        /// </summary>
        /// <param name="contentItemType">Type of Content.</param>
        /// <param name="result">The result XML.</param>
        private void ProcessPageList(ContentItemType contentItemType, string result)
        {
            // The contentItemType argument is not read; all messages use the Page keys.
            PageList pages = null;
            Exception ex = null;
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // A server error document is reported as info and no pages event is raised.
                    RequestError serviceError = SerializationHelper.DeserializeObject<RequestError>(result);
                    if (serviceError != null)
                    {
                        SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()), serviceError.Message));
                    }
                    else
                    {
                        pages = (PageList)XamlReader.Parse(result);
                        if (null != pages)
                        {
                            // A user mismatch is reported as an error directly, without an
                            // exception, so FirePagesLoaded runs only when the list names
                            // FullUsername, compared ignoring case.
                            if (pages.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
                            {
                                SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + ContentItemType.Page.ToString()));
                                FirePagesLoaded(pages, ex);
                            }
                            else
                                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()));
                        }
                        else
                            SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + ContentItemType.Page.ToString()));
                    }
                }
                catch (Exception exception)
                {
                    // Parse or cast failures are caught and reported with the exception text; no
                    // event is raised.
                    ex = exception;
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()), exception.Message));
                }
            }
            else
            {
                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Page.ToString()));
            }
        }
        #endregion // Pages

        #region ControlList

        /// <summary>
        /// Processes the control list.
        /// </summary>
        /// <param name="contentItemType">Type of Content.</param>
        /// <param name="result">The result XML.</param>
        private void ProcessControlList(ContentItemType contentItemType, string result)
        {
            ControlList controls = null;
            Exception ex = null;
            // As with pages, the type argument is not read; all messages use the Control keys.
            if (string.IsNullOrEmpty(result))
            {
                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Control.ToString()));
            }
            else
            {
                try
                {
                    RequestError serviceError = SerializationHelper.DeserializeObject<RequestError>(result);
                    if (serviceError != null)
                    {
                        SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()), serviceError.Message));
                    }
                    else
                    {
                        // A root element that is not a ControlList makes the cast throw into the
                        // catch below.
                        controls = (ControlList)XamlReader.Parse(result);
                        if (null != controls)
                        {
                            // FireControlListLoaded runs only when the list names FullUsername,
                            // compared ignoring case; a mismatch is reported as an error.
                            if (controls.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
                            {
                                SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + ContentItemType.Control.ToString()));
                                FireControlListLoaded(controls, ex);
                            }
                            else
                                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()));
                        }
                        else
                            SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Control.ToString()));
                    }
                }
                catch (Exception exception)
                {
                    ex = exception;
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()), exception.Message));
                }
            }
        }
        #endregion

        #region UserSettings

        /// <summary>
        /// Gets a value indicating whether [awaiting user settings].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [awaiting user settings]; otherwise, <c>false</c>.
        /// </returns>
        public bool AwaitingUserSettings()
        {
            // The flag is true from a ReadUserSettings call that passes its checks until a
            // successful response arrives, and stays true through retries.
            return m_PendingUserSettings;
        }

        /// <summary>
        /// Reads the user settings.
        /// </summary>
        public void ReadUserSettings()
        {
            // Uses the same handshake and permission gate as ReadContentItemList; the flag is set
            // before the request goes out.
            if (Current.IsSecureHandshakeComplete && !PermissionManagement.AwaitingInitialPermissions())
            {
                m_PendingUserSettings = true;

                // A null request sends no query parameters and a null userdata, since
                // ReceivedUserSettings does not read userdata.
                string request = null;
                ReadXMLFromURL("WebView/GetUserSettings.dhreq", request, ReceivedUserSettings, null, true);
            }
        }

        /// <summary>
        /// Receiveds the user settings.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="result">The result.</param>
        /// <param name="statusCode">The status code.</param>
        /// <param name="userdata">The userdata.</param>
        private void ReceivedUserSettings(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            UserSettingProcessHandler processor = new UserSettingProcessHandler(ProcessUserSettings);
            // Success uses the same test as the content list callback: status 200 and a body that
            // is not the "NotFound" error text.
            if (statusCode == HttpStatusCode.OK && !result.Equals("The remote server returned an error: NotFound.", StringComparison.InvariantCultureIgnoreCase))
            {
                // The pending flag is cleared before ProcessUserSettings is queued on the
                // dispatcher.
                m_PendingUserSettings = false;
                StaticDispatcher.BeginInvoke(processor, new object[] { result });
            }
            else
            {
                Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsNA") + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"), true);
                // The retry calls ReadUserSettings again, which re-checks the handshake and
                // permissions; if they no longer hold, nothing is sent and the flag stays true.
                StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(ReadUserSettings), new object[0]);
            }
        }

     
        #endregion // UserSettings

        #endregion // Data Getters

    }
}
