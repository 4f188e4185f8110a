/*
 * Abstract base for commands that set the toolbar visibility of one UI element. It passes that
 * element and the subclass's ShowToolbar value to App.ToggleToolbarVisibility, and only in login
 * or design mode.
 */
using System.Windows;
using System.Windows.Markup;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView.Core;

namespace DataHubWebView
{
    public abstract class ControlToolbarVisibilityCommand : WebViewCommand
    {
        public ControlToolbarVisibilityCommand()
        {
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsLoginOrDesignMode)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            var target = parameter as FrameworkElement;
            // A null parameter, or one that is not a FrameworkElement, is ignored without any
            // message.
            if (target != null)
            {
                App.ToggleToolbarVisibility(target, this.ShowToolbar);
            }
        }

        protected abstract bool? ShowToolbar { get; }
    }
}
