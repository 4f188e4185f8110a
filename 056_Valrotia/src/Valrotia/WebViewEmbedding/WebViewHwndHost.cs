/*
 * Starts an external executable, waits for its main window, strips that window's title bar and
 * resize border, marks it as a child and reparents it into the handle WPF passes to
 * BuildWindowCore, so the foreign window lays out like a WPF element. The process Exited event is
 * forwarded through Exited and clears _process, which is what IsRunning reads. Messenger is
 * created only after a window handle is found, so it stays null when startup fails. Dispose kills
 * a process that is still running before base disposal.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Interop;
using System.IO;
using WebViewEmbedding;

namespace Valrotia.WebViewEmbedding
{
    public class WebViewHwndHost : HwndHost
    {
        public WebViewHwndHost(string executable, string arguments)
        {
            WebViewExe = executable;
            Arguments = arguments;
        }

        #region PInvoke calls
        /// <summary>
        /// Win32 style index and style bits; BuildWindowCore combines GWL_STYLE, WS_CAPTION,
        /// WS_THICKFRAME and WS_CHILD to turn the process's top-level window into a borderless
        /// child.
        /// </summary>
        private static int GWL_STYLE = -16;
        private static int GWL_EXSTYLE = -20;
        private static uint WS_CHILD = 0x40000000;
        private static uint WS_POPUP = 0x80000000;
        private static uint WS_CAPTION = 0x00C00000; //WS_DLGFRAME | WS_BORDER
        private static uint WS_THICKFRAME = 0x00040000; // WS_SIZEBOX
        private static uint WS_EX_DLGMODALFRAME = 0x00000001;
        private static uint WS_EX_WINDOWEDGE = 0x00000100;
        private static uint WS_EX_CLIENTEDGE = 0x00000200;
        private static uint WS_EX_STATICEDGE = 0x00020000;


        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);


        [DllImport("user32")]
        static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);


        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern bool DestroyWindow(IntPtr hwnd);

        #endregion


        /// <summary>
        /// MessageHelper instance that is used to send messages to the Process window
        /// </summary>
        public CustomMessageHelper Messenger;

        Process _process;
        string WebViewExe;
        string Arguments;
        public event EventHandler<EventArgs> Exited;

        public string ErrorMessage { get; private set; }

        public bool IsRunning
        {
            // True from a successful Process.Start until the exit handler or Dispose sets _process
            // to null.
            get { return _process != null; }
        }


        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // A default HandleRef with a zero handle is returned when startup throws or the
            // process exits before showing a window.
            HandleRef hwndControl = new HandleRef();

            WebViewExe = Path.GetFullPath(WebViewExe);
            var arguments = Arguments ?? "";
            // The match is case-insensitive and can fall anywhere in the full path. For
            // ".../webview/DataHubWebView.exe" with Arguments null, the arguments become "
            // embedded=true", leading space included.
            if (WebViewExe.IndexOf("webview", StringComparison.InvariantCultureIgnoreCase) >= 0)
                arguments += " embedded=true";

            var info = new ProcessStartInfo(WebViewExe);
            info.WindowStyle = ProcessWindowStyle.Minimized;
            info.Arguments = arguments;

            try
            {
                _process = Process.Start(info);
                _process.EnableRaisingEvents = true;
                _process.Exited += _process_Exited;

                // WaitForInputIdle and the Yield loop together wait until a main window appears;
                // the HasExited check stops the loop spinning forever if the process dies first.
                _process.WaitForInputIdle();

                while (_process.MainWindowHandle == IntPtr.Zero && !_process.HasExited)
                {
                    Thread.Yield();
                }

                if (!_process.HasExited)
                {
                    IntPtr controlHandle = _process.MainWindowHandle;
                    Messenger = new CustomMessageHelper(_process);

                    int lStyle = GetWindowLong(controlHandle, GWL_STYLE);
                    // Clearing WS_CAPTION (0x00C00000) and WS_THICKFRAME (0x00040000) drops the
                    // title bar and border, and WS_CHILD (0x40000000) lets SetParent embed the
                    // window; the uint masks are cast back to int for SetWindowLong.
                    lStyle = (int)(lStyle & ~WS_CAPTION & ~WS_THICKFRAME);
                    lStyle |= (int)WS_CHILD;
                    SetWindowLong(controlHandle, GWL_STYLE, lStyle);

                    SetParent(controlHandle, hwndParent.Handle);
                    InvalidateVisual();

                    // Return the new HWND
                    hwndControl = new HandleRef(this, controlHandle);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }


            return hwndControl;
        }

        private void _process_Exited(object sender, EventArgs e)
        {
            // Process raises Exited on a thread-pool thread, so handlers must marshal to the UI
            // thread themselves.
            Exited?.Invoke(this, e);
            _process = null;
        }

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Nothing is handled here, so messages fall through to default processing.
            handled = false;
            return IntPtr.Zero;
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }


        protected override void Dispose(bool disposing)
        {
            if (_process != null)
            {
                try
                {
                    // Kill can throw if the process has already ended; the exception is swallowed
                    // so base.Dispose still runs.
                    _process.Kill();
                }
                catch { }

                _process = null;
            }

            base.Dispose(disposing);
        }
    }
}
