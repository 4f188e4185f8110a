/*
 * WinForms ListView subclass that turns on the protected DoubleBuffered property, so redraws are
 * painted off-screen and flicker less.
 */
using System.Drawing;
using System.Windows.Forms;


namespace Plugin_AutoUpdate
{
    [System.ComponentModel.ToolboxItem(true)]
    [System.Drawing.ToolboxBitmap(typeof(ListView))]
    public class ListViewDoubleBuffered : ListView
    {
        public ListViewDoubleBuffered()
        {
            //Activate double buffering
            this.DoubleBuffered = true;
        }
    }
}
