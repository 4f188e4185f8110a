/*
 * Resource manager for Commands that sends every name ending in "_Icon" straight to the standard
 * lookup, skipping per-culture dictionaries.
 */
using System.Resources;
using System;

namespace DataHubWebViewResources.Resources
{
  public class MyCommandsResourceManager : MyResourceManager
  {
    public MyCommandsResourceManager() : base(typeof(Commands))
    {
    }
    override protected bool IsLocalizable(string name)
    {
      if (name.EndsWith("_Icon"))
        return false;
      return true;
    }
  }
}
