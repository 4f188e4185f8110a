/*
 * Forwards trace events from the OPC UA stack into the host log. The constructor subscribes to the
 * stack's tracing event, and OnTerminate unsubscribes. Each event that passes the current trace
 * mask is queued, and a drain is scheduled on this thread through RunInThreadAsync. The drain
 * formats each queued message, maps its trace mask to a log level and writes it with DataHubLog.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using Valrotia;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// OPCUA Log Thread
    /// </summary>
    public class OpcUaLogTraceThread : OpcUaThread
    {
        /// <summary>
        /// 메세지 전송
        /// </summary>
        private ConcurrentQueue<TraceEventArgs> m_messages = new ConcurrentQueue<TraceEventArgs>();

        /// <summary>
        /// 생성자
        /// </summary>
        public OpcUaLogTraceThread()
        {
            // The subscription is made at construction, so events can be queued before Run is
            // called.
            Utils.Tracing.TraceEventHandler += TraceEventHandler;
        }

        /// <summary>
        /// override run
        /// </summary>
        public override void Run()
        {
            base.Run();
            this.SetTypeName("OPC UA Tracer");
            this.SetDescription("Tracer of OPC UA");
            OnUpdateStatus("Running");

            Utils.Trace(Utils.TraceMasks.Operation, "Trace run");
        }

        /// <summary>
        /// override Terminate
        /// </summary>
        public override void OnTerminate()
        {
            base.OnTerminate();

            Utils.Trace(Utils.TraceMasks.Operation, "Trace terminated");
            // Without this removal, the tracing event would keep delivering messages to this
            // instance after termination.
            Utils.Tracing.TraceEventHandler -= TraceEventHandler;
        }

        /// <summary>
        /// OPC UA에 log event 들어오면 처리됨
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TraceEventHandler(object sender, TraceEventArgs e)
        {
            // An event is dropped unless its mask shares at least one bit with the current global
            // TraceMask.
            if ((Utils.TraceMask & e.TraceMask) == 0)
                return;

            m_messages.Enqueue(e);
            // Each event schedules its own drain, but one drain can empty messages queued by other
            // events, so a later drain may find fewer items.
            RunInThreadAsync(delegate { WriteLine(); });
        }

        /// <summary>
        /// write log line
        /// </summary>
        private void WriteLine()
        {
            try
            {
                // The count is read once, so a drain handles at most the items present at its
                // start, and newer items wait for their own event's drain.
                var length = m_messages.Count();
                for (int i = 0 ; i < length ; i++)
                {
                    TraceEventArgs eventArgs;
                    // A failed dequeue means another drain already took the item, so it is
                    // skipped.
                    if (m_messages.TryDequeue(out eventArgs) == false)
                        continue;

                    StringBuilder message = new StringBuilder();

                    if (!Object.ReferenceEquals(eventArgs.Arguments, null) &&
                        eventArgs.Arguments.Length > 0)
                    {
                        try
                        {
                            // generate message.
                            message.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, eventArgs.Format, eventArgs.Arguments);
                        }
                        catch (Exception)
                        {
                            // If the placeholders and arguments don't match, the raw format text
                            // is logged instead.
                            message.Append(eventArgs.Format);
                        }
                    }
                    else
                    {
                        // With no arguments the format is appended as-is, so braces are not
                        // parsed, and a null format gives an empty message.
                        if (eventArgs.Format != null)
                        {
                            message.Append(eventArgs.Format);
                        }
                    }

                    WriteLine(eventArgs.TraceMask, message.ToString());
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// write log line
        /// </summary>
        /// <param name="traceMask"></param>
        /// <param name="format"></param>
        private void WriteLine(int traceMask, string format)
        {
            LogFacility logFacility = LogFacility.OPCUA;
            LogLevel logLevel = LogLevel.Diag;
            var category = "[UA]";

            // The switch compares the whole mask exactly, so a combined mask such as
            // Error|StackTrace falls to default and is logged as Debug.
            switch (traceMask)
            {
                case Utils.TraceMasks.Error :
                    logLevel = LogLevel.Error;
                    break;
                case Utils.TraceMasks.Information :
                    logLevel = LogLevel.Diag;
                    break;
                case Utils.TraceMasks.StackTrace :
                    logLevel = LogLevel.Warning;
                    break;
                case Utils.TraceMasks.Operation :
                case Utils.TraceMasks.OperationDetail :
                default :
                    logLevel = LogLevel.Debug;
                    break;
            }

            // For example, the "Trace run" call in Run is written as "[UA] : Trace run" at Debug
            // level.
            DataHubLog(logFacility, logLevel, $"{category} : {format}");
        }
    }
}
