using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// class containing methods to support Property editors that need scripting 
    /// </summary>
    internal static class ScriptEditorHelper
    {
        /// <summary>
        /// creates a script expression using the hosting edit canvas of the editor's PageProperty to find the interface object on which to run
        /// </summary>
        /// <returns></returns>
        public static ScriptExpression CreateSyntaxCheckScriptExpression(IPropertyEditorPagePropertyAwareness editor, string scriptText)
        {
            // With no PageProperty, el stays null and the generic name is used, so a script is
            // still always returned.
            DependencyObject el = null;
            string scriptName = "Syntax Checker for unknown PageProperty";

            if (editor.PageProperty != null)
            {
                el = editor.PageProperty.InterfaceLayoutParent.HostingEditCanvas;
                scriptName = string.Format("Syntax Checker for {0} {1}", "PageProperty", editor.PageProperty.PropertyName);
            }

            ScriptExpression result = ScriptHelper.CreateScript(el, scriptName, scriptText, false);
            result.SuppressCompileErrors = true;
            return result;
        }

        /// <summary>
        /// creates a script expression using the element that hosts the parameter to find the interface object on which to run
        /// </summary>
        /// <returns></returns>
        public static ScriptExpression CreateSyntaxCheckScriptExpression(IPropertyEditorParameterAwareness editor, string scriptText)
        {
            DependencyObject el = null;
            DynamicElement dynEl = null;
            string scriptName = "Syntax Checker for unknown Parameter";

            // Parameter.Parent is assumed non-null; only the grandparent is checked.
            if (editor.Parameter != null && editor.Parameter.Parent.Parent != null)
            {
                dynEl = editor.Parameter.Parent.Parent.DynamicElement;

                // The loop body runs at most once, because dynEl is set to null inside it.
                while (dynEl != null)
                {
                    if (dynEl.ControlContainer != null)
                        el = dynEl.ControlContainer.Content as DependencyObject;
                    dynEl = null;
                }

                scriptName = string.Format("Syntax Checker for {0}", editor.Parameter.ParameterName);
            }

            // el stays null when no control container is found.
            ScriptExpression result = ScriptHelper.CreateScript(el, scriptName, scriptText, false);
            result.SuppressCompileErrors = true;
            return result;
        }

        /// <summary>
        /// Get icon from resources
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Uri GetIconUri(string iconName)
        {
            string assemblyName = typeof(ExpandedScriptPropertyEditor).Assembly.FullName.Split(',')[0];
            // The result is a relative pack-style path of the form
            // /Foo;component/Icons/ScriptPropertyEditors/RunScript.png.
            return new Uri(string.Format("/{0};component/Icons/{1}/{2}.png", assemblyName, "ScriptPropertyEditors", iconName), UriKind.Relative);
        }

        public static void SetScriptResultMessageText(TextBlock textblock, string message)
        {
            // Only the first line is shown in the text block, with a trailing CR removed, e.g.
            // "Bad token\r\nat 3" shows "Bad token". The full message goes in the tooltip. A null
            // or empty message clears both.
            textblock.Text = string.IsNullOrEmpty(message) ? null : (message.Contains("\n") ? message.Substring(0, message.IndexOf("\n")).TrimEnd('\r') : message);
            ToolTipService.SetToolTip(textblock, string.IsNullOrEmpty(message) ? null : message);
        }
    }
}
