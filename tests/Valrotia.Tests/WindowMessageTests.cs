using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using WebViewEmbedding;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// 056's window messages to the designer: text copied in a WM_COPYDATA reaches the handler registered for it.
    /// </summary>
    public class WindowMessageTests
    {
        [Fact]
        public void CopiedTextReachesTheHandlerOfItsMessage()
        {
            var helper = new CustomMessageHelper(Process.GetCurrentProcess());
            string received = null;
            helper.RegisterMessage(CustomMessageHelper.WM_COPYDATA, (msg, wParam, lParam) => { received = helper.GetString(lParam); return wParam.ToInt64() + 1; });

            // Packed as SendMessage packs it: UTF-8 bytes without terminator, wParam also in dwData.
            byte[] text = Encoding.UTF8.GetBytes("OpenPage:Plant/Tank é");
            GCHandle pinned = GCHandle.Alloc(text, GCHandleType.Pinned);
            var data = new COPYDATASTRUCT { dwData = new IntPtr(4), cbData = text.Length, memPtr = pinned.AddrOfPinnedObject() };
            IntPtr message = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, message, false);
            bool handled = false;
            IntPtr result;
            try
            {
                result = helper.WndProc(IntPtr.Zero, CustomMessageHelper.WM_COPYDATA, new IntPtr(4), message, ref handled);
            }
            finally
            {
                Marshal.FreeHGlobal(message);
                pinned.Free();
            }
            Assert.Equal("OpenPage:Plant/Tank é", received);
            Assert.Equal(new object[] { true, 5L }, new object[] { handled, result.ToInt64() });

            // A message nobody registered is left to the window.
            handled = false;
            helper.WndProc(IntPtr.Zero, 0x0400, IntPtr.Zero, IntPtr.Zero, ref handled);
            Assert.False(handled);
        }
    }
}
