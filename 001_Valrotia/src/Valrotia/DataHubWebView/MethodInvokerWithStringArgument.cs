/*
 * Delegate for a void callback taking one String argument.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithStringArgument(String parameter1);
}
