/*
 * Builds a name-keyed table of command objects by scanning every type in every assembly loaded in
 * the current AppDomain for the given attribute type, inherited attributes included. Each match is
 * created with its parameterless constructor, bound to the supplied canvas and stored under its
 * Name. A second command with an already-used Name aborts the whole scan with an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    public static class CommandHelper
    {
        public static Dictionary<string, global::DataHubWebView.WebViewCommand> GetCommands(Type attributeType, EditCanvas canvas)
        {
            Dictionary<string, global::DataHubWebView.WebViewCommand> webViewCommands = new Dictionary<string, global::DataHubWebView.WebViewCommand>();
            object[] attributes;

            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    attributes = type.GetCustomAttributes(attributeType, true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        for (int k = 0; k < attributes.Length; k++)
                        {
                            global::DataHubWebView.WebViewCommand webViewCommand = Activator.CreateInstance(type) as global::DataHubWebView.WebViewCommand;
                            webViewCommand.CurrentCanvas = canvas;
                            // Names must be unique across all loaded assemblies; on a clash no
                            // partial table is returned.
                            if (webViewCommands.ContainsKey(webViewCommand.Name))
                            {
                                throw new System.Exception(string.Format("Command '{0}' is defined more than once.", webViewCommand.Name));
                            }
                            webViewCommands.Add(webViewCommand.Name, webViewCommand);
                        }
                    }
                }
            }

            return webViewCommands;
        }
    }
}
