//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// Signature for ConditionChanged handlers, with the event data carried in
  /// ConditionChangedEventArgs.
  /// </summary>
  public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e);
  //////////////////////////////////////////////////////////////////////
}
