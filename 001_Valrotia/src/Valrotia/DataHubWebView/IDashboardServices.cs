using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
}
