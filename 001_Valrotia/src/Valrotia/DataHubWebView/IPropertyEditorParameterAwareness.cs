/*
 * Property editor contract carrying a Parameter and a read-only BindNormally flag.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public interface IPropertyEditorParameterAwareness
    {
        Parameter Parameter { get; set; }
        Boolean BindNormally { get; }
    }
}
