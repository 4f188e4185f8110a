namespace Valrotia
{
    /// <summary>
    /// The view model that an AEViewCondition belongs to.
    /// </summary>
    public interface IAlarmViewModel
    {
    }
}
