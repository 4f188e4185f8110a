/*
 * Input gesture that fires on a mouse wheel turn in one direction with given modifier keys, such
 * as Ctrl plus wheel up or down. The base gesture checks the wheel action and modifiers; the
 * override then checks the sign of the wheel delta.
 */
using System.Windows.Input;
using Valrotia.DataHubWebView;

namespace DataHubWebView.Core
{
    public class MouseWheelGesture : MouseGesture
    {
        public static MouseWheelGesture ControlWheelDown
        {
            // Each read builds a new gesture instance.
            get { return new MouseWheelGesture(ModifierKeys.Control) { Direction = Valrotia.DataHubWebView.WheelDirection.Down };}
        }

        public static MouseWheelGesture ControlWheelUp
        {
            get { return new MouseWheelGesture(ModifierKeys.Control) { Direction = WheelDirection.Up }; }
        }

        public MouseWheelGesture()
            : base(MouseAction.WheelClick)
        {
        }

        public MouseWheelGesture(ModifierKeys modifiers)
            : base(MouseAction.WheelClick, modifiers)
        {
        }

        public WheelDirection Direction { get; set; }

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            // The base MouseGesture rejects events that are not wheel events or whose modifier
            // keys differ.
            if (!base.Matches(targetElement, inputEventArgs))
            {
                return false;
            }

            var mouseWheelEventArgs = inputEventArgs as MouseWheelEventArgs;
            if (mouseWheelEventArgs == null)
            {
                return false;
            }

            switch (Direction)
            {
                case WheelDirection.Up:
                    // A positive Delta means the wheel turned up and a negative one down; a zero
                    // Delta or any other Direction never matches.
                    return mouseWheelEventArgs.Delta > 0;
                case WheelDirection.Down:
                    return mouseWheelEventArgs.Delta < 0;
                default:
                    return false;
            }
        }
    }
}
