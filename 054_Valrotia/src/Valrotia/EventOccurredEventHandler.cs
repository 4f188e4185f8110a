/*
 * Delegate type of the alarm model's EventOccurred event, passing EventOccurredEventArgs.
 */
namespace Valrotia
{
	public delegate void EventOccurredEventHandler( object sender, EventOccurredEventArgs e );
}
