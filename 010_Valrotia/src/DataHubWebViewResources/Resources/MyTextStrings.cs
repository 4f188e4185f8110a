/*
 * Static constructor puts a MyTextStringsResourceManager into the inherited resourceMan field,
 * unless one is already set.
 */
using System.Resources;
using Valrotia.DataHubWebView;
using System.Collections.Concurrent;

namespace DataHubWebViewResources.Resources
{
  public class MyTextStrings : TextStrings
  {
    static MyTextStrings()
    {
      if(resourceMan == null)
        resourceMan = new MyTextStringsResourceManager();
    }
    public MyTextStrings()
    {
    }
  }
}
