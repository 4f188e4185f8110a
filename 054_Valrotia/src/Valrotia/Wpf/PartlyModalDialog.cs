/*
 * Shows this window as a dialog over one owner and returns its result through an awaitable task.
 * ShowDialog shows the window, attaches it to the owner's native handle and disables the owner,
 * then waits on a semaphore from a thread-pool thread. Closing the window, directly or through
 * DialogResult, releases the semaphore in OnClosed, after which the owner is re-enabled and the
 * stored result is returned.
 */
namespace Valrotia.Wpf
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media;

    public class PartlyModalDialog : PersistentWindow
    {
        /// <summary>
        /// Setting this stores the value and closes the window, which ends a pending ShowDialog;
        /// closing the window without setting it leaves the result null.
        /// </summary>
        public bool? DialogResult
        {
            get => _DialogResult;
            set
            {
                _DialogResult = value;
                this.Close();
            }
        }

        #region Public Static Methods

        /// <summary>
        /// Climbs the visual parents to the root; gives null for a null input or for a root that is
        /// not a Control.
        /// </summary>
        public static System.Windows.Controls.Control GetTopLevelControl(DependencyObject control)
        {
            DependencyObject result = control;

            if (control != null)
            {
                DependencyObject tmp = control;

                while ((tmp = VisualTreeHelper.GetParent(tmp)) != null)
                {
                    result = tmp;
                }
            }

            return result as System.Windows.Controls.Control;
        }

        public async Task<bool?> ShowDialog(System.Windows.Controls.Control parent)
        {
            System.Windows.Controls.Control topLevelControlOfParent = GetTopLevelControl(parent);
            HwndSource hwndSourceParent = (HwndSource)PresentationSource.FromVisual(topLevelControlOfParent);

            var result = await ShowDialog(topLevelControlOfParent, hwndSourceParent);

            return result;
        }

        public async Task<bool?> ShowDialog(System.Windows.Controls.Control controlParent, HwndSource parentHwnd)
        {
            Sem = new System.Threading.Semaphore(0, 1);

            // Must come before FromVisual, because a window has no HwndSource until it has been
            // shown.
            this.Show();

            HwndSource parent = parentHwnd;
            HwndSource wnd = (HwndSource)PresentationSource.FromVisual(this);

            WindowWrapper.SetWindowOwner(wnd.Handle, parent.Handle);
            WindowWrapper.SetParent(wnd.Handle, parent.Handle);

            WindowWrapper.ShowMinimizeAndMaximizeButtons(wnd.Handle, false, true);

            // A Window owner is disabled by its handle and any other control through
            // EnablePropertiesDialog; the same split re-enables them below.
            if (controlParent is Window)
            {
                WindowWrapper.EnableHwnd(parent.Handle, false);
            }
            else
            {
                WindowWrapper.EnablePropertiesDialog(controlParent, false);
            }

            this.ShowInTaskbar = false;
            this.ShowInTaskbar = true;

            WindowWrapper.SetForegroundWindow(wnd.Handle);

            // Suspend execution until user dismisses dialog
            await Task.Run(() =>
            {
                // The semaphore starts at zero, so this blocks a pool thread rather than the UI
                // thread until OnClosed releases it.
                Sem.WaitOne();
            });

            if (controlParent is Window)
            {
                var controlParentWindow = controlParent as Window;

                // Enable owner window
                WindowWrapper.EnableHwnd(parent.Handle, true);
                controlParent.Dispatcher.BeginInvoke(new Action (() => controlParentWindow.Activate()));
            }
            else
            {
                WindowWrapper.EnablePropertiesDialog(controlParent, true);
            }

            return this.DialogResult;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Null when the window was shown without ShowDialog, and then nothing is waiting.
            Sem?.Release();

            base.OnClosed(e);
        }

        #endregion Public Static Methods

        #region Private Fields

        private Semaphore Sem;

        private bool? _DialogResult;

        #endregion Private Fields
    }
}
