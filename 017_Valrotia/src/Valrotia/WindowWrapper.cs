using System;
using System.Runtime.InteropServices;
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

        const int GWL_STYLE = -16;
        const int GWL_HWNDPARENT = -8;
        const int WS_MINIMIZEBOX = 0x00020000;
        const int WS_MAXIMIZEBOX = 0x00010000;
        const uint GA_ROOT = 2;

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetParent")]
        static extern IntPtr NativeSetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

        /// <summary>
        /// Makes owner the owner of the window, so it stays above it and closes with it.
        /// </summary>
        public static void SetWindowOwner(IntPtr hwnd, IntPtr owner)
        {
            SetWindowLong(hwnd, GWL_HWNDPARENT, owner.ToInt32());
        }

        public static void SetParent(IntPtr hwnd, IntPtr parent)
        {
            NativeSetParent(hwnd, parent);
        }

        public static void ShowMinimizeAndMaximizeButtons(IntPtr hwnd, bool minimize, bool maximize)
        {
            int style = GetWindowLong(hwnd, GWL_STYLE) & ~(WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
            SetWindowLong(hwnd, GWL_STYLE, style | (minimize ? WS_MINIMIZEBOX : 0) | (maximize ? WS_MAXIMIZEBOX : 0));
        }

        public static void EnableHwnd(IntPtr hwnd, bool enable)
        {
            EnableWindow(hwnd, enable);
        }

        /// <summary>
        /// Enables or disables the top window (the host's properties dialog) that holds the
        /// control.
        /// </summary>
        public static void EnablePropertiesDialog(System.Windows.Media.Visual control, bool enable)
        {
            System.Windows.Interop.HwndSource source = System.Windows.PresentationSource.FromVisual(control) as System.Windows.Interop.HwndSource;
            if (source != null) {
                EnableWindow(GetAncestor(source.Handle, GA_ROOT), enable);
            }
        }

        public static void SetForegroundWindow(IntPtr hwnd)
        {
            NativeSetForegroundWindow(hwnd);
        }
    }
}
