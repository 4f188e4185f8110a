/*
 * Defines the four upward nudges, which differ only in their kind, name, label and negative Dy
 * step; Dx is 0 in each. The steps are -1, -1, -10 and -100, so the plain and small variants move
 * by the same amount but are kept apart when undo entries are merged. Each class uses one
 * localized string for both Text and Tooltip.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// A Dy of -1 per press; a run of these presses is undone as one step.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeUpCommand : NudgeCommand
    {
        /// <summary>
        /// Only a previous entry with this same kind lets PostExecute skip pushing a new one.
        /// </summary>
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeUp; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeUp"; }
        }

        public override string Text
        {
            get { return _("Nudge Up"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Up"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return -1; }
        }
    }

    /// <summary>
    /// Same -1 step as the plain up nudge, under the separate kind NudgeUpSmall.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeUpSmallCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeUpSmall; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeUpSmall"; }
        }

        public override string Text
        {
            get { return _("Nudge Up (Small)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Up (Small)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return -1; }
        }
    }

    /// <summary>
    /// A Dy of -10: three presses move the elements 30 units, undone together.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeUpMediumCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeUpMedium; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeUpMedium"; }
        }

        public override string Text
        {
            get { return _("Nudge Up (Medium)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Up (Medium)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return -10; }
        }
    }

    /// <summary>
    /// A Dy of -100, the largest upward step.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeUpLargeCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeUpLarge; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeUpLarge"; }
        }

        public override string Text
        {
            get { return _("Nudge Up (Large)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Up (Large)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return -100; }
        }
    }
}
