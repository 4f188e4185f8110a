/*
 * Adds nothing to ListView except a components container, which Dispose releases when non-null
 * before passing on to the base class.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Plugin_Fieldgate
{
    public class DoubleClickListView : ListView
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public DoubleClickListView()
        {
        }
    }
}
