using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Reads and writes a connected client on two background threads. Each block read is handed on
    /// through DataReceived; when the receiver asked for it (WaitForDataProcessing), the next read
    /// waits until DataProcessingComplete. The first read or write failure raises ConnectionFailed
    /// once; after Dispose nothing is raised.
    /// </summary>
    public class ReaderWriterThread : IDisposable
    {
        private readonly IGenericClient Client;
        private readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        private readonly BlockingCollection<string> Outgoing = new BlockingCollection<string>();
        private readonly ManualResetEvent Processed = new ManualResetEvent(true);
        private ConnectionBase.lambdaExpression OnWaitTick;
        private int Failed;

        public event EventHandler<byte[]> DataReceived;
        public event EventHandler<string> ConnectionFailed;

        public ReaderWriterThread(IGenericClient client)
        {
            Client = client;
        }

        public void Start()
        {
            new Thread(Read) { IsBackground = true, Name = "DataHub reader" }.Start();
            new Thread(Write) { IsBackground = true, Name = "DataHub writer" }.Start();
        }

        public void Send(string s)
        {
            if (!Cancel.IsCancellationRequested)
            {
                Outgoing.Add(s);
            }
        }

        /// <summary>
        /// Holds the next read until DataProcessingComplete; onTick runs each second while it
        /// waits.
        /// </summary>
        public void WaitForDataProcessing(ConnectionBase.lambdaExpression onTick)
        {
            OnWaitTick = onTick;
            Processed.Reset();
        }

        public void DataProcessingComplete()
        {
            Processed.Set();
        }

        private void Read()
        {
            try
            {
                while (!Cancel.IsCancellationRequested)
                {
                    byte[] bytes = Client.ReceiveSync(Cancel.Token);
                    if (bytes == null || bytes.Length == 0)
                    {
                        Fail("Connection closed by the server");
                        return;
                    }
                    DataReceived?.Invoke(this, bytes);
                    while (!Processed.WaitOne(1000) && !Cancel.IsCancellationRequested)
                    {
                        OnWaitTick?.Invoke();
                    }
                }
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
        }

        private void Write()
        {
            try
            {
                foreach (string s in Outgoing.GetConsumingEnumerable(Cancel.Token))
                {
                    Client.SendSync(Encoding.UTF8.GetBytes(s), Cancel.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
        }

        private void Fail(string reason)
        {
            if (!Cancel.IsCancellationRequested && Interlocked.Exchange(ref Failed, 1) == 0)
            {
                ConnectionFailed?.Invoke(this, reason);
            }
        }

        public void Dispose()
        {
            Cancel.Cancel();
            Processed.Set();
        }
    }
}
