namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// A condition's state and severity together, as AEViewCondition.Status: the alarm table's row
    /// colour is bound to it and picks the brush from both.
    /// </summary>
    public class AEConditionStatus
    {
        public AEStateFlags State { get; private set; }
        public int Severity { get; private set; }

        public AEConditionStatus(AEStateFlags state, int severity)
        {
            State = state;
            Severity = severity;
        }
    }
}
