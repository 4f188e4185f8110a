/*
 * Handler signature that receives the sender and an AreaCreatedEventArgs instance.
 */
namespace Valrotia
{
    public delegate void AreaCreatedEventHandler(object sender, AreaCreatedEventArgs e);
}
