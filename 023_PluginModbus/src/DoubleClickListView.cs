using Valrotia;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cet.IO;
namespace Plugin_Modbus
{
    //----------------------------------------------------------------------------------
    /// <summary>
    /// Extension of ListView control with support for double click event
    /// </summary>
    //
    //----------------------------------------------------------------------------------
    public class DoubleClickListView : System.Windows.Forms.ListView
    {
        /// <summary>
        /// Invoked when windows tells us WM_LBUTTONDBLCLK, which means an item in the
        /// ListView was activated or invoked.
        /// </summary>
        /// <param name="m">Message recieved From windows</param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_LBUTTONDBLCLK = 0x203;
            switch (m.Msg)
            {
                case WM_LBUTTONDBLCLK:
                    // Raised in place of the default double-click handling, so any double click
                    // activates even when the cursor is not over an item.
                    OnItemActivate(new System.EventArgs());
                    // Returning skips base.WndProc, so the control never sees this message and its
                    // own double-click handling does not run.
                    return; // no more processing for this message
            }
            base.WndProc(ref m);
        }

        System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Never called in the shown code, so components stays null and Dispose skips it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
