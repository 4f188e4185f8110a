using System;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// An acknowledgement the alarm model asks for: the listener writes PointValue to the point
    /// PointName.
    /// </summary>
    public class AckRequestEventArgs : EventArgs
    {
        public AECondition Condition { get; private set; }
        public string PointName { get; private set; }
        public string PointValue { get; private set; }

        public AckRequestEventArgs(AECondition condition, string pointName, string pointValue)
        {
            Condition = condition;
            PointName = pointName;
            PointValue = pointValue;
        }
    }
}
