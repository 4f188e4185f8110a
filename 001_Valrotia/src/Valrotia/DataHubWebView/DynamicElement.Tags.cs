using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

using ICSharpCode.SharpZipLib.Zip;


using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;

using Valrotia.DataHubWebView.Literals;

using Scripting.SSharp.Runtime;
using System.Security.Cryptography;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents a dynamically loadable element of the user interface.
    /// </summary>
    public partial class DynamicElement : PageElement, IDisposable
    {
        /// <summary>
        /// Strongly-typed request state.
        /// </summary>
        public class RequestState
        {
            // Add a StringBuilder to the RequestState.
            public StringBuilder requestData;
            // Add a buffer to the RequestState.
            public byte[] BufferRead;
            // Set the Request to the RequestState.
            public HttpWebRequest request;
            // Add a HttpWebResponse to the RequestState.
            public HttpWebResponse response;
            // Add a Stream to the RequestState.
            public Stream streamResponse;
            // Owning DynamicElement.
            public DynamicElement owner;
        }

        #region Tag Support

        /// <summary>
        /// Returns a list of tags that match the tag(s) specified.
        /// </summary>
        /// <remarks>
        /// The input is expected to be composed of 1 or more tags,
        /// where each tag is delimited by either a space or a comma.
        /// 
        /// The criteria (options) of "participation" is as follows:
        ///    Equals   = tag exactly matches one of the specified tags
        ///               (delimited by spaces or commas); Any is the same
        ///    MatchAll = as Equals, but nothing matches unless every specified tag does
        ///    StartsWith = tag begins with any of the tags specified
        ///               (i.e. tag.StartsWith("tagA") || tag.StartsWith("tagB"))
        ///    EndsWith = tag ends with any of the specified tags
        ///               (i.e. tag.EndsWith("tagA") || tag.EndsWith("tagB"))
        ///    Contains = tag contains any of the tags specified 
        ///               (i.e. tag.Contains("tagA") || tag.Contains("tagB"))
        ///    Regex    = tag matches any of the tags specified *as RegEx expressions* 
        ///               (i.e. Regex.Match(tag, "tagA") || Regex.Match(tag, "tagB"))
        /// </remarks>
        /// <param name="tags">Collection of 1 or more tags, separated by spaces and/or commas.</param>
        /// <param name="option">Filtering criteria.</param>
        /// <returns>A list of tags that match the tag(s) specified, as a <see cref="List{string}"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override IList<string> GetMatchingTags(string tags, TagQueryOptions option)
        {
            IList<string> matching = new List<string>();
            // This is a fresh copy split from the "Tags" parameter, so the element's stored tags
            // are not changed by this method.
            IList<string> ignored = GetTagsAsList();

            // With no tags on the element, the query string is never split or compiled, so a
            // malformed Regex query returns an empty list here instead of throwing.
            if (ignored.Count > 0)
            {
                string[] toMatch = SplitTags(tags);

                for (int i = 0; i < toMatch.Length; ++i)
                {
                    string tagToMatch = toMatch[i];

                    switch (option)
                    {
                        case TagQueryOptions.Equals:
                        case TagQueryOptions.Any:
                        case TagQueryOptions.MatchAll:
                            // Union with the results so far keeps each element tag at most once,
                            // even when several query terms match it. Each pass rebuilds the list,
                            // and earlier matches come after the newer ones.
                            matching = ignored.Where(t => t.Equals(tagToMatch, StringComparison.OrdinalIgnoreCase)).Union(matching).ToList();
                            break;

                        case TagQueryOptions.StartsWith:
                            matching = ignored.Where(t => t.StartsWith(tagToMatch, StringComparison.OrdinalIgnoreCase)).Union(matching).ToList();
                            break;

                        case TagQueryOptions.EndsWith:
                            matching = ignored.Where(t => t.EndsWith(tagToMatch, StringComparison.OrdinalIgnoreCase)).Union(matching).ToList();
                            break;

                        case TagQueryOptions.Contains:
                            matching = ignored.Where(t => t.IndexOf(tagToMatch, StringComparison.OrdinalIgnoreCase) >= 0).Union(matching).ToList();
                            break;

                        case TagQueryOptions.Regex:
                            try
                            {
                                // The pattern is anchored on both ends, so a Regex query must
                                // match the whole tag, not just part of it. For example, "pump"
                                // matches "Pump" only if the tag is exactly that word, while
                                // "pump.*" also matches "Pump_12". Regex matching here is
                                // case-sensitive, unlike the other options, because no IgnoreCase
                                // flag is passed.
                                string pattern = string.Format("^({0}$)", tagToMatch);
                                Regex regex = new Regex(pattern, RegexOptions.Singleline);
                                matching = ignored.Where(t => regex.IsMatch(t)).Union(matching).ToList();
                            }
                            catch (ArgumentException ex)
                            {
                                // An invalid pattern from a script is rethrown as a user
                                // exception, so the script author sees the parse message instead
                                // of a raw ArgumentException.
                                throw new ScriptHelperUserException(ex.Message, ex);
                            }
                            break;
                    }
                }
                // Every specified tag must be one of the element's tags.
                if (option == TagQueryOptions.MatchAll && toMatch.Any(t => !matching.Contains(t, StringComparer.OrdinalIgnoreCase)))
                {
                    matching.Clear();
                }
            }

            return matching;
        }

        /// <summary>
        /// Determines whether or not the specified tag(s) conform to valid tag composition rules.
        /// </summary>
        /// <remarks>
        /// Valid tags consist of letters, digits (exclusively in the middle or end of the string), and may ONLY contain
        /// commas, spaces and underscores.
        /// </remarks>
        /// <param name="tags">Tags to validate.</param>
        /// <returns>true if at least one tag is given and all tags are valid, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTagsValid(string tags)
        {
            string[] subTags = SplitTags(tags);

            // Input that is null, empty, or only commas and spaces yields no tags and is reported
            // as invalid.
            if (subTags.Length == 0)
            {
                return false;
            }

            foreach (string subTag in subTags)
            {
                if (!m_TagValidator.IsMatch(subTag))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Apply a tag or tags to the element
        /// </summary>
        /// <param name="tags">A tag (or tags) to apply to the object as a <see cref="System.String"/>.</param>
        /// <remarks>
        /// This method is a snippet callable method.
        /// Tags are separated by comma-delimiters and no duplicates are permitted.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override void AddTags(string tags)
        {
            Regex validator = new Regex(VALID_TAG_PATTERN, RegexOptions.Singleline);

            IList<string> currentTags = GetTagsAsList();
            string[] newTags = SplitTags(tags);

            for (int i = 0; i < newTags.Length; ++i)
            {
                string tag = newTags[i];

                // Validate syntax!

                if (!validator.IsMatch(tag))
                {
                    string explanationMessage = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_ValidTagSyntaxExplanation");
                    throw new ScriptHelperUserException(string.Format("Invalid tag '{0}'. {1}", tag, explanationMessage));
                }
                // Duplicate checks ignore case, and they cover tags added earlier in this same
                // call. For example, "Alarm,alarm" stores only "Alarm", keeping the first spelling
                // given.
                if (currentTags.Contains(tag, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }
                currentTags.Add(tag);
            }

            SetTags(currentTags);
        }

        /// <summary>
        /// Remove a tag or tags from the element.
        /// </summary>
        /// <remarks>
        /// This method is a snippet callable method.
        /// </remarks>
        /// <param name="tags">Tags that mark elements targeted for removal, as space, or comma-delimited string.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override void RemoveTags(string tags)
        {
            // With no option given, each term is treated as an anchored regular expression. Any
            // regex metacharacter in the input therefore changes what gets removed.
            RemoveTags(tags, TagQueryOptions.Regex);
        }

        /// <summary>
        /// Remove matching tags from the element. More than one tag can be specified (comma delimited), in which case
        /// this operation is performed for each tag.
        /// </summary>
        /// <remarks>
        /// This method is a snippet callable method.
        /// </remarks>
        /// <param name="tags">Tags used to filter element tags.</param>
        /// <param name="option">Criteria to exactly match, begin with, end with or contain the specified tags</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override void RemoveTags(string tags, TagQueryOptions option)
        {
            IEnumerable<string> matchingTags = GetMatchingTags(tags, option);

            if (matchingTags.Count() > 0)
            {
                var currentTags = GetTagsAsList();

                foreach (var subTag in matchingTags)
                {
                    // Remove drops only the first equal entry, using case-sensitive comparison.
                    // This works because the matches come from the same stored list and AddTags
                    // never stores duplicates that differ only in case.
                    currentTags.Remove(subTag);
                }

                // The stored value is rewritten only when something matched, so a query that
                // matches nothing leaves the parameter as it was.
                SetTags(currentTags);
            }
        }

        /// <summary>
        /// Test for the presence of the tag(s) specified.
        /// </summary>
        /// <remarks>
        /// This method is a snippet callable method.
        /// </remarks>
        /// <param name="tags">Tags used to filter element tags.</param>
        /// <returns>true if any of the tags specified are present, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override bool HasTags(string tags)
        {
            // As with RemoveTags, the single-argument form uses Regex matching, so "a.c" tests
            // true for a tag "abc".
            return HasTags(tags, TagQueryOptions.Regex);
        }

        /// <summary>
        /// Test for the presence of tags that matches the specified, according to the requested match criteria.
        /// Returns true if a match is successful, false otherwise. The criteria (options) of "matching" is as follows:
        ///    Exact    = tag exactly matches one of the specified tags (delimited by commas)
        ///    Begins   = tag begins with any of the tags specified
        ///               (i.e. tag.StartsWith("tagA") || tag.StartsWith("tagB"))
        ///    Ends     = tag ends with any of the specified tags
        ///               (i.e. tag.EndsWith("tagA") || tag.EndsWith("tagB"))
        ///    Contains = tag contains any of the tags specified 
        ///               (i.e. tag.Contains("tagA") || tag.Contains("tagB"))
        ///    Regex    = tag matches any of the tags specified *as RegEx expressions* 
        ///               (i.e. Regex.Match(tag, "tagA") || Regex.Match(tag, "tagB"))
        /// </summary>
        /// <remarks>
        /// This method is a snippet callable method.
        /// </remarks>
        /// <param name="tags">Tags used to filter element tags.</param>
        /// <param name="option">Filtering criteria.</param>
        /// <returns>true if there are any tags that match the specified, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override bool HasTags(string tags, TagQueryOptions option)
        {
            return GetMatchingTags(tags, option).Count() > 0;
        }

        /// <summary>
        /// Split the specified tags string into its tag components.
        /// </summary>
        /// <param name="tags">Tags to split (delimited by commas and/or spaces).</param>
        /// <returns>The tags as a <code>string[]</code>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string[] SplitTags(string tags)
        {
            // Both commas and spaces separate tags, and empty pieces are dropped. For example, "a,
            // b,,c" becomes ["a", "b", "c"]. A null string gives an empty array rather than an
            // exception.
            return tags != null ? tags.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
        }

        /// <summary>
        /// Gets all of the tags on the element as a <see cref="List{string}"/>.
        /// </summary>
        /// <returns>All of the tags on the element as a <see cref="List{string}"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<string> GetTagsAsList()
        {
            if (EditableObjectConfig != null)
            {
                IPageElementParameter parameter = EditableObjectConfig.GetParameter("Tags");

                if (parameter != null && parameter.Value != null)
                {
                    // A non-string value turns into null through the "as" cast, and SplitTags then
                    // returns no tags.
                    return SplitTags(parameter.Value as string).ToList();
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Sets the tags specified on the <see cref="DynamicElement"/> as a list of tags.
        /// </summary>
        /// <param name="tags">Tags to set on the <see cref="DynamicElement"/> as a list of tags.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTags(IList<string> tags)
        {
            if (EditableObjectConfig != null)
            {
                IPageElementParameter parameter = EditableObjectConfig.GetParameter("Tags");

                // If the element has no "Tags" parameter, the new tags are silently discarded.
                if (parameter != null)
                {
                    // Tags are always written back joined by commas only, whatever separators the
                    // caller used.
                    string newValue = tags == null ? string.Empty : string.Join(",", tags);
                    parameter.Value = newValue;
                }
            }
        }

        #endregion

        /// <summary>
        /// Retrieves the instance of the <see cref="DependencyObject"/> with the ID specified.
        /// </summary>
        /// <param name="id">ID to look for.</param>
        /// <returns>The instance of the <see cref="DependencyObject"/> with the ID specified.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override DependencyObject GetObjectByID(string id)
        {
            ObservableCollection<DependencyObject> dependencyObjectsByID = LookupID(id);

            if (dependencyObjectsByID != null && dependencyObjectsByID.Count > 0)
            {
                // When several objects share the ID, only the first one in the lookup collection
                // is returned.
                return dependencyObjectsByID.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Retrieves the instances of the <see cref="DependencyObject"/> with the ID specified.
        /// </summary>
        /// <param name="id">ID to look for.</param>
        /// <returns>The instances of the <see cref="DependencyObject"/> with the ID specified.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Promote(true)]
        public override ObservableCollection<DependencyObject> GetObjectsByID(string id)
        {
            return LookupID(id);
        }

        //
        // Starts an asynchronous read of the requested Xaml and environment.
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadControlXaml(string target)
        {
            try
            {
                // Try an absolute Uri first...
                Uri requestUri = null;

                if (Uri.TryCreate(target, UriKind.Absolute, out requestUri) == false)
                {
                    var hostSource = DataHubConnection.GetApplicationHostSource();
                    requestUri = new UriBuilder(hostSource.Scheme, hostSource.Host, hostSource.Port, target).Uri;
                }

                Trace.TraceVerbose(String.Format("Loading Control Xaml from: {0}", requestUri.AbsoluteUri), true);

                AsyncReadQueue.AsyncHttpRequest(requestUri, this, new AsyncReadRequestEventHandler(this.ReadControlXaml_Callback));
            }
            catch (Exception err)
            {
                var message = string.Format("Failed to load control:\n\t• {0}\n\nException='{1}'", target, err.Message);

                Trace.TraceError(message, true);

                m_HostingApplication.RequestMessageDialog(this, message, Severity.Error);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadControlXaml_Callback(object sender, AsyncReadRequestEventArgs e)
        {
            // A null result means the read failed. The error message is passed on when one exists.
            if (e.Result == null)
            {
                onReadFailed((e.Error != null) ? e.Error.Message : "Unknown error");
                return;
            }

            // The response is decoded as UTF-8 regardless of any charset the server sends.
            string handbookXaml = new StreamReader(e.Result, Encoding.UTF8).ReadToEnd();

            onReadSucceeded(handbookXaml);
        }

        /// <summary>
        /// Clears all objects returned via the GetObject() methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearIDs()
        {
            m_IDs.Clear();
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation. 
        /// </summary>
        /// <returns>The string representation of the value of this instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} [{1}]", UniqueName, ControlId);
        }

        /// <summary>
        /// Releases any resources associated with the control
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing, so handlers are not run twice and
            // children are not disposed twice.
            if (m_DisposeAlreadyCalled)
            {
                return;
            }

            // The flag is set before any release work, so a re-entrant call made from the handlers
            // below returns immediately.
            m_DisposeAlreadyCalled = true;
            System.Threading.Interlocked.Increment(ref DynamicElementDisposed);

            // Subscribers are notified first, while the icons, configuration and child elements
            // are still intact.
            if (Disposing != null)
            {
                Disposing(this, EventArgs.Empty);
            }

            if (AdorningIcon != null)
            {
                ImageHelper.ReleaseBitmapImage(AdorningIcon, AdorningIcon.Source);
            }

            if (DataBindingIcon != null)
            {
                ImageHelper.ReleaseBitmapImage(DataBindingIcon, DataBindingIcon.Source);
            }

            foreach (IControlSupportedBehavior item in GetAllObjectsThatImplementInterface(typeof(IControlSupportedBehavior), false))
            {
                // Unsubscribing stops child behaviors from calling back into this disposed
                // element.
                item.SupportedBehaviorChanged -= new EventHandler(IControlSupportedBehavior_SupportedBehaviorChanged);
            }

            if (EditableObjectConfig != null)
            {
                EditableObjectConfig.Dispose();
            }

            // Nested child elements are disposed after this element's own resources are released.
            foreach (IDisposable disposable in this.FindAllVisualChildren<DynamicElement>(typeof(IDisposable), null, false))
            {
                disposable.Dispose();
            }

            m_IDs.Clear();
            // Shared bitmap images are released last, once the icons above have been detached.
            ImageHelper.DisposeBitmapImages();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CollectImplementedInterfaces(DependencyObject child, object data)
        {
            AddImplementedInterface(ImplementedInterfaces, typeof(IEditorThemeColors), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IHostAware), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IControlSizing), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IControlInitialization), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IControlSupportedBehavior), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IControlContainer), child);
            AddImplementedInterface(ImplementedInterfaces, typeof(IHostParameterLabel), child);

            // Returning true presumably lets the visit continue to the remaining children.
            return true;
        }

        /// <summary>
        /// Prototype LoadCompleteEventHandler.
        /// </summary>
        public delegate void LoadCompleteEventHandler(object sender, LoadCompleteEventArgs e);
    }
}
