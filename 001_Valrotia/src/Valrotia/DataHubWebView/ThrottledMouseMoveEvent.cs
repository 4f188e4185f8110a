/*
 * Coalesces MouseMove events from registered elements so that ThrottledMouseMove fires at most
 * once per rendered frame. The first move raises the event at once and subscribes to
 * CompositionTarget.Rendering. Later moves before the next frame only overwrite the stored sender
 * and args. The rendering handler then unsubscribes and replays the latest pending move, if there
 * is one.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Valrotia.DataHubWebView
{
    public class ThrottledMouseMoveEvent
    {
        bool _awaitingRender;
        bool _awaitingMouseMove;

        object _sender;
        MouseEventArgs _mouseEventArgs;

        UIElement _targetUIElement;

        #region ThrottledMouseMove Event Implementation

        public event MouseEventHandler ThrottledMouseMove;

        public void AddElementToThrottle(UIElement element)
        {
            element.MouseMove += Element_MouseMove;
        }

        public void RemoveElementFromThrottle(UIElement element)
        {
            element.MouseMove -= Element_MouseMove;
        }

        private void Element_MouseMove(object sender, MouseEventArgs e)
        {
            _awaitingMouseMove = true;

            _sender = sender;
            _mouseEventArgs = e;

            if (!_awaitingRender)
            {
                OnThrottledMouseMove();

                _awaitingRender = true;
                CompositionTarget.Rendering += CompositionTarget_Rendering;
            }
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // Unsubscribing first makes this a one-shot callback per throttle window; the next
            // immediate raise subscribes again.
            CompositionTarget.Rendering -= CompositionTarget_Rendering;

            _awaitingRender = false;

            if (_awaitingMouseMove)
            {
                OnThrottledMouseMove();
            }
        }

        protected void OnThrottledMouseMove()
        {
            if (ThrottledMouseMove != null)
                ThrottledMouseMove(_sender, _mouseEventArgs);

            // Reset
            _awaitingMouseMove = false;

            // Clearing these drops references to the last sender and args between raises.
            _sender = null;
            _mouseEventArgs = null;
        }
        #endregion
    }
}
