/*
 * Keeps the inherited settable Point and Size, so the control is centred on whatever point was
 * assigned.
 */
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    public class AddSelectedControlToPositionCommand : AddControlCommand
    {
        public override string Text => string.Format(_("Add Control {0} "), CreatedControl.ControlName);
        public override string Name => Valrotia.DataHubWebView.Literals.UI.Commands.ControlExplorer.AddSelectedControlToPage;
    }
}
