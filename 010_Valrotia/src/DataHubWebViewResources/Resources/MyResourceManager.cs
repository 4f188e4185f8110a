/*
 * Resource manager base that first looks up localizable names in per-culture dictionaries held by
 * ResourceManagerHelper. It walks up parent cultures, then falls back to the standard
 * ResourceManager lookup. Subclasses choose which names bypass this through IsLocalizable.
 */
using System.Resources;
using Valrotia.DataHubWebView;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace DataHubWebViewResources.Resources
{
  public abstract class MyResourceManager : ResourceManager
  {
    protected abstract bool IsLocalizable(string name);
    public MyResourceManager()
      : base()
    {
    }
    public MyResourceManager(Type resourceSource)
      : base(resourceSource)
    {
    }
    public override string GetString(string name)
    {
      return GetString(name, null);
    }
    public override string GetString(string name, CultureInfo culture)
    {
      if (IsLocalizable(name))
      {
        // A null culture means the current thread's UI culture.
        var culture_tmp = (culture == null) ? Thread.CurrentThread.CurrentUICulture : culture;
        IDictionary<string, string> drd = null;
        // BaseName is compared case-insensitively to choose the Commands or TextStrings dictionary
        // set; any other base name leaves drd null, so only the fallback path runs.
        if (this.BaseName.Equals(typeof(Commands).Name, StringComparison.InvariantCultureIgnoreCase))
        {
          if (ResourceManagerHelper.DynamicResourceDictionaries_Commands.ContainsKey(culture_tmp))
            drd = ResourceManagerHelper.DynamicResourceDictionaries_Commands[culture_tmp];
        }
        else if (this.BaseName.Equals(typeof(TextStrings).Name, StringComparison.InvariantCultureIgnoreCase))
        {
          if (ResourceManagerHelper.DynamicResourceDictionaries_TextStrings.ContainsKey(culture_tmp))
            drd = ResourceManagerHelper.DynamicResourceDictionaries_TextStrings[culture_tmp];
        }
        if (drd != null && drd.ContainsKey(name))
        {
          return drd[name];
        }
        else
        {
          // With fr-CA and no dictionary hit, this recurses with fr; fr's parent is invariant, so
          // the standard lookup runs with fr. The invariant culture is its own parent, so
          // recursion also stops there.
          if (culture_tmp.Parent.Equals(CultureInfo.InvariantCulture))
            return base.GetString(name, culture);
          else
            return GetString(name, culture_tmp.Parent);
        }
      }
      else
      {
        return base.GetString(name, culture);
      }
    }
  }
}
