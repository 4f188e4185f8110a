namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The condition states a view tests with AEStateFlags.HasFlag. Shelved has no name in
    /// AEStateFlags.Parse; the hub sends it in the numeric form.
    /// </summary>
    public static class AEConditionState
    {
        public const int Active = AEStateFlags.Active;
        public const int Acknowledged = AEStateFlags.Acked;
        public const int Unacknowledged = AEStateFlags.NeedAck;
        public const int Shelved = 0x40;
    }
}
