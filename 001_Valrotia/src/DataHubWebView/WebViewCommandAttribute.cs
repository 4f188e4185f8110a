/*
 * Parameterless marker attribute, allowed only on classes, placed on command classes.
 */
using System;

namespace DataHubWebView
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WebViewCommandAttribute : Attribute
    {
        public WebViewCommandAttribute() { }
    }
}
