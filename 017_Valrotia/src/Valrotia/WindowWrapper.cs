using System;
using System.Windows.Forms;

namespace Valrotia
{
    /// <summary>
    /// Wraps the host's native parent window so it can own the plugin's WinForms windows.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The managed control behind the handle, when the handle belongs to this process.
        /// </summary>
        public Control Control { get; private set; }

        public void AssignHandle(IntPtr handle, Control control)
        {
            Handle = handle;
            Control = control;
        }
    }
}
