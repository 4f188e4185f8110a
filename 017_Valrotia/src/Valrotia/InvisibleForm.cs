using System.Windows.Forms;

namespace Valrotia
{
    /// <summary>
    /// Form that stays hidden even when Show or Visible=true is called.
    /// </summary>
    public class InvisibleForm : Form
    {         
        protected override void SetVisibleCore(bool value)
        {
            // Ignores the requested value, so the window never becomes visible.
            base.SetVisibleCore(false);
        }
    }
}
