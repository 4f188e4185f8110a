/*
 * Provides two helpers tied to the thread that creates them. ThreadDispatcher wraps that thread's
 * WPF Dispatcher and forwards blocking and queued delegate calls to it. InvisibleFormDispatcher is
 * a Windows Forms control that creates its window handle on the constructing thread and keeps
 * itself hidden, so Control's invoke methods have a handle on that thread.
 */
using System;
using System.Threading;

using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Valrotia
{
    public class ThreadDispatcher : IDisposable
    {
        private Dispatcher MyDispatcher;

        public ThreadDispatcher()
            : this("Event Target " + Thread.CurrentThread.Name + Thread.CurrentThread.ManagedThreadId + " (" + Thread.CurrentThread.GetApartmentState() + ", " + AppDomain.GetCurrentThreadId() + ")")
        {
        }

        public ThreadDispatcher(string title)
        {
            // CurrentDispatcher returns, or creates, the calling thread's dispatcher, so this must
            // be constructed on the thread that should run the delegates.
            MyDispatcher = Dispatcher.CurrentDispatcher;
        }

        public bool InvokeRequired
        {
            get
            {
                return (!MyDispatcher.CheckAccess());
            }
        }

        public object Invoke(Delegate d)
        {
            return MyDispatcher.Invoke(d);
        }

        public void BeginInvoke(Delegate d)
        {
            MyDispatcher.BeginInvoke(d);
        }

        public void Close()
        {
            // The check is on the calling thread's id, not on the dispatcher's own thread, against
            // the id stored in PluginClass.m_MainThreadId.
            if (Thread.CurrentThread.ManagedThreadId != PluginClass.m_MainThreadId)
                MyDispatcher.InvokeShutdown();
        }

        public void Dispose()
        {
        }
    }
    public class InvisibleFormDispatcher : System.Windows.Forms.Control
    {
        protected override void SetVisibleCore(bool value)
        {
            // The handle is created before visibility is forced to false, so the control keeps a
            // handle while never being shown.
            if (!IsHandleCreated)
                this.CreateHandle();
            value = false;
            base.SetVisibleCore(value);
        }

        public InvisibleFormDispatcher()
            : this("Event Target " + Thread.CurrentThread.Name + Thread.CurrentThread.ManagedThreadId + " (" + Thread.CurrentThread.GetApartmentState() + ", " + AppDomain.GetCurrentThreadId() + ")")
        {
        }
        public InvisibleFormDispatcher(string title)
        {
            bool dump = false;
            Text = title;
            if (dump)
            {
                this.Visible = true;
                this.SetBounds(0, 0, 400, 200);
                var button = new Button();
                button.Text = title;
                button.Width = 400;
                Controls.Add(button);
            }
            else
            {
                this.Visible = false;
                this.SetBounds(0, 0, 0, 0);
            }
            // Reading Handle creates the handle on the constructing thread if it doesn't exist
            // yet; a zero result ends construction with an exception.
            if (Handle == IntPtr.Zero)
            {
                throw new Exception("Could not create thread invisible form");
            }
            if (!dump)
                this.Hide();
        }

        public void Close()
        {
        }
    }
}
