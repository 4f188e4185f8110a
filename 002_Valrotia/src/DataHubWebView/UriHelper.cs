using System;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Browser;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{    
    /// <summary>
    /// Provides support for handling target redirection (shadowing)
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// Relative strings are resolved against the web server root reported by the root visual.
        /// This assumes the root visual implements IApplication, or the relative branch fails on a
        /// null application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Uri CreateUri(string uri)
        {
            var application = Application.Current?.MainWindow?.Content as IApplication;
            Uri result = new Uri(uri, UriKind.RelativeOrAbsolute);
            if (!result.IsAbsoluteUri)
            {
                result = new Uri(application.GetWebServerRootUri(), uri);
            }

            return result;
        }

        /// <summary>
        /// Returns the protocol from a given URI string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProtocolFromUriString(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                var m = Regex.Match(uri, @"^([a-zA-Z0-9_]+):(?://)?(.*)");
                // Groups.Count is the number of groups in the pattern, not the number matched. A
                // failed match still passes this test and returns the empty Value of group 1, so
                // input without a scheme gives "".
                if (m.Groups.Count > 1)
                {
                    return m.Groups[1].Value;
                }

                return string.Empty;
            }

            // Null and empty input give null, while a non-empty string without a scheme gives "".
            // Callers can tell missing input from a missing scheme this way.
            return null;
        }

        /// <summary>
        /// Returns the file extension from a given URI string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileExtFromUriString(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            // A dot counts only when it lies after the last slash. "a.b/c" has no extension, and
            // "a/c.xml" gives "xml". When both are absent, -1 <= -1 also returns null.
            if (uri.LastIndexOf(".") <= uri.LastIndexOf("/"))
            {
                return null;
            }

            return uri.Substring(uri.LastIndexOf(".") + 1);
        }

        /// <summary>
        /// Returns the file name without extension from a given uri string
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileNameFromUriString(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            // With no slash the whole string counts as the file name. The extension is kept,
            // despite the summary.
            if (uri.LastIndexOf("/") < 0)
            {
                return uri;
            }

            return uri.Substring(uri.LastIndexOf("/") + 1);
        }


        /// <summary>
        /// Trims the protocol and file extension within a given URI string.
        /// i.e. file://a1.b2.c3.d4.html becomes a1.b2.c3.d4
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TrimProtocolAndFileExtFromUriString(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            var m = Regex.Match(uri, @"^([a-zA-Z0-9_]+):(?://)?(.*)");
            var protocol = m.Groups.Count > 1 ? m.Groups[1].Value : string.Empty;
            string trimmed;
            // On a failed match group 2 is unusable, so trimmed stays null and the fallback below
            // applies.
            if (m.Success && m.Groups.Count > 2)
            {
                trimmed = m.Groups[2].Value;
            }
            else
            {
                trimmed = null;
            }

            if (trimmed == null)
            {
                if (!string.IsNullOrEmpty(protocol))
                {
                    // This is only reached when the match failed. Because a failed match leaves
                    // protocol empty, in practice this branch falls through to using the whole
                    // string.
                    trimmed = uri.Substring(protocol.Length + 1);
                }
                else
                {
                    trimmed = uri;
                }
            }

            string fileExt = GetFileExtFromUriString(trimmed);
            if (!string.IsNullOrEmpty(fileExt))
            {
                trimmed = trimmed.Substring(0, trimmed.Length - (fileExt.Length + 1));
            }

            return trimmed;
        }


        /// <summary>
        /// Returns a URI string in the format of {protocol}:{uri}.{fileExt}
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string WrapUriString(string protocol, string uri, string fileExt)
        {
            // This is the inverse of the two trims above. Null or empty protocol and extension are
            // left out, so ("", "a/b", "xml") gives "a/b.xml".
            return (string.IsNullOrEmpty(protocol) ? string.Empty : protocol + ":") + uri + (string.IsNullOrEmpty(fileExt) ? string.Empty : "." + fileExt);
        }

         /// <summary>
         /// Given a target URI, resolve it via provided list of other URIs.
         /// The target URI will be replaced with the *closest* match up of target URI with strings in target list if
         ///  * target URI is a fully qualified target URI, and existing in the target list, or
         ///  * the target URI contains parts of the fully qualified target URI.
         /// <param name="target">The target URI; this may include protocol and file extension</param>
         /// <param name="targetList">The list of target URIs that are relative to the site root; e.g. /Content/Common/Demo/Dialog/TestDialog.xml</param>
         /// <param name="allowPartial">When set to true, it is ok to use URI with partial path; 
         /// If relative match is not found with the full target URI, we will break the target URI into pieces 
         /// (split by '/'), and then use the remaining parts of the target URI with exact file name match up.
         /// e.g if 
         ///  * The target URI in target list is 'Content/Common/Demo/Dialog/TestDialog.xml', and 
         ///  * Let's say the target URI is 'Common/Dialog/TestDialog'.
         ///    We will first breaks the target URI into 'Common' and 'Dialog/TestDialog'. 
         ///    Then, 'Dialog/TestDialog' will be a relative match to a string in target URIs.
         /// </param>
        /// <returns>A string containing the resolved target.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ResolveTargetUri(string target, IList<string> targetList, bool allowPartial = false)
        {
            // When auto resolution is off, the target is returned as given, even if null or absent
            // from the list.
            if (!AppHelper.GetApplication().IsAutoResolveUrisEnabled())
            {
                return target;
            }

            if (string.IsNullOrEmpty(target))
            {
                return null;
            }

            // First, check if the target name is fully qualified..
            foreach (string uri in targetList)
            {
                // An exact match is case-insensitive but compares the raw strings, protocol and
                // extension included. It returns the list entry's own casing.
                if (string.Equals(uri, target, StringComparison.OrdinalIgnoreCase))
                {
                    return uri;
                }
            }

            // Without partial matching, anything not listed exactly resolves to null rather than
            // to the input.
            if (!allowPartial)
            {
                return null;
            }

            // It is not fully qualified. We will try to resolve if target name is specified with partial path.
            string targetProtocol = UriHelper.GetProtocolFromUriString(target);
            // Protocol and extension are taken before trimming. They are only used to filter
            // candidates, not to match the path.
            string targetFileExt = UriHelper.GetFileExtFromUriString(target);

            target = UriHelper.TrimProtocolAndFileExtFromUriString(target);
            string resolvedTarget = null;
            int i = -1;
            // Each pass drops the leading segment of target up to its first '/'. For example,
            // "Common/Dialog/TestDialog" becomes "Dialog/TestDialog" and then "TestDialog". The
            // loop stops at the first hit or when no '/' is left.
            do
            {
                if (string.IsNullOrWhiteSpace(target))
                {
                    break;
                }

                foreach (string uri in targetList)
                {
                    if (uri == null)
                    {
                        continue;
                    }

                    // These are recomputed per entry on every pass. The list is not preprocessed,
                    // so cost grows with list size times path depth.
                    string uriProtocol = UriHelper.GetProtocolFromUriString(uri);
                    string uriFileExt = UriHelper.GetFileExtFromUriString(uri);
                    string uriWithoutProtocolAndFileExt = UriHelper.TrimProtocolAndFileExtFromUriString(uri);

                    // We ignore case where target does not specify the protocol, or file extension
                    // We only do prefix comparision when target does specify the protocol/file extension
                    bool samePrefix = string.IsNullOrEmpty(targetProtocol) || string.IsNullOrEmpty(uriProtocol)
                        || string.Equals(targetProtocol, uriProtocol, StringComparison.OrdinalIgnoreCase);
                    // A missing protocol or extension on either side counts as compatible. Only
                    // two present values that differ exclude an entry.
                    bool sameSuffix = string.IsNullOrEmpty(targetFileExt) || string.IsNullOrEmpty(uriFileExt)
                        || string.Equals(targetFileExt, uriFileExt, StringComparison.OrdinalIgnoreCase);
                    // This is a suffix match on the trimmed text, not on whole segments.
                    // "TestDialog" also matches ".../MyTestDialog". The first list entry that
                    // matches wins, so list order decides ties.
                    if (samePrefix && sameSuffix && uriWithoutProtocolAndFileExt.EndsWith(target, StringComparison.OrdinalIgnoreCase))
                    {
                        // The entry is rebuilt from its own protocol and extension. The result
                        // therefore takes the listed form, not the target's.
                        resolvedTarget = UriHelper.WrapUriString(uriProtocol, uriWithoutProtocolAndFileExt, uriFileExt);
                        break;
                    }
                }

                if (resolvedTarget == null)
                {
                    i = target.IndexOf("/");
                    if (i >= 0)
                    {
                        target = target.Substring(i + 1);
                    }
                }
            }
            while (resolvedTarget == null && i >= 0);

            // This is null when no suffix of the target matched any entry.
            return resolvedTarget;
        }

        /// <summary>
        /// Replaces target with a shadowed uri from the "Content/Common" or "Content/Organizations" folder to "/".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetShadowedUriString(string target)
        {
            // The "Organizations" branch consumes the single organization folder name that
            // follows "Organizations/", up to the next '/'.
            string pattern = Literals.Deployment.RegExPatterns.ContentCommonOrContentOrganization;
            if (target != null)
            {
                // Only a prefix is replaced, and at most once because of the '^' anchor. Paths not
                // starting with /Content/ are returned unchanged.
                return Regex.Replace(target, pattern, "/");
            }

            return target;
        }

    }
}
