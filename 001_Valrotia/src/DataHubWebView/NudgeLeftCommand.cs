/*
 * Defines the four leftward nudges, which differ only in their kind, name, label and negative Dx
 * step; Dy is 0 in each. The steps are -1, -1, -10 and -100, so the plain and small variants move
 * equally far yet are separate kinds for undo merging. Each class returns the same localized
 * string for Text and Tooltip.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// A Dx of -1 per press; repeated presses of this command collapse into one undo entry.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeLeftCommand : NudgeCommand
    {
        /// <summary>
        /// This kind keeps left nudges from merging with any other direction or size in the undo
        /// stack.
        /// </summary>
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeLeft; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeLeft"; }
        }

        public override string Text
        {
            get { return _("Nudge Left"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Left"); }
        }

        protected override int Dx
        {
            get { return -1; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Same -1 step as the plain left nudge, under the separate kind NudgeLeftSmall.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeLeftSmallCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeLeftSmall; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeLeftSmall"; }
        }

        public override string Text
        {
            get { return _("Nudge Left (Small)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Left (Small)"); }
        }

        protected override int Dx
        {
            get { return -1; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A Dx of -10: two presses shift the elements 20 units left, undone together.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeLeftMediumCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeLeftMedium; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeLeftMedium"; }
        }

        public override string Text
        {
            get { return _("Nudge Left (Medium)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Left (Medium)"); }
        }

        protected override int Dx
        {
            get { return -10; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A Dx of -100, the largest leftward step.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeLeftLargeCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeLeftLarge; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeLeftLarge"; }
        }

        public override string Text
        {
            get { return _("Nudge Left (Large)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Left (Large)"); }
        }

        protected override int Dx
        {
            get { return -100; }
        }

        protected override int Dy
        {
            get { return 0; }
        }
    }
}
