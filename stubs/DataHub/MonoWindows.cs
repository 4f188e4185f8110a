// Host stand-in support for plugin threads that show windows (the native hub runs each plugin
// thread with its own message loop, as Windows allows). Under Mono's X11 driver, ScrollWindow
// copies the area and then blocks until the X server's GraphicsExpose/NoExpose reply for that
// window comes; with windows on two threads (the hub's main thread and a plugin thread) the
// other thread's event loop can read that reply first, and the wait never ends. The wait is
// skipped here and the scrolled window is repainted whole instead. Mono's X input method (XIM)
// is not safe with several such threads either: one thread's XFilterEvent walks the display's
// input-context filters while another creates the input context of a new window, and the process
// dies (SIGSEGV); XIM is turned off before the first window is made. A thread that reads an
// Expose event for another thread's window adds to that window's invalid area while the owner may
// be clearing it after a paint; the enumeration then throws and ends the reading thread's message
// loop. Such a lost expose is dropped instead: the owner has just painted the window.
using System;
using System.Reflection;
using System.Windows.Forms;
using HarmonyLib;

namespace DataHub
{
    static class MonoWindows
    {
        static bool applied;

        public static void Apply()
        {
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            MethodInfo wait = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")?
                .GetMethod("ProcessGraphicsExpose", BindingFlags.NonPublic | BindingFlags.Instance);
            if (wait == null || applied) {
                return;
            }
            applied = true;
            try
            {
                Harmony harmony = new Harmony("DataHub.MonoWindows");
                harmony.Patch(wait, prefix: new HarmonyMethod(typeof(MonoWindows).GetMethod(nameof(RepaintInstead), BindingFlags.NonPublic | BindingFlags.Static)));
                MethodInfo addInvalidArea = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd")?.GetMethod("AddInvalidArea", new[] { typeof(System.Drawing.Rectangle) });
                if (addInvalidArea != null) {
                    harmony.Patch(addInvalidArea, finalizer: new HarmonyMethod(typeof(MonoWindows).GetMethod(nameof(DropRacingExpose), BindingFlags.NonPublic | BindingFlags.Static)));
                }
            }
            catch (Exception e)
            {
                // Where the patch cannot be made, windows on plugin threads may hang as described.
                Console.Error.WriteLine("DataHub: windows on plugin threads may hang: " + e.Message);
            }
        }

        static Exception DropRacingExpose(Exception __exception)
        {
            return __exception is InvalidOperationException ? null : __exception;
        }

        static bool RepaintInstead(object hwnd)
        {
            IntPtr handle = (IntPtr)hwnd.GetType().GetProperty("Handle").GetValue(hwnd);
            Control.FromHandle(handle)?.Invalidate();
            return false;
        }
    }
}
