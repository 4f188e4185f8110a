namespace Valrotia.DataHubWebView
{
}
