/*
 * Points the inherited resource lookup at MyTextStringsResourceManager unless one is already set.
 */
using System.Resources;

namespace Valrotia.DataHubWebView.Resources
{
  public class MyTextStrings : TextStrings
  {
    static MyTextStrings()
    {
      if (resourceMan == null)
        resourceMan = new MyTextStringsResourceManager();
    }
  }
}
