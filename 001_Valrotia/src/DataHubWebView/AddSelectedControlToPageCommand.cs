/*
 * Adds the selected control, at its default size, centred on the middle of the visible drawing
 * surface; AddControlCommand subtracts half of Size from Point to place it.
 */
using System.Windows;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AddSelectedControlToPageCommand : AddControlCommand
    {
        public override string Text => _("Add to Page (center)");
        public override string Name => Valrotia.DataHubWebView.Literals.UI.Commands.ControlExplorer.AddSelectedControlToPage;

        public override Point Point { get => App.GetCenterOfViewableDrawingSurface(true); }
        public override Size Size { get => App.GetDefaultControlSize(CreatedControl); }
    }
}
