namespace Valrotia
{
    /// <summary>
    /// Follows the (sender, args) event pattern for source-creation notifications.
    /// </summary>
    public delegate void SourceCreatedEventHandler(object sender, SourceCreatedEventArgs e);
}
