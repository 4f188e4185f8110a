/*
 * Resource manager for TextStrings that keeps two listed names out of the per-culture dictionary
 * lookup. The static constructor fills a shared name list once, and IsLocalizable checks
 * membership, so the base GetString sends listed names straight to the base resource lookup.
 */
using Valrotia.DataHubWebView.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Valrotia.DataHubWebView.Resources
{
    public class MyTextStringsResourceManager : MyResourceManager
    {
        private static IList<string> m_NonLocalizedTextStrings;

        public MyTextStringsResourceManager() : base(typeof(TextStrings))
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MyTextStringsResourceManager()
        {
            m_NonLocalizedTextStrings = new List<string>();
            ((ICollection<string>)m_NonLocalizedTextStrings).Add("CAPTION_HelpAbout");
            ((ICollection<string>)m_NonLocalizedTextStrings).Add("LABEL_About_CopyrightNotice");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool IsLocalizable(string name)
        {
            // Matches are exact and case-sensitive: "CAPTION_HelpAbout" returns false, while
            // "caption_helpabout" returns true.
            if (((ICollection<string>)m_NonLocalizedTextStrings).Contains(name))
            {
                return false;
            }

            return true;
        }
    }
}
