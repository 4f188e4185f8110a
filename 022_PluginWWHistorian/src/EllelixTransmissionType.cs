/*
 * Declares an enum with two values, Streamed and NonStreamed.
 */
namespace Plugin_WWHistorian
{
    public enum EllelixTransmissionType { Streamed, NonStreamed };
}
