/*
 * Defines toolbar visibility commands at two levels. Three per-element commands derive from
 * ControlToolbarVisibilityCommand and differ only in the ShowToolbar value they pass for the
 * target element: null, true or false. Two commands derive from ShowHideAllControlToolbarsCommand
 * and pass true or false to App.ShowHideAllControlToolbars. All five carry run-mode permission
 * attributes, while their CanExecuteInternal checks require login or design mode.
 */
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_RunMode")]
    [RequiresAnyWebPermissions(new[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ToggleControlToolbarVisibility : ControlToolbarVisibilityCommand
    {
        public override string Name => "COMMAND_ToggleControlToolbarVisibility";
        public override string Text => _("Control Toolbar");
        // Null, as opposed to the true and false of the two neighbouring classes, is what
        // App.ToggleToolbarVisibility receives from this command.
        protected override bool? ShowToolbar => null;

    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_RunMode")]
    [RequiresAnyWebPermissions(new[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ShowControlToolbar : ControlToolbarVisibilityCommand
    {
        public override string Name => "COMMAND_ShowControlToolbar";
        public override string Text => _("Show Control Toolbar");
        protected override bool? ShowToolbar => true;
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_RunMode")]
    [RequiresAnyWebPermissions(new[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class HideControlToolbar : ControlToolbarVisibilityCommand
    {
        public override string Name => "COMMAND_HideControlToolbar";
        public override string Text => _("Hide Control Toolbar");
        protected override bool? ShowToolbar => false;
    }

    /// <summary>
    /// Abstract base without the WebViewCommand attribute; concrete subclasses supply Show and
    /// their own attributes.
    /// </summary>
    public abstract class ShowHideAllControlToolbarsCommand: WebViewCommand
    {
        public ShowHideAllControlToolbarsCommand()
        {
        }

        /// <summary>
        /// The same login-or-design-mode condition as the per-element toolbar commands.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsLoginOrDesignMode)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Takes no parameter; the subclass's Show value alone decides the call.
            App.ShowHideAllControlToolbars(this.Show);
        }

        protected abstract bool Show { get;}
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_RunMode")]
    [RequiresAnyWebPermissions(new[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ShowAllControlToolbars : ShowHideAllControlToolbarsCommand
    {
        public override string Text    => _("Show All");
        public override string Name    => "COMMAND_ShowAllControlToolbars";
        public override string Tooltip => _("Shows all Control toolbars");
        protected override bool Show   => true;
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_RunMode")]
    [RequiresAnyWebPermissions(new[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class HideAllControlToolbars : ShowHideAllControlToolbarsCommand
    {
        public override string Text    => _("Hide All");
        public override string Name    => "COMMAND_HideAllControlToolbars";
        public override string Tooltip => _("Hides all Control toolbars");
        protected override bool Show   => false;
    }

}
