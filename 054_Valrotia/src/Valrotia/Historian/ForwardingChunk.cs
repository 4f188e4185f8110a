namespace Valrotia.Historian
{
    public class ForwardingChunk
    {
        public HistorianVQT[] Points { get; set; }

        /// <summary>
        /// Used for cursor-based forwarding
        /// Will be a JSON encoded string of the most recent time each connected client has received data for this datasource.
        /// Each client has a UID assigned by the server that is forwarding the data.
        /// Handling of this metadata, and "batching" of CheckPoint "acknowledgement" is up to client and server implementation.
        /// </summary>
        public string CheckPoint { get; set; }
    }
}
