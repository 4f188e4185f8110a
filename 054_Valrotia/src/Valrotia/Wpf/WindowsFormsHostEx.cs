using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Valrotia.Wpf
{
    /// <summary>
    /// WindowsFormsHost caused memory leaks. This class lets you use it in a this-using block
    /// </summary>
    public class WindowsFormsHostEx : WindowsFormsHost
    {
        private bool IsDisposed;

        /// <summary>
        /// Constructs a Winforms host
        /// </summary>
        public WindowsFormsHostEx()
        {
            IsDisposed = false;
        }

        /// <summary>
        /// Cleans up the control and host to prevent memory leaks
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls run the cleanup only once.
            if (!IsDisposed)
            {
                try
                {
                    // The hosted control is not released otherwise
                    Child = null;
                    ((this.Parent as Panel)?.Children)?.Remove(this);
                    base.Dispose(disposing);
                }
                catch
                {}
                // The host is marked disposed even if cleanup threw, so a failed cleanup is not
                // retried.
                IsDisposed = true;
            }
        }
    }
}
