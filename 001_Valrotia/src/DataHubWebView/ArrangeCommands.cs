/*
 * Four z-order commands, one per ElementZOrder value, each marked [WebViewCommand] and gated on
 * the two page-edit permissions. Each supplies only its Name key, display Text and Tooltip and the
 * ElementZOrder that ArrangeCommand hands to CurrentCanvas.ArrangeSelectedElements; availability,
 * execution and undo come from ArrangeCommand.
 */
using Valrotia.DataHubWebView;
using DataHubWebView;

namespace DataHubWebView
{
    /// <summary>
    /// BringToFront is the same order AddControlCommand applies to every newly placed control.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class ArrangeBringToFrontCommand : ArrangeCommand
    {
        #region new ArrangeCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ArrangeBringToFront;
            }
        }

        public override string Text { get { return _("Bring to front"); } }

        public override string Tooltip { get { return _("Bring to Front"); } }

        protected override ElementZOrder ElementZOrder => ElementZOrder.BringToFront;

        #endregion //new ArrangeCommand methods and properties
    }

    /// <summary>
    /// SendToBack; undo restores each element's recorded ZIndex whichever of the four orders ran.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class ArrangeSendToBackCommand : ArrangeCommand
    {
        #region new ArrangeCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ArrangeSendToBack;
            }
        }

        protected override ElementZOrder ElementZOrder => ElementZOrder.SendToBack;

        public override string Text { get { return _("Send To Back"); } }

        public override string Tooltip { get { return _("Send To Back"); } }

        #endregion //new ArrangeCommand methods and properties
    }

    /// <summary>
    /// BringForward; how far each element moves is decided inside ArrangeSelectedElements, not
    /// here.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class ArrangeBringForwardCommand : ArrangeCommand
    {
        #region new ArrangeCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ArrangeBringForward;
            }
        }

        protected override ElementZOrder ElementZOrder => ElementZOrder.BringForward;

        public override string Text { get { return _("Bring forward"); } }

        public override string Tooltip { get { return _("Bring forward"); } }

        #endregion //new ArrangeCommand methods and properties
    }

    /// <summary>
    /// SendBackward; ArrangeCommand's own checks ask only for design mode and a non-empty
    /// selection.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class ArrangeSendBackwardCommand : ArrangeCommand
    {
        #region new ArrangeCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ArrangeSendBackward;
            }
        }

        protected override ElementZOrder ElementZOrder => ElementZOrder.SendBackward;

        public override string Text { get { return _("Send Backward"); } }

        public override string Tooltip { get { return _("Send Backward"); } }
        #endregion //new ArrangeCommand methods and properties
    }
}
