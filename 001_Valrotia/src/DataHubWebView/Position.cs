namespace DataHubWebView.Core
{
    /// <summary>
    /// The canvas position of an element (Canvas Left, Right, Top and Bottom; NaN where unset),
    /// kept by the commands for undo and redo.
    /// </summary>
    public class Position
    {
        public Position()
        {
        }

        public Position(double left, double right, double top, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Right { get; set; }

        public double Top { get; set; }

        public double Bottom { get; set; }
    }
}
