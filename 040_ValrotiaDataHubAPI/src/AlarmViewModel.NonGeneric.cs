namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The view model that DataHubAlarmModel keeps for its conditions and events.
    /// </summary>
    public class AlarmViewModel : AlarmViewModel<DataPoint>
    {
        public AlarmViewModel(IDataHubAlarmModel alarmModel) : base(alarmModel)
        {
        }

        public void Clear(bool clearConditions, bool clearEvents)
        {
            if (clearConditions)
                ActiveConditions.Clear();
            if (clearEvents)
                Events.Clear();
        }
    }
}
