/*
 * Hosts a Windows Forms control in WPF and disposes it once. The first call clears Child, removes
 * the host from a parent Panel and disposes the base, ignoring any exception; later calls do
 * nothing.
 */
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Valrotia.Wpf
{
    public class WindowsFormsHostEx : WindowsFormsHost
    {
        public WindowsFormsHostEx()
        {
        }

        bool IsDisposed = false;

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    Child = null;
                    (Parent as Panel)?.Children?.Remove(this);
                    base.Dispose(disposing);
                }
                catch
                {
                }
                IsDisposed = true;
            }
        }
    }
}
