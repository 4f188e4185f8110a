namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The view model that shows an alarm model's conditions (AEViewCondition.ViewModel).
    /// </summary>
    public interface IAlarmViewModel
    {
    }
}
