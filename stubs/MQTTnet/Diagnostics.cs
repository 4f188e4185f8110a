// Stand-in for MQTTnet 2.8's logger: a named logger whose messages reach its subscribers.
using System;

namespace MQTTnet.Diagnostics
{
    public enum MqttNetLogLevel
    {
        Verbose,
        Info,
        Warning,
        Error
    }

    public class MqttNetLogMessage
    {
        public string LogId { get; set; }
        public MqttNetLogLevel Level { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    public class MqttNetLogMessagePublishedEventArgs : EventArgs
    {
        public MqttNetLogMessagePublishedEventArgs(MqttNetLogMessage traceMessage)
        {
            TraceMessage = traceMessage;
        }

        public MqttNetLogMessage TraceMessage { get; }
    }

    public class MqttNetLogger
    {
        readonly string logId;

        public MqttNetLogger(string logId = null)
        {
            this.logId = logId;
        }

        public event EventHandler<MqttNetLogMessagePublishedEventArgs> LogMessagePublished;

        public void Publish(MqttNetLogLevel level, string message, Exception exception = null)
        {
            LogMessagePublished?.Invoke(this, new MqttNetLogMessagePublishedEventArgs(new MqttNetLogMessage { LogId = logId, Level = level, Message = message, Exception = exception }));
        }
    }
}
