/*
 * Defines commands that open a web address through App.NavigateToUrl. NavigateCommand picks the
 * target in a fixed order: a non-null Uri override wins, then a non-empty Url override, and only
 * when neither is set is the command parameter used, as a Uri or a string. Subclasses either
 * hard-code Url or, like NavigateToUrlCommand, leave both empty so that the caller's parameter
 * decides.
 */
using Valrotia.DataHubWebView;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DataHubWebView
{
    public abstract class NavigateCommand : WebViewCommand
    {
        /// <summary>
        /// An empty string here means no fixed address; subclasses override it to pin one.
        /// </summary>
        public virtual string Url { get { return string.Empty; } }

        public virtual Uri Uri { get { return null; } }

        public override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            if (Uri != null)
            {
                App.NavigateToUrl(Uri);
            }
            else if (Url != string.Empty)
            {
                App.NavigateToUrl(Url);
            }
            else
            {
                // Fallback for commands without a fixed address; a parameter that is neither a Uri
                // nor a string, including null, makes the command do nothing.
                if (parameter is Uri)
                {
                    App.NavigateToUrl(parameter as Uri);
                }
                if (parameter is string)
                {
                    App.NavigateToUrl(parameter as string);
                }
            }
        }
    }

    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode", "WebView_RunMode_BrowseInternet" })]
    public class NavigateToUrlCommand : NavigateCommand
    {
        public override string Name { get { return "COMMAND_NavigateToUrl"; } }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode", "WebView_RunMode_BrowseInternet" })]
    public class ViewHelpCommand : NavigateCommand
    {
        public override string Text { get { return _("View Help"); } }

        public override string Name { get { return "COMMAND_HelpViewHelp"; } }

        public override string Url { get { return "https://product.example/docs-v9/"; } }
    }

    [WebViewCommand]
    public class FileBrowserCommand : NavigateCommand
    {
        public override string Text { get { return _("Browse Server..."); } }

        public override string Name { get { return "COMMAND_FileBrowser"; } }

        /// <summary>
        /// A relative path, passed as a string to App.NavigateToUrl in the same way as the absolute
        /// Url values.
        /// </summary>
        public override string Url { get { return "/elfinder/elfinder.wv.html"; } }

        /// <summary>
        /// Returns true in every state, and the class has no permission attributes, so this
        /// override reports the browser command as permitted.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return true;
        }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode", "WebView_RunMode_BrowseInternet" })]
    public class AboutTalmeNixCommand : NavigateCommand
    {
        public override string Text { get { return _("About Valrotia DataHub®"); } }

        public override string Name { get { return "COMMAND_HelpAboutTalmeNix"; } }

        public override string Url { get { return "http://product.example/"; } }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode", "WebView_RunMode_BrowseInternet" })]
    public class AboutSilverlightCommand : NavigateCommand
    {
        public override string Text { get { return _("About Silverlight"); } }

        public override string Name { get { return "COMMAND_HelpAboutSilverlight"; } }

        public override string Url { get { return "http://www.microsoft.com/silverlight/what-is-silverlight/"; } }
    }
}
