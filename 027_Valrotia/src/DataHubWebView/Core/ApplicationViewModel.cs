/*
 * Empty view model subclass that adds nothing to the base notification support.
 */
namespace DataHubWebView.Core
{
  public class ApplicationViewModel : BaseViewModel
  {
    public ApplicationViewModel()
    {
    }
  }
}
