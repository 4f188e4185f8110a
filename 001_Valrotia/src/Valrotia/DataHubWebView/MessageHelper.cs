/*
 * Declares a static class that has no members and holds no state.
 */
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    public static class MessageHelper
    {
    }
}
