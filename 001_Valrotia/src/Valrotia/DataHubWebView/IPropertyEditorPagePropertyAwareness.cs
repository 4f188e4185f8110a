/*
 * Lets a property editor hold a settable PageProperty.
 */
namespace Valrotia.DataHubWebView
{
    public interface IPropertyEditorPagePropertyAwareness
    {
        PageProperty PageProperty { get; set; }
    }
}
