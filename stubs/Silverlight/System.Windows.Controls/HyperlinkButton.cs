// Stand-in for Silverlight's System.Windows.Controls.HyperlinkButton, which WPF lacks: a button
// that opens its NavigateUri when clicked.
using System.Diagnostics;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }

        /// <summary>
        /// The browser frame or window to open the address in ("_blank" for a new one).
        /// </summary>
        public string TargetName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null && NavigateUri.IsAbsoluteUri)
            {
                Process.Start(NavigateUri.AbsoluteUri);
            }
        }
    }
}
