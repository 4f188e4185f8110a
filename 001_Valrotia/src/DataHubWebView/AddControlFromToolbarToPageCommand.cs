/*
 * Adds a new control at the centre of the visible drawing surface, sized by
 * App.GetDefaultControlSize; AddControlCommand subtracts half that size from this point so the
 * control is centred on it.
 */
using System.Windows;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AddControlFromToolbarToPageCommand : AddControlCommand
    {
        public override string Text => string.Format(_("Add Control {0} "), CreatedControl.ControlName);
        public override string Name => Valrotia.DataHubWebView.Literals.UI.Commands.ControlExplorer.AddControlFromControlToolbarToPage;
        public override Point Point { get => App.GetCenterOfViewableDrawingSurface(true); }
        public override Size Size { get => App.GetDefaultControlSize(CreatedControl); }
    }
}
