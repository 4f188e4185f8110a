/*
 * Sends a packet to one connected plugin as a single text command and tracks the send through
 * StreamState, raising StateChanged on each change. Send finds the target connection by sender
 * handle, by host and port, or by connection label. Transmit then builds the command, moves to
 * InProgress, which arms a one-shot timeout, and hands the command to the owner. A synchronous
 * send blocks until UpdateSendStatus reports the matching transaction id or the timeout passes; an
 * asynchronous send counts as success at once. Every outcome passes through a result state and
 * returns to Ready, the only state that accepts a new Send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Text;

namespace Valrotia.Streaming
{
    public class PacketStreamer
    {
        public StreamState State { get; private set; }

        public byte[] CurrentPacket { get; private set; }

        public ThreadClass Owner { get; private set; }

        public DataHubClientInfo Target { get; private set; }

        public string ConnLabel { get; private set; }

        public string Hostname { get; private set; }

        public int Port { get; private set; }

        public string StreamId { get; private set; }

        /// <summary>
        /// Transaction id. Transmit increments it before use, so the first send uses 1, and
        /// responses and timer ticks are matched against it.
        /// </summary>
        public int Txid { get; private set; }

        public StreamFlags Flags { get; private set; }

        public int ChunkSize { get; private set; }

        public DataHubCommandSender Sender { get; private set; }

        public event EventHandler<StreamStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Starts with zero permits, so a synchronous Wait blocks until a matching response
        /// releases it.
        /// </summary>
        private SemaphoreSlim TransmitSemaphore = new SemaphoreSlim(0);

        private Timer TimeoutTimer;

        private int TimeoutMs;

        /// <summary>
        /// True only while a synchronous Transmit is waiting; it gates semaphore releases.
        /// </summary>
        private bool IsCurrentSync;

        /// <summary>
        /// Result of the latest transmission, written by Transmit or by RespondToTransmit.
        /// </summary>
        private bool TransmitResponse;

        public PacketStreamer(ThreadClass owner)
        {
            Owner = owner;
            StreamId = Guid.NewGuid().ToString();
            ChunkSize = 102400;
            State = StreamState.Ready;
            // 30 s bounds both the InProgress timer and the synchronous wait.
            TimeoutMs = 30000;

            // Fire a timer event on a thread pool thread
            TimeoutTimer = new Timer(TimeoutTimerTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        public PacketStreamer(ThreadClass owner, string host, int port) : this(owner)
        {
            Hostname = host;
            Port = port;
            ConnLabel = null;
        }

        public PacketStreamer(ThreadClass owner, string connLabel) : this(owner)
        {
            Hostname = null;
            Port = 0;
            ConnLabel = connLabel;
        }

        public PacketStreamer(ThreadClass owner, DataHubCommandSender sender) : this(owner)
        {
            this.SetSender(sender);
        }

        public void SetSender(DataHubCommandSender sender)
        {
            Sender = sender;
        }

        private void TimeoutTimerTick(object state)
        {
            // The tick runs on a thread-pool thread, so the timeout is posted to the owner's
            // thread, where the state and Txid are checked again. A tick left over from an earlier
            // send, whose Txid has since moved on, does nothing.
            if (this.State == StreamState.InProgress)
            {
                int txid = this.Txid;
                this.Owner
                    .RunInThreadAsync(() =>
                    {
                        if (this.State == StreamState.InProgress && this.Txid == txid)
                        {
                            this.TransmissionTimeout();
                        }
                    });
            }
        }

        private void StartTimeoutTimer(int milliseconds)
        {
            this.TimeoutTimer.Change(milliseconds, Timeout.Infinite);
        }

        private void CancelTimeoutTimer()
        {
            this.TimeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void TransmissionTimeout()
        {
            // A timeout reports TimedOut and then returns to Ready so a new Send is accepted.
            this.ChangeState(StreamState.TimedOut);
            this.ChangeState(StreamState.Ready);
        }

        public DataHubClientInfo FindTarget()
        {
            DataHubClientInfo retVal = null;

            var connections = this.Owner
                .GetAllClientInfo();

            // There are three ways to find the target, chosen by what was configured. In each, the
            // first running connection that matches wins, and null means none matched.
            if (this.Sender != null)
            {
                // Look for the object with the matching Sender

                retVal = connections
                    .Where(x => x.Status == "Running" && (UIntPtr) x.PluginAddress == this.Sender.PluginHandle)
                    .FirstOrDefault();
            }
            else if (string.IsNullOrEmpty(this.ConnLabel))
            {
                // Find non-tunneled connections to the target host/port
                string searchString = string.Format("{0}:{1}", this.Hostname, this.Port);

                // Example: Hostname srv and Port 4000 match any outgoing TCP or WebSocket
                // connection whose label contains srv:4000.
                retVal = connections
                    .Where(x => (x.Type == "TCP Outgoing" || x.Type == "WebSocket Outgoing") && x.Status == "Running" && x.Label.Contains(searchString))
                    .FirstOrDefault();
            }
            else
            {
                // Look for the tunnel endpoint
                var tunnels = this.Owner
                    .GetTunnelInfo();

                // Tunnel mode needs an exact label match on a running connection whose type
                // contains Outgoing.
                retVal = connections
                    .Where(x => x.Status == "Running" && x.Type.Contains("Outgoing") && x.Label == this.ConnLabel)
                    .FirstOrDefault();
            }

            return retVal;
        }

        private void ChangeState(StreamState state)
        {
            var oldState = State;
            // Setting the current state again does nothing, not even the event.
            if (oldState != state)
            {
                // Start/stop timeout timer
                if (state == StreamState.InProgress)
                {
                    // Entering InProgress arms the one-shot timeout; leaving it for any state
                    // disarms it.
                    this.StartTimeoutTimer(this.TimeoutMs);
                }
                else
                {
                    this.CancelTimeoutTimer();
                }

                // Update the internal state and fire the state change callback
                State = state;
                StateChanged?.Invoke(this, new StreamStateChangedEventArgs(oldState, state));
            }
        }

        public bool UpdateSendStatus(int txid, bool success)
        {
            bool retVal = false;

            // A status for another transaction is logged as stale and returns false without
            // touching the current send.
            if (txid == Txid)
            {
                this.RespondToTransmit(success);
                retVal = true;
            }
            else
            {
                var msg = String.Format("Streamer: stale transaction status message: {0} (expected {1})", txid, Txid);
                this.Owner.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_WARNING, msg);
            }

            return retVal;
        }

        public bool Send(string command, string ackCommand, string packet, bool sync, params string[] arguments)
        {
            return Send(command, ackCommand, Encoding.UTF8.GetBytes(packet), sync, arguments);
        }

        public bool Send(string command, string ackCommand, byte[] packet, bool sync, params string[] arguments)
        {
            bool retVal = false;

            // Any state other than Ready means a send is under way, so the call returns false with
            // no state change.
            if (this.State == StreamState.Ready)
            {
                Target = FindTarget();

                if (Target != null)
                {
                    // Cache the packet and disptach transmission to streaming thread
                    this.CurrentPacket = packet;
                    retVal = Transmit(command, ackCommand, packet, arguments, sync);

                    if (retVal)
                    {
                        this.ChangeState(StreamState.Succeeded);
                        // Each result state is followed at once by Ready, so listeners see the
                        // outcome and then readiness.
                        this.ChangeState(StreamState.Ready);
                    }
                    else
                    {
                        this.ChangeState(StreamState.Failed);
                        this.ChangeState(StreamState.Ready);
                    }
                }
                else
                {
                    // Rejected means no matching running connection was found.
                    this.ChangeState(StreamState.Rejected);
                    this.ChangeState(StreamState.Ready);
                }
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        private bool Transmit(string command, string ackCommand, byte[] content, string[] arguments, bool sync)
        {
            this.TransmitResponse = false;

            var commandArgs = new List<string>();

            // Command name
            commandArgs.Add(command);

            // Stream ID
            commandArgs.Add(LispString.EscapedString(this.StreamId.ToString()));

            // TXID
            commandArgs.Add((++this.Txid).ToString());

            // ACK command
            commandArgs.Add(ackCommand);

            // Additional parameters
            commandArgs.Add(this.BuildCommand(arguments, true));

            // Binary content
            var packetSize = content.Length;
            commandArgs.Add(packetSize.ToString());

            // Convert to Base64
            string base64 = Convert.ToBase64String(content, 0, packetSize); // 4/3 * packetSize
            // For a 102400-byte packet, the Base64 text is 136536 characters.
            commandArgs.Add(LispString.EscapedString(base64));

            // Trigger a state change
            this.ChangeState(StreamState.InProgress);
            this.IsCurrentSync = sync;

            // The line sent has the form (command id txid ack (args) size data), with the id,
            // arguments and Base64 data escaped, and ends with a newline.
            object returnValue = Owner.CallPluginThreadFunction(this.Target, "DataHubCommand", this.Flags.HasFlag(StreamFlags.Force), new string[] { this.BuildCommand(commandArgs, false) + "\n" });

            if (sync)
            {
                bool waitSuccess = this.TransmitSemaphore.Wait(this.TimeoutMs);
                // Cleared right after waiting so a response that arrives late no longer releases
                // the semaphore.
                this.IsCurrentSync = false;

                if (!waitSuccess)
                {
                    var msg = String.Format("[{0}] Packet streamer result timed out", Thread.CurrentThread.ManagedThreadId);

                    // A timed-out wait counts as failure even if a response arrives later.
                    this.TransmitResponse = false;
                    this.Owner.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_WARNING, msg);
                }
            }
            else
            {
                // Consider the async stream a success
                this.TransmitResponse = true;
            }

            return this.TransmitResponse;
        }

        /// <summary>
        /// Sends a raw response line to the target of the last Send, outside the state machine;
        /// before any Send, Target is null.
        /// </summary>
        public void Respond(string response)
        {
            object returnValue = Owner
                .CallPluginThreadFunction(
                        this.Target, 
                        "DataHubCommand", 
                        this.Flags.HasFlag(StreamFlags.Force),
                        new string[] { response + "\n" }
                    );
        }

        private void ReleaseSemaphore()
        {
            // Only a waiting synchronous send is released. Releasing after an asynchronous send
            // would leave a permit that makes the next synchronous Wait return at once.
            if (this.IsCurrentSync)
            {
                this.TransmitSemaphore.Release();
            }
        }

        public void RespondToTransmit(bool isSuccess)
        {
            // Only an in-progress send accepts a result.
            if (this.State == StreamState.InProgress)
            {
                this.TransmitResponse = isSuccess;
                this.ReleaseSemaphore();
            }
            else
            {
                // Ignore this callback since the transmission timed out and has already moved on
                this.TransmitResponse = this.TransmitResponse;
            }
        }

        /// <summary>
        /// Example: [a, b] without escaping becomes (a b); with escapeParts each part first goes
        /// through LispString.EscapedString, and null arguments give ().
        /// </summary>
        private string BuildCommand(IEnumerable<string> arguments, bool escapeParts)
        {
            var msg = new StringBuilder();

            msg.Append("(");
            if (arguments != null)
            {
                IEnumerable<string> args;

                if (escapeParts)
                {
                    args = arguments.Select(x => LispString.EscapedString(x));
                }
                else
                {
                    args = arguments;
                }

                msg.Append(string.Join(" ", args));
            }
            msg.Append(")");

            return msg.ToString();
        }

    }

    /// <summary>
    /// Raised by ChangeState only on a real change, so OldState and NewState always differ.
    /// </summary>
    public class StreamStateChangedEventArgs : EventArgs
    {
        public StreamState OldState { get; set; }

        public StreamState NewState { get; set; }

        public StreamStateChangedEventArgs(StreamState oldState, StreamState newState)
        {
            this.OldState = oldState;
            this.NewState = newState;
        }
    }
}
