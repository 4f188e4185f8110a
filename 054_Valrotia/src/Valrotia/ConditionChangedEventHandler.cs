/*
 * Delegate type of the alarm model's ConditionChanged event, passing ConditionChangedEventArgs.
 */
namespace Valrotia
{
	public delegate void ConditionChangedEventHandler( object sender, ConditionChangedEventArgs e );
}
