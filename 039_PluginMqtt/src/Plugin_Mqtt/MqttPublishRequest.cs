namespace Plugin_Mqtt {
    public class MqttPublishRequest {
        public string Topic { get; set; }
        public string Payload { get; set; }
        /// <summary>
        /// Null leaves retain unspecified.
        /// </summary>
        public bool? Retain { get; set; }
    }
}
