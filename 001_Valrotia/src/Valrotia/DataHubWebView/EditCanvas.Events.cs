using Valrotia.DataHubWebView.Controls;
namespace Valrotia.DataHubWebView {
    public partial class EditCanvas : System.Windows.Controls.Canvas, IPage {
        /// <summary>
        /// Each accessor combines into or removes from its own backing delegate and takes no lock,
        /// so subscribe and unsubscribe on the UI thread that owns this canvas. Adding or removing
        /// a null handler leaves the list unchanged.
        /// </summary>
        private System.EventHandler<MouseCaptureEventArgs> ee;
        public event System.EventHandler<MouseCaptureEventArgs> ZoomFocalPointCaptured {
            add { ee += value; }
            remove { ee -= value; }
        }
        /// <summary>
        /// Adding the same handler twice makes it run twice per raise. Each removal takes off only
        /// its last matching occurrence, and removing a handler that was never added does nothing.
        /// </summary>
        private System.Windows.Input.MouseEventHandler ef;
        public event System.Windows.Input.MouseEventHandler TargetDynamicElementCaptured {
            add { ef += value; }
            remove { ef -= value; }
        }
        private System.EventHandler eg;
        public event System.EventHandler SelectedElementsMoving {
            add { eg += value; }
            remove { eg -= value; }
        }
        private System.EventHandler eh;
        public event System.EventHandler PlatformSupportChanged {
            add { eh += value; }
            remove { eh -= value; }
        }
        private System.EventHandler ei;
        public event System.EventHandler PagePropertiesChanged {
            add { ei += value; }
            remove { ei -= value; }
        }
        private System.EventHandler ej;
        public event System.EventHandler PageLoadStarted {
            add { ej += value; }
            remove { ej -= value; }
        }
        private System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> ek;
        public event System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> PageLoadProgressChanged {
            add { ek += value; }
            remove { ek -= value; }
        }
        private System.EventHandler el;
        public event System.EventHandler PageLoadReadyToBind {
            add { el += value; }
            remove { el -= value; }
        }
        private System.EventHandler em;
        public event System.EventHandler PageLoadComplete {
            add { em += value; }
            remove { em -= value; }
        }
        private System.EventHandler en;
        public event System.EventHandler PageUnloading {
            add { en += value; }
            remove { en -= value; }
        }
        private System.EventHandler<CommandEventArgs> eo;
        public event System.EventHandler<CommandEventArgs> CommandStateChanged {
            add { eo += value; }
            remove { eo -= value; }
        }
        private System.EventHandler<CommandRequestedEventArgs> ep;
        public event System.EventHandler<CommandRequestedEventArgs> CommandRequested {
            add { ep += value; }
            remove { ep -= value; }
        }
        private System.EventHandler<MousePositionEventArgs> eq;
        public event System.EventHandler<MousePositionEventArgs> MousePositionChanged {
            add { eq += value; }
            remove { eq -= value; }
        }
        /// <summary>
        /// Handlers share one event argument object, so with several subscribers each can see and
        /// overwrite what an earlier one set.
        /// </summary>
        private System.EventHandler<IsRunModeEventArgs> er;
        public event System.EventHandler<IsRunModeEventArgs> IsRunModeRequested {
            add { er += value; }
            remove { er -= value; }
        }
    }
}
