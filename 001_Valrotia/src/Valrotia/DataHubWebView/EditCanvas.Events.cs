/*
 * Declares the canvas's public notifications (capture of a zoom focal point or dynamic element,
 * selection moves, platform-support and page-property changes, the page-load stages, unloading,
 * command state and requests, mouse position, and run-mode requests). Each is an event with
 * explicit add and remove accessors over its own private delegate field. Subscribers can only
 * attach and detach through the public event, so only code inside EditCanvas can invoke a field to
 * raise it.
 */
using Valrotia.DataHubWebView.Controls;
namespace Valrotia.DataHubWebView {
    public partial class EditCanvas : System.Windows.Controls.Canvas, IPage {
        /// <summary>
        /// Each backing field stays null until a handler is added and returns to null once the last
        /// one is removed, so raising code must check for null first. Adding the same handler twice
        /// makes it run twice per raise.
        /// </summary>
        private System.EventHandler<MouseCaptureEventArgs> m_ZoomFocalPointCaptured;
        public event System.EventHandler<MouseCaptureEventArgs> ZoomFocalPointCaptured {
            add { m_ZoomFocalPointCaptured += value; }
            // Removing a handler that was never added changes nothing; if it was added more than
            // once, only its last occurrence is removed.
            remove { m_ZoomFocalPointCaptured -= value; }
        }
        /// <summary>
        /// Uses the WPF mouse delegate, so handlers receive MouseEventArgs and can query position
        /// relative to any element.
        /// </summary>
        private System.Windows.Input.MouseEventHandler m_TargetDynamicElementCaptured;
        public event System.Windows.Input.MouseEventHandler TargetDynamicElementCaptured {
            add { m_TargetDynamicElementCaptured += value; }
            remove { m_TargetDynamicElementCaptured -= value; }
        }
        private System.EventHandler m_SelectedElementsMoving;
        public event System.EventHandler SelectedElementsMoving {
            add { m_SelectedElementsMoving += value; }
            remove { m_SelectedElementsMoving -= value; }
        }
        private System.EventHandler m_PlatformSupportChanged;
        public event System.EventHandler PlatformSupportChanged {
            add { m_PlatformSupportChanged += value; }
            remove { m_PlatformSupportChanged -= value; }
        }
        private System.EventHandler m_PagePropertiesChanged;
        public event System.EventHandler PagePropertiesChanged {
            add { m_PagePropertiesChanged += value; }
            remove { m_PagePropertiesChanged -= value; }
        }
        private System.EventHandler m_PageLoadStarted;
        public event System.EventHandler PageLoadStarted {
            add { m_PageLoadStarted += value; }
            remove { m_PageLoadStarted -= value; }
        }
        /// <summary>
        /// ProgressChangedEventArgs carries an integer percentage and an optional user-state object
        /// to each handler.
        /// </summary>
        private System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> m_PageLoadProgressChanged;
        public event System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> PageLoadProgressChanged {
            add { m_PageLoadProgressChanged += value; }
            remove { m_PageLoadProgressChanged -= value; }
        }
        private System.EventHandler m_PageLoadReadyToBind;
        public event System.EventHandler PageLoadReadyToBind {
            add { m_PageLoadReadyToBind += value; }
            remove { m_PageLoadReadyToBind -= value; }
        }
        private System.EventHandler m_PageLoadComplete;
        public event System.EventHandler PageLoadComplete {
            add { m_PageLoadComplete += value; }
            remove { m_PageLoadComplete -= value; }
        }
        private System.EventHandler m_PageUnloading;
        public event System.EventHandler PageUnloading {
            add { m_PageUnloading += value; }
            remove { m_PageUnloading -= value; }
        }
        private System.EventHandler<CommandEventArgs> m_CommandStateChanged;
        public event System.EventHandler<CommandEventArgs> CommandStateChanged {
            add { m_CommandStateChanged += value; }
            remove { m_CommandStateChanged -= value; }
        }
        private System.EventHandler<CommandRequestedEventArgs> m_CommandRequested;
        public event System.EventHandler<CommandRequestedEventArgs> CommandRequested {
            add { m_CommandRequested += value; }
            remove { m_CommandRequested -= value; }
        }
        private System.EventHandler<MousePositionEventArgs> m_MousePositionChanged;
        public event System.EventHandler<MousePositionEventArgs> MousePositionChanged {
            add { m_MousePositionChanged += value; }
            remove { m_MousePositionChanged -= value; }
        }
        private System.EventHandler<IsRunModeEventArgs> m_IsRunModeRequested;
        public event System.EventHandler<IsRunModeEventArgs> IsRunModeRequested {
            add { m_IsRunModeRequested += value; }
            remove { m_IsRunModeRequested -= value; }
        }
    }
}
