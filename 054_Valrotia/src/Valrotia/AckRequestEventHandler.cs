/*
 * Delegate type of the alarm model's AckRequested event, passing sender and AckRequestEventArgs.
 */
namespace Valrotia
{
    public delegate void AckRequestEventHandler(object sender, AckRequestEventArgs e);
}
