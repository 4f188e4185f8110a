using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Collections.Generic;


namespace WebViewEmbedding
{

    /// <summary>
    /// Sends and receives window messages to and from the WebView process
    /// </summary>
    public class CustomMessageHelper
    {
        /// <summary>
        /// The same string returns the same message id in every process of the session. This is how
        /// both sides agree on ids.
        /// </summary>
        [DllImport("user32", EntryPoint = "RegisterWindowMessage", SetLastError = true)]
        static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Win32 SendMessage to send messages from one .NET application to another    
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="fuFlags"></param>
        /// <param name="uTimeout"></param>
        /// <param name="lpdwResult"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(
            [In] IntPtr hWnd,
            [In] uint Msg,
            [In] IntPtr wParam,
            [In] IntPtr lParam,
            [In] uint fuFlags,
            [In] uint uTimeout,
            [Out] out IntPtr lpdwResult
            );

        /// <summary>
        /// When WM_COPYDATA is sent, the system copies the referenced bytes into the receiving
        /// process.
        /// </summary>
        public static int WM_COPYDATA = 0x004A;
        /// <summary>
        /// This suffix is appended to every message name. The receiver must register the identical
        /// string to obtain the same id.
        /// </summary>
        static string MessageGuid = "C0634700-3D9F-410F-8069-F1B34AB86C48";
        /// <summary>
        /// With AbortIfHung a hung receiver makes the send return at once instead of waiting the
        /// full 100 ms.
        /// </summary>
        public uint DefaultTimeoutMs = 100;
        public SmtoFlags DefaultSendFlags = SmtoFlags.AbortIfHung;

        Process WebViewProcess;

        /// <summary>
        /// The map is keyed by message id, and registering an id again replaces its handler.
        /// </summary>
        Dictionary<int, MessageHandler> MessageHandlers = new Dictionary<int, MessageHandler>();
        public delegate long MessageHandler(int mst, IntPtr wParam, IntPtr lParam);

        public CustomMessageHelper(Process process)
        {
            WebViewProcess = process;
        }

        /// <summary>
        /// Writes a string to a global memory handle that can 
        /// then be read by the remote process
        /// </summary>
        /// <remarks>
        /// You can pretty much call ths or another SendMessage method
        /// as the only method to abstract passing strings via COPYDATA
        /// </remarks>
        /// <param name="hGlobal"></param>        
        /// <returns></returns>
        public string GetString(IntPtr hGlobal)
        {
            // Marshal the received struct from the pointer.
            COPYDATASTRUCT mystr = new COPYDATASTRUCT();
            Type mytype = mystr.GetType();
            mystr = (COPYDATASTRUCT)Marshal.PtrToStructure(hGlobal, mytype);

            // Make sure that the size of the received data (cbdata specifies
            // the size in bytes) match the size of the message that you are expecting.
            byte[] strbytes = new byte[mystr.cbData];
            Marshal.Copy(mystr.memPtr, strbytes, 0, strbytes.Length);

            // Convert the received data to a string.
            return Encoding.UTF8.GetString(strbytes);
        }

        /// <summary>
        /// Registers a message handler that can receive messages from external windows
        /// and services.
        /// 
        /// Use this to consume messages from various Managed applications in this library
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public int RegisterMessage(string name, MessageHandler handler)
        {
            // A zero id means registration failed. No handler is stored and 0 is returned.
            int msg = Convert.ToInt32(RegisterWindowMessage(name + "-" + MessageGuid));
            if (msg != 0)
                MessageHandlers[msg] = handler;

            return msg;
        }

        /// <summary>
        /// Registers a message handler that can receive messages from external windows
        /// and services.
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public int RegisterMessage(int messageId, MessageHandler handler)
        {
            MessageHandlers[messageId] = handler;
            return messageId;
        }

        /// <summary>
        /// Sends a cross thread message to a message handler that was set
        /// up on the WndProc() method
        /// </summary>
        /// <param name="name"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="flags"></param>
        /// <param name="timeoutMs"></param>
        /// <param name="messageResult">Result from the message... usually a return number. Send/Return Message only!</param>
        /// <returns></returns>
        public int SendMessage(string name, IntPtr wParam, IntPtr lParam, SmtoFlags flags, uint timeoutMs, out IntPtr messageResult)
        {
          
            IntPtr result;
            try
            {
                // Registering the name again on each send yields the same id as before.
                uint msg = Convert.ToUInt32( RegisterWindowMessage(name + "-" + MessageGuid));

                result = SendMessageTimeout(WebViewProcess.MainWindowHandle, msg, wParam, lParam, (uint)flags, timeoutMs, out messageResult);
                // A zero result means failure or timeout. In that case the last Win32 error is
                // returned instead, for example 1460 (ERROR_TIMEOUT).
                if (result == IntPtr.Zero)
                    result = new IntPtr(Marshal.GetLastWin32Error());
            }
            catch (Exception)
            {
                messageResult = IntPtr.Zero;
                // -1 covers exceptions, for instance when the process has exited and
                // MainWindowHandle cannot be read.
                result = new IntPtr(-1);
            }

            return result.ToInt32();
        }

