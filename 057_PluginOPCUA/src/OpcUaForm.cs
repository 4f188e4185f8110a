/*
 * Provides a base WinForms window that translates its own text when loaded and offers helpers that
 * other threads can call. The constructor creates the window handle at once so that InvokeRequired
 * and BeginInvoke work before the form is shown; CloseOwner, BeginActivate and FlashWindow rely on
 * that to re-post themselves onto the UI thread. The _ method picks a translator by comparing the
 * calling thread with the plugin's main thread id, and ShowError builds a message from an
 * exception chain, optionally showing it in a message box.
 */
namespace Plugin_OPCUA
{
    #region using directives
    using System;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    #endregion

    /// <summary>
    /// A base class for all forms.
    /// </summary>
    public class OpcUaForm : Form, IEnable
    {
        public const uint FLASHW_STOP = 0;
        public const uint FLASHW_CAPTION = 1;
        public const uint FLASHW_TRAY = 2;
        /// <summary>
        /// Flashes both the caption and the taskbar button, value 3 (1 | 2).
        /// </summary>
        public const uint FLASHW_ALL = (FLASHW_CAPTION | FLASHW_TRAY);
        public const uint FLASHW_TIMER = 4;
        public const uint FLASHW_TIMERNOFG = 12;

        private System.ComponentModel.IContainer components = null;

        [DllImport("user32.dll")]
        static extern int FlashWindowEx(ref FLASHWINFO pwfi);

        public struct FLASHWINFO
        {
            public uint cbSize;
            public System.IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }
        #region Private Member

        protected string m_productName { get; set; }
        public OpcUaForm()
        {
                       
            InitializeComponent();

            // Without a handle, InvokeRequired reports false and BeginInvoke cannot post, so calls
            // from worker threads could not be marshalled to this form.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            Load += new EventHandler(OpcUaForm_Load);
        }

        private void OpcUaForm_Load(object sender, EventArgs e)
        {
            TranslateForm(this);
        }
   
        public bool IsShowedCertPopup{ get;set;}

        #endregion

        #region Public Members

        /// <summary>
        /// Sets the product name.
        /// </summary>
        /// <param name="productName">The product name.</param>
        public void SetProductName(string productName)
        {
            m_productName = productName;
        }

        public string _(string original)
        {
            // Calls made on the main thread use the main translator; any other thread uses the
            // translator held by m_logTraceThread.
            if (Thread.CurrentThread.ManagedThreadId == Valrotia.PluginClass.m_MainThreadId) {
                return MainThread.Current._(original);
            } else {
                return MainThread.Current.m_logTraceThread._(original);
            }
        }

        private void TranslateForm(Form theForm)
        {
            Valrotia.PluginClass.TranslateFormText(theForm, _);
        }

        private void OpcUaForm_Activated(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Displays a simple dialog box.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="caption">The text displayed in the title bar.</param>       
        public string ShowError(string message, string caption)
        {
            return ShowError(message, caption, null, true, false);
        }

        public string ShowError(string message, string caption, Exception ex, bool isInteractive, bool includeStack)
        {
            StringBuilder buffer = new StringBuilder();

            Exception inner = ex;

            buffer.Append(message);

            if (ex != null)
            {
                // Walks the inner exception chain, stopping at the first null or empty message;
                // for example message "Save failed", ex.Message "IO error" and inner message "Disk
                // full" give "Save failed: IO error: Disk full".
                while (inner != null && !String.IsNullOrEmpty(inner.Message))
                {
                    buffer.Append(": ");
                    buffer.Append(inner.Message);
                    inner = inner.InnerException;
                }

                if (includeStack)
                {
                    buffer.Append("\n");
                    // Only the outermost exception's stack trace is appended.
                    buffer.Append(ex.StackTrace);
                }
            }

            var text = buffer.ToString();

            // When isInteractive is false nothing is shown and the caller only gets the text.
            if(isInteractive)
            {
                MessageBox.Show(text, "OPC UA Error", 
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return text;
        }
        #endregion

        public void Enable(bool enabled)
        {
            Enabled = enabled;
        }

        object IEnable.Invoke(Delegate method)
        {
            return Invoke(method);
        }
        public void CloseOwner()
        {
            // From another thread, the same call is queued on the UI thread and this returns at
            // once without waiting; the queued call then finds InvokeRequired false and closes the
            // form.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(CloseOwner), null);
                return;
            }
            Close();
        }

        public void BeginActivate()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(BeginActivate), null);
                return;
            }
            Activate();
        }
        public void FlashWindow()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(FlashWindow), null);
                return;
            }

            FLASHWINFO fi = new FLASHWINFO();
            // FlashWindowEx requires cbSize to hold the structure's size; uCount 5 flashes five
            // times and dwTimeout 0 uses the default cursor blink rate.
            fi.cbSize = Convert.ToUInt32(Marshal.SizeOf(fi));
            fi.hwnd = this.Handle;
            fi.dwFlags = FLASHW_ALL;
            fi.uCount = 5;
            fi.dwTimeout = 0;

            FlashWindowEx(ref fi);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "OpcUaForm";
            this.Text = "OpcUaForm";
            this.Activated += new System.EventHandler(this.OpcUaForm_Activated);
            this.ResumeLayout(false);
        }
    }
}
