/*
 * Resource manager for TextStrings that sends names in a fixed static list straight to the
 * standard lookup, skipping the per-culture dictionaries; every other name counts as localizable.
 */
using System.Resources;
using System.Collections.Generic;
using System;

namespace DataHubWebViewResources.Resources
{
  public class MyTextStringsResourceManager : MyResourceManager
  {
    public MyTextStringsResourceManager() : base(typeof(TextStrings))
    {
    }

    static MyTextStringsResourceManager()
    {
      m_NonLocalizedTextStrings = new List<string>();
      m_NonLocalizedTextStrings.Add("CAPTION_HelpAbout");
      m_NonLocalizedTextStrings.Add("LABEL_About_CopyrightNotice");
    }

    private static IList<string> m_NonLocalizedTextStrings;

    override protected bool IsLocalizable(string name)
    {
      // The match is exact and case-sensitive.
      if (m_NonLocalizedTextStrings.Contains(name))
        return false;
      return true;
    }
  }
}
