/*
 * Opens the application's modal dialogs and its busy indicator behind IUIManager. Each
 * Show...Dialog method fills an empty window title with the application title, builds the matching
 * dialog control with its size limits and returns the Task from its ShowDialog. The wait message
 * works as a pair: ShowWaitMessage turns the busy indicator on and starts a 100 ms timer,
 * HideWaitMessage only sets a flag, and the next timer tick turns the indicator off and stops the
 * timer.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DataHubWebView.Core;
using Xceed.Wpf.Toolkit;

#pragma warning disable 169

namespace DataHubWebView
{
    /// <summary>
    /// This class allows the main application implementation to host various dialog boxes.
    /// By doing it this way, the main screen has no knowlegde of the actual implementation
    /// of the view / nav modules.  Nor do they have to compile the dependencies on these modules.
    /// </summary>
    public class UIManager : IUIManager
    {
        /// <summary>
        /// The wait model whose indicator the timer tick switches off; replaced on each
        /// ShowWaitMessage call.
        /// </summary>
        private WaitDialogViewModel<ContentControl> _model;

        /// <summary>
        /// Convenience property to get a reference to the MainWindow class.
        /// </summary>
        public IWebViewMain App => Valrotia.Helper.Extensions.RootVisual as IWebViewMain;

        /// <summary>
        /// DispatcherTimer used to give the busyindicator time to show before returning control to the 
        /// thread that is waiting for IsDialogShown to change at the end of ShowDialog<TDialogViewModel>
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Starts true so no wait is pending; ShowWaitMessage clears it and HideWaitMessage sets it
        /// again.
        /// </summary>
        private bool _waitTaskCompleted = true;

        public Task ShowDialogMessage(MessageBoxDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                // App comes from the root visual through an as-cast, so filling in the default
                // title needs that root to implement IWebViewMain.
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogMessageBox {WindowMinimumWidth = 400}.ShowDialog(model);
        }

        public Task ShowInputDialog(InputDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogInputBox {WindowMinimumWidth = 400}.ShowDialog(model);
        }

        public Task ShowMessageHistoryDialog(MessageHistoryViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            // The nested initializer sets WindowInitialWidth on the dialog window's existing view
            // model rather than replacing it, so its other settings stay as they are.
            return new DialogMessageHistory
            {
                WindowMinimumWidth = 400,
                WindowMinimumHeight = 400,
                DialogWindow = { ViewModel = { WindowInitialWidth = 650 } }
            }.ShowDialog(model);
        }

        public Task ShowOptionsDialog(OptionsDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogOptions(model) {WindowMinimumWidth = 400, WindowMinimumHeight = 400}.ShowDialog(model);
        }

        public Task ShowSavePageAsDialog(SavePageDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogSavePageAs(model) {WindowMinimumWidth = 600, WindowMinimumHeight = 400}.ShowDialog(model);
        }

        public Task ShowSecurityDialog(SecurityDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogSecurity().ShowDialog(model);
        }

        public Task ShowTraceFilterConfigurationDialog(TraceFilterConfigViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogTraceFilterConfiguration {WindowMinimumWidth = 400}.ShowDialog(model);
        }

        public Task ShowPropertiesEditorDialog(PropertyEditorDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogPropertyEditor(model) { WindowMinimumWidth = 450 }.ShowDialog(model);
        }

        public Task ShowRemapPointBindingsDialog(RemapPointBindingsDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            // Equal minimum and maximum limits fix both dimensions at 400.
            return new DialogRemapPointBindings
            {
                WindowMinimumWidth = 400,
                WindowMinimumHeight = 400,
                WindowMaximumWidth = 400,
                WindowMaximumHeight = 400,
                DialogWindow = { ViewModel = { WindowInitialWidth = 500 } }
            }.ShowDialog(model);
        }

        public Task ShowEditPointBindingsDialog(EditPointBindingsDialogViewModel model)
        {
            if (String.IsNullOrEmpty(model.WindowTitle))
            {
                model.WindowTitle = this.App.GetApplicationTitle();
            }
            return new DialogEditPointBindings
            {
                WindowMinimumWidth = 400,
                WindowMinimumHeight = 400,
                DialogWindow = { ViewModel = { WindowInitialWidth = 650 } }
            }.ShowDialog(model);
        }


        public void ShowWaitMessage(WaitDialogViewModel<ContentControl> model)
        {
            // Cleared before the indicator is shown so a tick cannot turn it off until
            // HideWaitMessage is called.
            _waitTaskCompleted = false;
            ((BusyIndicator)model.LoadingIndicator).BusyContent = model.Caption ?? model.Message;
            ((BusyIndicator)model.LoadingIndicator).IsBusy = true;
            _model = model;
            // Example: if HideWaitMessage runs 30 ms after a tick, the indicator stays visible
            // about 70 ms more, until the next tick sees the flag.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _timer.Tick += _timer_Tick;
            _timer.Start();
        }

        public void HideWaitMessage()
        {
            // Does not touch the indicator; the timer tick turns it off on the dispatcher thread.
            _waitTaskCompleted = true;
        }


        private void _timer_Tick(object sender, EventArgs e)
        {
            // While the flag is false each tick does nothing, so the timer keeps running until the
            // wait is over.
            if (_waitTaskCompleted)
            {
                ((BusyIndicator)_model.LoadingIndicator).IsBusy = false;
                _timer.Stop();
            }
        }
    }
}
