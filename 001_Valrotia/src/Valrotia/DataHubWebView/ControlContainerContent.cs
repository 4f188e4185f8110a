/*
 * Selects either a control container's Content or its BackgroundImage.
 */
namespace Valrotia.DataHubWebView
{
    public enum ControlContainerContent
    {
        Content = 0,
        BackgroundImage = 1
    }
}
