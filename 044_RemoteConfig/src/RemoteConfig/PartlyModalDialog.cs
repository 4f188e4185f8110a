/*
 * A window shown non-modally while its owner is disabled, so the caller can await a result without
 * blocking the UI thread. ShowDialog waits on a semaphore that OnClosing releases, then re-enables
 * and activates the owner and returns DialogResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig
{
    public class PartlyModalDialog : PersistentWindow
    {
        private Semaphore Sem;
        private bool? _DialogResult;
        public new bool? DialogResult
        {
            get { return _DialogResult; }
            set
            {
                // Setting DialogResult closes the window only when the value changes; assigning
                // the value it already holds returns early and leaves the window open.
                if (Nullable.Equals(_DialogResult, value)) return;
                _DialogResult = value;
                OnPropertyChanged("DialogResult");
                Close();
            }
        }
        public async Task<bool?> ShowDialog(Control parentControl)
        {
            Window parentWindow = Window.GetWindow(parentControl);
            try
            {
                Owner = parentWindow;
                if (parentWindow != null) parentWindow.IsEnabled = false;
                Sem = new Semaphore(0, 1);
                Show();
                // The wait runs on a thread-pool thread, so the dispatcher keeps processing this
                // window's messages.
                await Task.Run(() => Sem.WaitOne());
                Sem.Dispose();
                Sem = null;
            }
            finally
            {
                if (parentWindow != null)
                {
                    parentWindow.IsEnabled = true;
                    parentWindow.Activate();
                }
            }
            return DialogResult;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (Sem != null) Sem.Release();
            base.OnClosing(e);
        }
    }
}
