/*
 * Defines the four downward nudges, which differ only in their kind, name, label and Dy step; Dx
 * is 0 in each. The steps are 1, 1, 10 and 100, so the plain and small variants move by the same
 * amount but still count as different kinds when undo entries are merged. Text and Tooltip return
 * the same localized label.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// Each press moves by a Dy of +1; two presses in a row share one undo entry, but a plain press
    /// followed by a Small press does not.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeDownCommand : NudgeCommand
    {
        /// <summary>
        /// PostExecute compares the kind returned here when deciding whether to push a new undo
        /// entry.
        /// </summary>
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeDown; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeDown"; }
        }

        public override string Text
        {
            get { return _("Nudge Down"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Down"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// Same step as the plain nudge, but with its own kind, NudgeDownSmall.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeDownSmallCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeDownSmall; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeDownSmall"; }
        }

        public override string Text
        {
            get { return _("Nudge Down (Small)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Down (Small)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// A Dy of 10: three presses shift the elements by 30 units under one undo entry.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeDownMediumCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeDownMedium; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeDownMedium"; }
        }

        public override string Text
        {
            get { return _("Nudge Down (Medium)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Down (Medium)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return 10; }
        }
    }

    /// <summary>
    /// A Dy of 100, the largest downward step.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class NudgeDownLargeCommand : NudgeCommand
    {
        protected override ElementNudge Nudge
        {
            get { return ElementNudge.NudgeDownLarge; }
        }

        public override string Name
        {
            get { return "COMMAND_NudgeDownLarge"; }
        }

        public override string Text
        {
            get { return _("Nudge Down (Large)"); }
        }

        public override string Tooltip
        {
            get { return _("Nudge Down (Large)"); }
        }

        protected override int Dx
        {
            get { return 0; }
        }

        protected override int Dy
        {
            get { return 100; }
        }
    }
}
