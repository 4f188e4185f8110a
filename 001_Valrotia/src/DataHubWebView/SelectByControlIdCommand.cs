/*
 * Selects canvas elements of a given control type by calling App.SelectElementsByControlId. The
 * command is available in design mode whenever the canvas has dynamic elements.
 * SelectByThisControlIDCommand inherits the same behaviour under another name and text.
 */
using System;
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectByControlIdCommand : WebViewCommand
    {
        public override string Text    => _("By Element Type");
        public override string Name    => "COMMAND_SelectByControlId";
        public override string Tooltip => _("Select elements of a particular type");

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            if (CurrentCanvas.GetAllDynamicElements(false, false).Count == 0)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // A null parameter becomes String.Empty. The second argument is true only when two or
            // more elements are already selected: one selected element gives false, and three give
            // true.
            App.SelectElementsByControlId(parameter != null ? parameter.ToString() : String.Empty, CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count >= 2);
        }
    }

    /// <summary>
    /// Overrides only Name and Text, so it inherits the base Tooltip, conditions and execution.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectByThisControlIDCommand : SelectByControlIdCommand
    {
        public override string Name => "COMMAND_SelectByThisControlId";
        public override string Text => _("Select by this control ID");
    }
}