        /// <summary>
        /// Sends a cross thread message to a message handler that was set
        /// up on the WndProc() method
        /// </summary>
        /// <param name="name"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="flags"></param>
        /// <param name="timeoutMs"></param>
        /// <param name="messageResult">Result from the message... usually a return number. Send/Return Message only!</param>
        /// <returns></returns>
        public int SendMessage(string name,
            IntPtr wParam, string lParam,
            SmtoFlags flags, uint timeoutMs,
            out IntPtr messageResult)
        {
            // The text goes as UTF-8 with no terminator, so "é" gives cbData 2. A null lParam
            // throws here.
            byte[] strbytes = Encoding.UTF8.GetBytes(lParam);
            var strLen = strbytes.Length;
            // The buffer is pinned so the garbage collector cannot move it while the system reads
            // it during the send.
            GCHandle gcHandle = GCHandle.Alloc(strbytes, GCHandleType.Pinned);

            COPYDATASTRUCT s = new COPYDATASTRUCT();
            // wParam is sent both as the message wParam and as dwData.
            s.dwData = wParam;
            s.memPtr = gcHandle.AddrOfPinnedObject();
            s.cbData = strLen;

            // lParam must point to the struct in unmanaged memory, so it is copied there.
            var ptrCopy = Marshal.AllocHGlobal(Marshal.SizeOf(s));
            Marshal.StructureToPtr(s, ptrCopy, false);

          
            IntPtr ret = SendMessageTimeout(WebViewProcess.MainWindowHandle, (uint)WM_COPYDATA, wParam, ptrCopy,
                                     (uint) flags, timeoutMs, out messageResult);

            // release pointers
            gcHandle.Free();
            Marshal.FreeHGlobal(ptrCopy);

            // Unlike the other overload, a zero result is returned as is, with no last-error
            // substitution.
            return ret.ToInt32();
        }

        /// <summary>
        /// These shorthand overloads use DefaultSendFlags and DefaultTimeoutMs and discard the
        /// message result.
        /// </summary>
        public int SendMessage(string name)
        {
            IntPtr messageResult;
            return SendMessage(name, IntPtr.Zero, IntPtr.Zero, DefaultSendFlags, DefaultTimeoutMs, out messageResult);
        }


        public int SendMessage(string name, int lParam)
        {
            IntPtr messageResult;
            return SendMessage(name, IntPtr.Zero, new IntPtr(lParam), DefaultSendFlags, DefaultTimeoutMs,
                               out messageResult);
        }

        public int SendMessage(string name, int wParam, int lParam)
        {
            IntPtr messageResult;
            return SendMessage(name, new IntPtr(wParam), new IntPtr(lParam), DefaultSendFlags, DefaultTimeoutMs,
                               out messageResult);
        }

        public int SendMessage(string name, int wParam, string lParam)
        {
            IntPtr messageResult;
            return SendMessage(name, new IntPtr(wParam), lParam, DefaultSendFlags, DefaultTimeoutMs,
                               out messageResult);
        }


        /// <summary>
        /// The receiving window must route its messages here. A handler exception is swallowed,
        /// returning 0 with handled still true. Unregistered ids leave handled unchanged.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            long result = 0;

            if (MessageHandlers.ContainsKey(msg))
            {
                try
                {
                    result = MessageHandlers[msg].Invoke(msg, wParam, lParam);
                }
                catch
                {
                }
                handled = true;
            }
            return new IntPtr(result);
        }
    }

    /// <summary>
    /// Field order and types must match the Win32 COPYDATASTRUCT, because the struct is marshalled
    /// sequentially.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData; // Any value the sender chooses.  Perhaps its main window handle?).
        public int cbData;    // The count of bytes in the message.
        public IntPtr memPtr;   // The address of the message.
    }




    /// <summary>
    /// SendMessageTimeout Flags used with Windows SendMessage when using
    /// the MessageHelper
    /// </summary>
    public enum SmtoFlags
    {
        /// <summary>
        /// These values are the Win32 SMTO_ flags passed straight to SendMessageTimeout.
        /// </summary>
        AbortIfHung = 0x2,
        Block = 0x01,
        Normal = 0x0,
        NoTimeoutIfNotHung = 0x8,
        ErrorOnExit = 0x20
    }


    /// <summary>
    /// Well known messages we use for WebView
    /// </summary>
    public static class WebViewMessages
    {
        /// <summary>
        /// Parameter: String returns 0 on success.
        /// </summary>
        public const string OpenPage = "OpenPage";

        /// <summary>
        /// WPF Only if embedded. 
        /// Paramter: none
        /// Returns 0 on success
        /// </summary>
        public const string ClosePage = "ClosePage";

        /// <summary>
        /// Winforms and Embedded WPF
        /// Paramter: none 
        /// Returns IRUNNING on success.
        /// </summary>
        public const string Exit = "Exit";
    }

}
