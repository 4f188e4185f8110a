/*
 * Six alignment commands, one per ElementAlign value, each marked [WebViewCommand] and gated on
 * the two page-edit permissions. Each supplies only its Alignment, Name key, Text and Tooltip;
 * AlignCommand decides when it may run, passes Alignment to CurrentCanvas.AlignSelectedElements
 * and restores the saved positions on undo.
 */
using Valrotia.DataHubWebView;
using DataHubWebView;

namespace DataHubWebView
{
    /// <summary>
    /// AlignLeft; AlignCommand lets this run only when two or more unlocked siblings are selected
    /// on an editable page.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AlignLeftCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignLeft;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignLeft;
            }
        }

        public override string Text { get { return _("Align Left"); } }

        public override string Tooltip { get { return _("Aligns selected controls to the left edge of the left-most control"); } }

        #endregion //new AlignCommand methods and properties
    }

    /// <summary>
    /// AlignRight; the positions are snapshotted before the canvas moves anything, so undo returns
    /// each control to where it was.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AlignRightCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignRight;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignRight;
            }
        }

        public override string Text { get { return _("Align Right"); } }

        public override string Tooltip { get { return _("Aligns selected controls to the right edge of the right-most control"); } }
        #endregion //new AlignCommand methods and properties
    }

    /// <summary>
    /// AlignTop, the vertical counterpart of AlignLeft; the Alignment value is the only behavioural
    /// difference from its sibling classes.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AlignTopCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignTop;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignTop;
            }
        }

        public override string Text { get { return _("Align Top"); } }

        public override string Tooltip { get { return _("Aligns selected controls to the top edge of the top-most control"); } }

        #endregion //new AlignCommand methods and properties
    }

    /// <summary>
    /// AlignBottom; the shared bottom edge is worked out inside AlignSelectedElements from the
    /// current selection, not in this class.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AlignBottomCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignBottom;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignBottom;
            }
        }

        public override string Text { get { return _("Align Bottom"); } }

        public override string Tooltip { get { return _("Aligns selected controls to the bottom edge of the bottom-most control"); } }
        #endregion //new AlignCommand methods and properties
    }

    /// <summary>
    /// AlignMiddle; the tooltip speaks of a vertical middle line, and how ElementAlign.AlignMiddle
    /// is applied is left to the canvas.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AlignMiddleCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignMiddle;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignMiddle;
            }
        }

        public override string Text { get { return _("Align Middle"); } }

        public override string Tooltip { get { return _("Aligns selected controls along a common vertical middle line"); } }

        #endregion //new AlignCommand methods and properties
    }
    /// <summary>
    /// AlignCenter; the blank line after the attributes is harmless, since attributes attach to the
    /// next declaration regardless.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]

    public class AlignCenterCommand : AlignCommand
    {
        #region new AlignCommand methods and properties

        protected override ElementAlign Alignment => ElementAlign.AlignCenter;

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.AlignCenter;
            }
        }

        public override string Text { get { return _("Align Center"); } }

        public override string Tooltip { get { return _("Aligns selected controls along a common horizontal center line"); } }

        #endregion //new AlignCommand methods and properties
    }
}
