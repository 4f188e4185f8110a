/*
 * Opens TCP or WebSocket connections on a background thread and raises connection and data events
 * to the consumer. When the consumer is an ISynchronizeInvoke or DispatcherObject, the connection
 * events are run on its thread. Open uses m_IsConnecting as an Interlocked gate so only one
 * connect attempt runs at a time. A successful connect hands the client to a new
 * ReaderWriterThread through BeginCommunicating, and a failure goes to Close, which tears down the
 * communicator and client and raises ConnectFailed. Events from a communicator that has since been
 * replaced are dropped by comparing the sender with the current BackgroundCommunicator.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Threading;

namespace Valrotia.DataHubAPI
{
    public class ConnectionBase
    {
        protected int InputBufferSize = 65536;
        protected ConnectionOptions Options;
        private int IsFailureSentLock = 1;
        protected ReaderWriterThread BackgroundCommunicator;
        protected IGenericClient Client;
        protected ISynchronizeInvoke m_ISynchronizeInvoke;
        protected DispatcherObject m_DispatcherObject;
        public event EventHandler<ConnectionEventArgs> Connecting;
        public event EventHandler<ConnectionEventArgs> ConnectSucceeded;
        public event EventHandler<ConnectionEventArgs> ConnectFailed;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<EventArgs> RecieveDataFullTick;
        public delegate void lambdaExpression();
        /// <summary>
        /// Holds 0 when idle and 1 while a connect thread runs. Open sets it with
        /// Interlocked.Exchange, and the thread's finally block clears it.
        /// </summary>
        protected int m_IsConnecting;

        /// <summary>
        /// ISynchronizeInvoke takes precedence over DispatcherObject. If the target is neither,
        /// every event is raised on whatever thread produces it. Options is stored as the given
        /// reference.
        /// </summary>
        public ConnectionBase(IDataHubEventConsumer target, ConnectionOptions options)
        {
            if (target is ISynchronizeInvoke)
            {
                m_ISynchronizeInvoke = target as ISynchronizeInvoke;
            }
            else
            {
                if (target is DispatcherObject)
                {
                    m_DispatcherObject = target as DispatcherObject;
                }
            }
            Options = options;
        }

        /// <summary>
        /// Does not wait for the handler. Off the target thread, the delegate is queued with
        /// BeginInvoke and this returns before it runs; on the target thread, or with no target, it
        /// runs inline.
        /// </summary>
        private void ExecuteInHandler(ConnectionBase.lambdaExpression d)
        {
            if (m_ISynchronizeInvoke != null)
            {
                if (m_ISynchronizeInvoke.InvokeRequired)
                {
                    m_ISynchronizeInvoke.BeginInvoke(d, null);
                }
                else
                {
                    d();
                }
            }
            else
            {
                if (m_DispatcherObject != null)
                {
                    if (!m_DispatcherObject.Dispatcher.CheckAccess())
                    {
                        m_DispatcherObject.Dispatcher.BeginInvoke(d, null);
                    }
                    else
                    {
                        d();
                    }
                }
                else
                {
                    d();
                }
            }
        }

        /// <summary>
        /// Calls Invoke without checking thread access and blocks until the delegate finishes.
        /// Close relies on this, so teardown is complete before ConnectFailed is queued.
        /// </summary>
        private void ExecuteInHandlerSync(ConnectionBase.lambdaExpression d)
        {
            if (m_ISynchronizeInvoke != null)
            {
                m_ISynchronizeInvoke.Invoke(d, null);
            }
            else
            {
                if (m_DispatcherObject != null)
                {
                    m_DispatcherObject.Dispatcher.Invoke(d, null);
                }
                else
                {
                    d();
                }
            }
        }

        protected void SendConnectionSucceeded()
        {
            // The subscriber check happens before marshalling, whereas the other Send methods
            // check inside the delegate with ?.Invoke.
            if (ConnectSucceeded != null)
            {
                ExecuteInHandler(delegate
                {
                    ConnectSucceeded(this, new ConnectionEventArgs(Options.Hostname, Options.Port));
                });
            }
        }

        /// <summary>
        /// The message can be null, for example when Close runs with no client.
        /// </summary>
        protected void SendConnectionFailed(string message)
        {
            ExecuteInHandler(delegate
            {
                ConnectFailed?.Invoke(this, new ConnectionEventArgs(Options.Hostname, Options.Port, message));
            });
        }

        protected void SendConnecting()
        {
            ExecuteInHandler(delegate
            {
                Connecting?.Invoke(this, new ConnectionEventArgs(Options.Hostname, Options.Port));
            });
        }

        /// <summary>
        /// Registers a callback with the communicator before raising DataReceived. With no
        /// DataReceived subscriber, or if anything throws, DataProcessingComplete is called at once
        /// so the communicator is not left waiting. With a subscriber, this method never calls it,
        /// and the consumer can signal it through the public DataProcessingComplete.
        /// </summary>
        protected void SendDataReceived(byte[] bytes)
        {
            try
            {
                BackgroundCommunicator?.WaitForDataProcessing(delegate
                {
                    // RecieveDataFullTick is raised with null event args.
                    RecieveDataFullTick?.Invoke(this, null);
                });
                if (DataReceived != null)
                {
                    // Not passed through ExecuteInHandler, so it runs on whichever thread raised
                    // the communicator's DataReceived.
                    TriggerDataReceived(bytes);
                }
                else
                {
                    DataProcessingComplete();
                }
            }
            catch
            {
                DataProcessingComplete();
            }
        }

        protected void TriggerDataReceived(byte[] bytes)
        {
            DataReceived?.Invoke(this, new DataReceivedEventArgs(bytes));
        }

        public void DataProcessingComplete()
        {
            BackgroundCommunicator?.DataProcessingComplete();
        }

        /// <summary>
        /// Joins the messages of the whole InnerException chain with ": ". For example, an outer
        /// "Connect failed" with an inner "Host not found" gives "Connect failed: Host not found".
        /// </summary>
        public string ExceptionMessage(Exception e)
        {
            string text;

            text = e.Message;
            while((e = e.InnerException) != null)
            {
                text = text + ": " + e.Message;
            }
            return text;
        }

        /// <summary>
        /// A new Thread is a foreground thread by default. The Open overrides ignore the returned
        /// Thread.
        /// </summary>
        protected Thread RunThread(ConnectionBase.lambdaExpression expression)
        {
            Thread thread;

            thread = new Thread(new ParameterizedThreadStart(ThreadRunner));
            thread.Start(expression);
            return thread;
        }

        private void ThreadRunner(object parameter)
        {
            (parameter as ConnectionBase.lambdaExpression)();
        }

        /// <summary>
        /// Silently drops the string when disconnected. The base IsDisconnected is always true, so
        /// sending only happens through subclasses that override it.
        /// </summary>
        public virtual void Send(string s)
        {
            if (!IsDisconnected)
            {
                BackgroundCommunicator?.Send(s);
            }
        }

        private void BackgroundThread_ConnectionFailed(object sender, string e)
        {
            // BeginCommunicating replaces the communicator without disposing the old one, so an
            // old one can still raise events. Only the current communicator triggers Close.
            if (sender == BackgroundCommunicator)
            {
                Close(e);
                return;
            }
            Console.WriteLine("Close received on stale connection");
        }

        /// <summary>
        /// Detaches the old communicator's handlers before replacing it, so the old one no longer
        /// reaches this object through these handlers.
        /// </summary>
        protected void BeginCommunicating(IGenericClient client)
        {
            if (BackgroundCommunicator != null)
            {
                BackgroundCommunicator.DataReceived -= BackgroundReceiver_DataReceived;
                BackgroundCommunicator.ConnectionFailed -= BackgroundThread_ConnectionFailed;
            }
            BackgroundCommunicator = new ReaderWriterThread(client);
            BackgroundCommunicator.DataReceived += BackgroundReceiver_DataReceived;
            BackgroundCommunicator.ConnectionFailed += BackgroundThread_ConnectionFailed;
            BackgroundCommunicator.Start();
        }

        private void BackgroundReceiver_DataReceived(object sender, byte[] e)
        {
            if (sender == BackgroundCommunicator)
            {
                SendDataReceived(e);
                return;
            }
            Console.WriteLine("Data received on stale connection");
        }

        private void CancelSenderAndReceiver(ReaderWriterThread backgroundCommunicator)
        {
            if (backgroundCommunicator != null)
            {
                backgroundCommunicator.Dispose();
            }
            // Clears the field only if it still holds the disposed communicator, so a newer one
            // installed in the meantime survives.
            if (BackgroundCommunicator == backgroundCommunicator)
            {
                BackgroundCommunicator = null;
            }
        }

        public virtual void Close(string message)
        {
            ReaderWriterThread backgroundCommunicator;

            if (Client != null)
            {
                // Captured before marshalling, so the delegate disposes the communicator that was
                // current when Close was called.
                backgroundCommunicator = BackgroundCommunicator;
                ExecuteInHandlerSync(delegate
                {
                    CancelSenderAndReceiver(backgroundCommunicator);
                    try
                    {
                        // Exceptions from Abort are swallowed so that Client is still cleared and
                        // ConnectFailed still fires.
                        Client?.Abort();
                    }
                    catch
                    {
                    }
                    Client = null;
                });
            }
            else
            {
                // With no client there is nothing to tear down. The message is nulled, so a
                // repeated Close raises ConnectFailed with a null message.
                message = null;
            }
            SendConnectionFailed(message);
        }

        protected virtual void ConnectionSucceeded()
        {
            SendConnectionSucceeded();
        }

        protected virtual void ConnectionFailed(string message)
        {
            Client = null;
            SendConnectionFailed(message);
        }

        public virtual void Open()
        {
        }

        protected void SetOpening()
        {
            SendConnecting();
            // Resets IsFailureSentLock to 0 with Interlocked.Exchange at the start of each
            // attempt.
            Interlocked.Exchange(ref IsFailureSentLock, 0);
        }

        /// <summary>
        /// Base defaults: always disconnected, never connected.
        /// </summary>
        public virtual bool IsDisconnected => true;

        public virtual bool IsConnecting
        {
            get
            {
                // object.Equals boxes both ints and compares them by value, which is equivalent to
                // m_IsConnecting == 1.
                return object.Equals(m_IsConnecting, 1);
            }
        }

        public virtual bool IsConnected => false;
    }

    public class TcpConnection : ConnectionBase
    {
        public TcpConnection(IDataHubEventConsumer target, ConnectionOptions options) : base(target, options)
        {
        }

        /// <summary>
        /// Client.State is compared with raw values. A state other than 0 or 1 makes IsConnected
        /// and IsDisconnected both false.
        /// </summary>
        public override bool IsConnected => Client != null && Client.State == 1;

        public override bool IsDisconnected => Client == null || Client.State == 0;

        public bool IsIdle
        {
            get
            {
                // The Client null check is already part of IsDisconnected, so this equals
                // IsDisconnected.
                return Client == null || IsDisconnected;
            }
        }

        public override void Open()
        {
            // IsIdle is checked first, and the exchange runs only when idle. Only the caller that
            // swaps 0 to 1 starts a thread, so concurrent Open calls launch at most one. Open
            // returns immediately, and the outcome arrives through events.
            if (IsIdle && Interlocked.Exchange(ref m_IsConnecting, 1) == 0)
            {
                RunThread(delegate
                {
                    try
                    {
                        // Close leaves Client null, so a reopen creates a new client.
                        if (Client == null)
                        {
                            Client = new TcpSocketClient();
                        }
                        SetOpening();
                        // TCP connections never use a proxy, so any proxy is cleared.
                        Client?.SetProxy(null);
                        (Client as TcpSocketClient)?.Connect(Options);
                        // Reached only if Connect did not throw, so a failed connect never creates
                        // a communicator.
                        BeginCommunicating(Client);
                        ConnectionSucceeded();
                        return;
                    }
                    catch (Exception e)
                    {
                        Close(ExceptionMessage(e));
                        return;
                    }
                    finally
                    {
                        // Runs after ConnectionSucceeded or Close, so the flag still reads 1 while
                        // those handlers are invoked inline.
                        Interlocked.Exchange(ref m_IsConnecting, 0);
                    }
                });
            }
        }
    }

    public class WebSocketConnection : ConnectionBase
    {
        public override bool IsConnecting
        {
            get
            {
                // Also requires a client, unlike the base IsConnecting.
                return Client != null && object.Equals(m_IsConnecting, 1);
            }
        }

        public override bool IsConnected => Client != null && Client.State == WebSocketClient.ClientState.CONNECTED;

        public override bool IsDisconnected
        {
            get
            {
                // Every state other than CONNECTED counts as disconnected, including mid-connect,
                // so Send drops data until CONNECTED.
                return Client == null || !(Client.State == WebSocketClient.ClientState.CONNECTED);
            }
        }

        public bool IsIdle
        {
            get
            {
                // Open proceeds only from these four states. CONNECTED and any other state block
                // it.
                return Client == null || Client.State == WebSocketClient.ClientState.IDLE || Client.State == WebSocketClient.ClientState.CONNECT_FAILED || Client.State == WebSocketClient.ClientState.CLOSED;
            }
        }

        public WebSocketConnection(IDataHubEventConsumer target, ConnectionOptions options) : base(target, options)
        {
            // The client exists before the first Open, so Client != null does not by itself mean a
            // connection was attempted.
            Client = new WebSocketClient();
        }

        public override void Open()
        {
            if (IsIdle && Interlocked.Exchange(ref m_IsConnecting, 1) == 0)
            {
                RunThread(delegate
                {
                    try
                    {
                        if (Client == null)
                        {
                            Client = new WebSocketClient();
                        }
                        SetOpening();
                        // ServicePointManager.SecurityProtocol is process-wide, so this setting
                        // also applies to other connections in the process that use it.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                            | System.Net.SecurityProtocolType.Tls11
                            | System.Net.SecurityProtocolType.Tls12;
                        // When set, the validation callback returns true for any certificate and
                        // chain. Otherwise null is passed.
                        if (Options.AcceptInvalidCertificates)
                        {
                            (Client as WebSocketClient)?.SetCertificateValidationFunction((object x, X509Certificate y, X509Chain z, System.Net.Security.SslPolicyErrors w) => { return true; });
                        }
                        else
                        {
                            (Client as WebSocketClient)?.SetCertificateValidationFunction(null);
                        };
                        // Same test as HasProxyCredentials. Without both a username and a
                        // password, no proxy is used even if ProxyHostname is set.
                        if (!string.IsNullOrEmpty(Options.ProxyUsername) && !string.IsNullOrEmpty(Options.ProxyPassword))
                        {
                            var proxy = new WebProxy(Options.ProxyHostname, Options.ProxyPort);
                            proxy.Credentials = new NetworkCredential(Options.ProxyUsername, Options.ProxyPassword);
                            Client?.SetProxy(proxy);
                        }
                        else
                        {
                            Client?.SetProxy(null);
                        };
                        (Client as WebSocketClient)?.Connect(Options);
                        BeginCommunicating(Client);
                        ConnectionSucceeded();
                        return;
                    }
                    catch (Exception e)
                    {
                        // Client is non-null here, so Close passes the exception text through to
                        // ConnectFailed.
                        Close(ExceptionMessage(e));
                        return;
                    }
                    finally
                    {
                        Interlocked.Exchange(ref m_IsConnecting, 0);
                    }
                });
            }
        }
    }
}
