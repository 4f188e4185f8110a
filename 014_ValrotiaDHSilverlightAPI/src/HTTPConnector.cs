/*
 * Carries a DataHub connection over two HTTP requests instead of a socket. A long-lived GET on
 * /socket brings in data, and a POST on /socketIn with a declared ContentLength carries outgoing
 * text; both use the same random sid. openConnection builds the URLs and Connect starts the GET.
 * The GET's response starts the reader thread and then the POST, and the POST's request stream
 * starts the writer thread and marks the link connected. Send only queues text for the writer,
 * each thread is woken through its own AutoResetEvent, async callbacks are marshalled onto the
 * Dispatcher first, and closeConnection returns the state to 1 so openConnection can start over.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Controls;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Net.Browser;
using System.Windows;
namespace Valrotia.DHSilverlightAPI
{
    public class HTTPConnector : DataHubConnector
    {
        private WebClient m_ClientConnection;
        private WebClient m_ReturnConnection;
        private HttpWebRequest m_SendConnection;
        private HttpWebRequest m_ReceiveConnection;
        /// <summary>
        /// Each Set releases one waiting thread, and Sets made while no thread waits collapse into
        /// a single wake-up, so a burst of Send calls may produce just one write.
        /// </summary>
        private AutoResetEvent m_ReadSemaphore, m_WriteSemaphore;
        private Thread m_ReadThread, m_WriteThread;
        /// <summary>
        /// Volatile so the reader and writer loops see the finalizer's false. The flag is only
        /// checked after a wake-up, so stopping also needs a Set.
        /// </summary>
        private volatile bool m_IsRunning = true;
        private Uri m_Url, m_UrlOut;
        private Stream m_InputStream, m_OutputStream;
        /// <summary>
        /// Text queued by Send and drained by the writer thread; every access locks this list
        /// object.
        /// </summary>
        private List<string> PendingOutputs = new List<string>();
        private object m_ConnectionLock = new object();
        /// <summary>
        /// ContentLength declared for each POST request. It starts at 32768 and can only grow, in
        /// SendInThread.
        /// </summary>
        private int MinContentLength = 32 * 1024;

        /// <summary>
        /// Connects through the web server of the application's host on the given port.
        /// </summary>
        public HTTPConnector(DataHubEventConsumer consumer, System.Windows.Threading.Dispatcher dispatcher, int port, string applicationName, string licenseType)
            : base(consumer, dispatcher, applicationName, licenseType)
        {
            m_hostname = GetApplicationHostSource().Host;
            m_port = port;
            m_ReadSemaphore = new AutoResetEvent(false);
            m_WriteSemaphore = new AutoResetEvent(false);
        }
        ~HTTPConnector()
        {
            // Clearing the flag and then signalling each started thread lets its loop leave
            // WaitOne, finish that pass and exit at the top of the loop.
            m_IsRunning = false;
            if (m_ReadThread != null)
            {
                m_ReadSemaphore.Set();
            }
            if (m_WriteThread != null)
            {
                m_WriteSemaphore.Set();
            }
        }

        public void ReadThreadProc(object data)
        {
            Thread.CurrentThread.Name = "HTTP Data Reader";
            while (true)
            {
                if (m_IsRunning == false)
                {
                    break;
                }
                // Woken by ConnectReadStream, SendStreamAvailable and DownloadProgressChanged, and
                // by ReadIncomingData re-arming itself after each successful read.
                m_ReadSemaphore.WaitOne();
                if (m_InputStream != null)
                {
                    ReadIncomingData();
                }
            }
        }

        public void WriteThreadProc(object data)
        {
            Thread.CurrentThread.Name = "HTTP Data Writer";
            while (true)
            {
                if (m_IsRunning == false)
                {
                    break;
                }
                m_WriteSemaphore.WaitOne();
                // Without an output stream the queue is left intact. SendStreamAvailable signals
                // again once a stream exists.
                if (m_OutputStream == null)
                {
                    continue;
                }
                List<string> pendingQueue;
                string output;
                // Locks the same list object that Send locks, so text added during the join can't
                // be lost by the Clear.
                lock (pendingQueue = PendingOutputs)
                {
                    // Joins everything queued since the last pass into one write, e.g. "(a)" and
                    // "(b)" become "(a)(b)".
                    output = string.Join("", PendingOutputs);
                    PendingOutputs.Clear();
                }
                if (string.IsNullOrEmpty(output))
                {
                    continue;
                }
                SendInThread(output);
            }
        }

        public void ReadIncomingData()
        {
            try
            {
                // Reads only once SendStreamAvailable has set the connected state. The earlier
                // wake-up from ConnectReadStream falls through here, and the thread waits again.
                if (m_connstate == DHC_STATE_CONNECTED)
                {
                    while (true)
                    {
                        ExpandBuffer();
                        // Blocks the reader thread until data arrives and appends it after the
                        // unprocessed bytes already in m_buffer. ExpandBuffer runs before the free
                        // space m_buflen - m_offset is computed.
                        int count = m_InputStream.Read(m_buffer, m_offset, m_buflen - m_offset);
                        if (count > 0)
                        {
                            m_idletime = 0;
                            m_offset = m_offset + count;
                            ProcessMessageBuffer();
                            break;
                        }
                        else
                        {
                            // A count of zero means the GET response has ended, so the link is
                            // closed as an error.
                            reopenConnection("Connection has terminated");
                            return;
                        }
                    }
                    // Signals its own event so the reader comes straight back for the next chunk
                    // instead of waiting for an outside wake-up.
                    m_ReadSemaphore.Set();
                }
            }
            catch(Exception e)
            {
                // A stream that closeConnection closed (the state is no longer connected, e.g. a
                // user change reconnecting) fails here too; only a live link is reopened.
                if (m_connstate == DHC_STATE_CONNECTED)
                    reopenConnection(e.Message);
            }
        }
        private void reopenConnection( string reason )
        {
            // Called from the reader thread, so closeConnection is moved onto the Dispatcher
            // thread like the other connection callbacks.
            if (!m_Dispatcher.CheckAccess())
            {
                m_Dispatcher.BeginInvoke(() => reopenConnection(reason));
                return;
            }
            closeConnection(reason, true, false);
        }

        private void InitiateReadStream()
        {
            m_ReceiveConnection = WebRequestCreator.BrowserHttp.Create(m_Url) as HttpWebRequest;
            m_ReceiveConnection.Method = "GET";
            m_ReceiveConnection.AllowReadStreamBuffering = false;
            var result = m_ReceiveConnection.BeginGetResponse(ReceiveStreamAvailable, this);
            if (result.CompletedSynchronously)
                ReceiveStreamAvailable(result);
        }
        public void Connect(object data, object data2)
        {
            try
            {
                // A null argument keeps the URL from the previous call, and an argument that is
                // not a Uri becomes null.
                var dataURL = (data != null) ? data as Uri : m_Url;
                var dataOut = (data2 != null) ? data2 as Uri : m_UrlOut;
                m_Url = dataURL;
                m_UrlOut = dataOut;
                setHeartbeatTimes(0, 0);
                // Exceptions from starting the GET are swallowed here, so openConnection's catch
                // never sees them.
                InitiateReadStream();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completion handler for the WebClient POST started by StartWebClientReturnConnection. On
        /// success it marks the link connected and sends two report_domain commands through the
        /// normal queue.
        /// </summary>
        private void ReturnConnection_OpenWriteCompleted(object sender, OpenWriteCompletedEventArgs e)
        {
            m_OutputStream = e.Result as Stream;
            if (m_OutputStream == null)
            {
                setConnState(DHC_STATE_CONN_ERR_CONNECT_FAIL);
                onConnectionFailure(m_hostname, m_port, "WebClient output connection failed", true);
            }
            else
            {
                setConnState(DHC_STATE_CONNECTED);
                onConnectionSuccess(m_hostname, m_port);
                Send(this, "(report_domain DataSim)");
                Send(this, "(report_domain DataPid)");
            }
        }
        public override int openConnection()
        {
            int err = 0;
            bool reconnect = false;
            lock (m_ConnectionLock)
            {
                // Only state 1, which closeConnection leaves behind, allows a new attempt.
                // Switching it to 0 inside the lock lets a single concurrent caller proceed; the
                // others return -1.
                if (m_connstate == 1)
                {
                    reconnect = true;
                    m_connstate = 0;
                }
            }

            if (reconnect)
            {
                string hostname = DataHubConnector.GetApplicationHostSource().Host;
                int port = DataHubConnector.GetApplicationHostSource().Port;
                try
                {
                    // Sets state 240 and clears the buffer offset before announcing the attempt.
                    setConnState(240);
                    m_offset = 0;
                    onConnecting(hostname, port);
                        // A fresh GUID per attempt ties this attempt's GET and POST together, e.g.
                        // /socket?throttle=0&msglimit=0&sid=<guid> and /socketIn?sid=<guid>.
                        var guid = Guid.NewGuid();
                        var readUrl = "/socket?throttle=0&msglimit=0&sid=" + guid;
                        var sendUrl = "/socketIn?sid=" + guid;

                        var url = CreateDynamicURL(readUrl);
                        var urlOut = CreateDynamicURL(sendUrl);
                        // If either URL can't be built, nothing is started and 0 is still
                        // returned.
                        if (url != null && urlOut != null)
                        {
                            Connect(new Uri(url), new Uri(urlOut));
                        }
                }
                catch (Exception e)
                {
                    onConnectionFailure(hostname, port, e.ToString(), true);
                    err = -1;
                }
                return err;
            }
            return -1;
        }

        /// <summary>
        /// Simple convenience to handle saving intermediate state
        /// </summary>
        private void ConnectReadStream(Stream readstream)
        {
            m_InputStream = readstream;
            // The thread is created once. Later connections reuse it and only hand it the new
            // stream.
            while (m_ReadThread == null)
            {
                m_ReadThread = new Thread(ReadThreadProc);
                m_ReadThread.Start();
            }
            // Wakes the reader, which does nothing until the state becomes connected.
            m_ReadSemaphore.Set();
        }

        private void StartWebClientReturnConnection()
        {
            // Makes the WebClient created below use the client HTTP stack. The finally block
            // restores the browser stack as the default for later requests.
            WebRequest.RegisterPrefix("http://", WebRequestCreator.ClientHttp);
            WebRequest.RegisterPrefix("https://", WebRequestCreator.ClientHttp);
            try
            {
                m_ReturnConnection = new WebClient();
                m_ReturnConnection.OpenWriteCompleted += new OpenWriteCompletedEventHandler(ReturnConnection_OpenWriteCompleted);
                // .NET's WebClient has no AllowRead/WriteStreamBuffering switches to turn off
                // (Silverlight's); it does not buffer the upload.
                m_ReturnConnection.Headers["Content-Length"] = "32768";
                m_ReturnConnection.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ClientConnection_DownloadProgressChanged);
                // ReturnConnection_OpenWriteCompleted receives the stream and sets the connected
                // state for this path.
                m_ReturnConnection.OpenWriteAsync(m_UrlOut, "POST", this);
            }
            finally
            {
                WebRequest.RegisterPrefix("http://", WebRequestCreator.BrowserHttp);
                WebRequest.RegisterPrefix("https://", WebRequestCreator.BrowserHttp);
            }
        }

        private void StartHttpWebReqestReturnConnection()
        {
            // Client HTTP stack with write buffering off, which needs the length declared before
            // writing; MinContentLength supplies it.
            m_SendConnection = WebRequestCreator.ClientHttp.Create(m_UrlOut) as HttpWebRequest;
            m_SendConnection.AllowWriteStreamBuffering = false;
            m_SendConnection.Method = "POST";
            m_SendConnection.ContentType = "text/plain; charset=UTF-8";
            m_SendConnection.ContentLength = MinContentLength;
            var result = m_SendConnection.BeginGetRequestStream(SendStreamAvailable, this);
            if (result.CompletedSynchronously)
                    SendStreamAvailable(result);
        }

        private void SendStreamAvailable(IAsyncResult result)
        {
            if (!m_Dispatcher.CheckAccess())
            {
                m_Dispatcher.BeginInvoke(() => SendStreamAvailable(result));
                return;
            }
            // m_SendConnection is null after closeConnection, and then the callback does nothing.
            if (m_SendConnection != null)
            {
                try
                {
                    m_OutputStream = m_SendConnection.EndGetRequestStream(result);
                }
                catch(Exception)
                {
                    m_OutputStream = null;
                }
                if (m_OutputStream == null)
                {
                    setConnState(DHC_STATE_CONN_ERR_CONNECT_FAIL);
                    onConnectionFailure(m_hostname, m_port, "WebClient request connection failed", true);
                }
                else
                {
                    while (m_WriteThread == null)
                    {
                        m_WriteThread = new Thread(WriteThreadProc);
                        m_WriteThread.Start();
                    }
                    // After a resize in SendInThread the link is already connected, so only the
                    // writer is woken, to send the re-queued text. On the first connection both
                    // threads are woken, and the reader makes its first read.
                    if (m_connstate == DHC_STATE_CONNECTED)
                    {
                        m_WriteSemaphore.Set();
                    }
                    else
                    {
                        setConnState(DHC_STATE_CONNECTED);
                        m_WriteSemaphore.Set();
                        m_ReadSemaphore.Set();
                    }
                }
            }

        }
        /// <summary>
        /// This transport reads no socket; incoming data arrives through ReadIncomingData on the
        /// reader thread.
        /// </summary>
        protected override Exception Receive(Socket client)
        {
            return null;
        }

        private void ReceiveStreamAvailable(IAsyncResult result)
        {
            if (!m_Dispatcher.CheckAccess())
            {
                m_Dispatcher.BeginInvoke(() => ReceiveStreamAvailable(result));
                return;
            }
            try
            {
                // EndGetResponse throws for a failed request, and the catch reports that as a
                // connect failure.
                var response = m_ReceiveConnection.EndGetResponse(result);
                m_InputStream = response.GetResponseStream();
                ConnectReadStream(m_InputStream);
                // The POST is opened only after the GET has produced a response stream.
                StartHttpWebReqestReturnConnection();
            }
            catch (Exception e)
            {
                setConnState(DHC_STATE_CONN_ERR_CONNECT_FAIL);
                onConnectionFailure(m_hostname, m_port, "WebClient connection failed: " + e.Message, true);
            }
        }

        private void ClientConnection_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            String hostname = DataHubConnector.GetApplicationHostSource().Host;
            int port = DataHubConnector.GetApplicationHostSource().Port;
            bool success = false;
            try
            {
                // Reading e.Result throws when the download failed or was cancelled. The empty
                // catch turns that into the failure branch below.
                if (e.Result != null)
                {
                    ConnectReadStream(e.Result);
                    StartHttpWebReqestReturnConnection();
                    success = true;
                }
            }
            catch { }
            if (!success)
            {
                setConnState(DHC_STATE_CONN_ERR_CONNECT_FAIL);
                onConnectionFailure(hostname, port, "WebClient connection failed", true);
            }
        }

        private void ClientConnection_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Progress on the WebClient download also wakes the reader thread.
            getCnxState();
            m_ReadSemaphore.Set();
        }

        /// <summary>
        /// Never blocks and always returns null. Write errors surface later in SendInThread on the
        /// writer thread.
        /// </summary>
        protected override Exception Send(DataHubConnector conn, string data)
        {
            lock (PendingOutputs)
            {
                PendingOutputs.Add(data);
            }
            m_WriteSemaphore.Set();

            return null;
        }
        private Exception SendInThread(string data)
        {
            Exception err = null;
            try
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                m_OutputStream.Write(bytes, 0, bytes.Length);
                m_OutputStream.Flush();
            }
            catch (ProtocolViolationException)
            {
                // Grows the declared length to twice the text length, but only when the text
                // exceeds the current value. E.g. 40000 characters against 32768 gives 80000,
                // while 20000 characters leaves 32768. The upper bound keeps data.Length * 2 below
                // int.MaxValue.
                if (MinContentLength < data.Length && data.Length < 1024 * 1024 * 1024 - 1)
                {
                    MinContentLength = data.Length * 2;
                }
                // The request is abandoned and a new POST started with the updated ContentLength.
                m_OutputStream.Close();
                m_OutputStream = null;
                m_SendConnection.Abort();
                m_SendConnection = null;
                StartHttpWebReqestReturnConnection();
                // Re-queues the whole text. The writer keeps it queued until SendStreamAvailable
                // supplies the new stream and signals.
                Send(null, data);
            }
            catch (Exception e)
            {
                err = e;
                // Any other write failure closes the whole link from the writer thread.
                closeConnection(e.Message, true, false);
            }
            return err;
        }

        public override void closeConnection(string reason, bool isError = true, bool silent = false)
        {
            bool acquired = false;
            try
            {
                // Holds the monitor on this object for the whole teardown. acquired records
                // whether it must be released in finally.
                System.Threading.Monitor.Enter((Object)this, ref acquired);
                
                if (silent) 
                    m_SendEvents = false;
                
                m_offset = 0;

                lock (PendingOutputs)
                {
                    PendingOutputs.Clear(); // No sends will happen
                }
                // Each resource is released in its own try, so one failing close can't skip the
                // rest.
                try
                {
                    if (m_SendConnection != null)
                    {
                        m_SendConnection.Abort();
                        m_SendConnection = null;
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    if (m_ClientConnection != null)
                    {
                        m_ClientConnection.CancelAsync();
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    if (m_ReturnConnection != null)
                    {
                        m_ReturnConnection.CancelAsync();
                        m_ReturnConnection = null;
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    if (m_OutputStream != null)
                    {
                        m_OutputStream.Close();
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    if (m_InputStream != null)
                    {
                        m_InputStream.Close();
                    }
                }
                catch (Exception)
                {

                }
                // With the streams null, the reader's and writer's checks skip work until a new
                // connection supplies streams.
                m_OutputStream = m_InputStream = null;
                try
                {
                    onConnectionFailure(m_hostname, m_port, reason, true);
                }
                catch (Exception)
                {

                }

                try
                {
                    // State 1 is what openConnection accepts for a new attempt. A state of 4 is
                    // left unchanged.
                    if (m_connstate != 4)
                        setConnState(1);
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                if (acquired)
                {
                    System.Threading.Monitor.Exit((Object)this);
                }
            }
        }
    }
}
