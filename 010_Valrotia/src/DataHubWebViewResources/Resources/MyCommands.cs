/*
 * Static constructor puts a MyCommandsResourceManager into the inherited resourceMan field, unless
 * one is already set.
 */
using System.Resources;
using Valrotia.DataHubWebView;
using System.Collections.Concurrent;

namespace DataHubWebViewResources.Resources
{
  public class MyCommands : Commands
  {
    static MyCommands()
    {
      if (resourceMan == null)
        resourceMan = new MyCommandsResourceManager();
    }
    public MyCommands()
    {
    }
  }
}
