/*
 * Points the inherited resource lookup at MyCommandsResourceManager unless one is already set.
 */
using System.Resources;

namespace Valrotia.DataHubWebView.Resources
{
  public class MyCommands : Commands
  {
    static MyCommands()
    {
      if (resourceMan == null)
        resourceMan = new MyCommandsResourceManager();
    }
  }
}
