/*
 * Defines the four rightward nudges, which differ only in their kind, name, label and positive Dx
 * step; Dy is 0 in each. The steps are 1, 1, 10 and 100, so the plain and small variants move
 * equally far but remain distinct kinds when the undo stack decides whether to merge. Text and
 * Tooltip share the same localized label.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// A Dx of +1 per press; consecutive presses share the first press's undo entry.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeRightCommand : NudgeCommand
    {
        /// <summary>
        /// PostExecute matches this kind against the top undo entry, so only another NudgeRight
        /// merges with it.
        /// </summary>
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeRight; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeRight"; }
        }

        public override string Text
        {
            get { return _("Nudge Right"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Right"); }
        }

        protected override int Dx
        {
            get { return 1; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Same +1 step as the plain right nudge, under the separate kind NudgeRightSmall.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeRightSmallCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeRightSmall; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeRightSmall"; }
        }

        public override string Text
        {
            get { return _("Nudge Right (Small)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Right (Small)"); }
        }

        protected override int Dx
        {
            get { return 1; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A Dx of 10: four presses move the elements 40 units right, reverted by one undo.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeRightMediumCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeRightMedium; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeRightMedium"; }
        }

        public override string Text
        {
            get { return _("Nudge Right (Medium)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Right (Medium)"); }
        }

        protected override int Dx
        {
            get { return 10; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A Dx of 100, the largest rightward step.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeRightLargeCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeRightLarge; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeRightLarge"; }
        }

        public override string Text
        {
            get { return _("Nudge Right (Large)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Right (Large)"); }
        }

        protected override int Dx
        {
            get { return 100; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }
}
