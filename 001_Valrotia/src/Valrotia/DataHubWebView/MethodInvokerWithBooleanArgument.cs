/*
 * Delegate for a void callback that takes one Boolean argument.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithBooleanArgument( Boolean parameter1 );
}
