using Plugin_Mqtt.Mosquitto;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Mosquitto result codes as plain numbers, for calls that take an int reason code.
    /// </summary>
    public static class MosqErrno
    {
        public const int MOSQ_ERR_SUCCESS = (int)MosquittoError.SUCCESS;
        public const int MOSQ_ERR_UNKNOWN = (int)MosquittoError.UNKNOWN;
    }
}
