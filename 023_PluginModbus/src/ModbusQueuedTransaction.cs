/*
 * Keeps a per-client queue of outstanding Modbus transactions, each holding its own timeout timer.
 * Add appends an entry and starts sending unless the head is already awaiting a reply. Start
 * transmits from the front until one entry is waiting in serialized mode or MaxParallelMessages
 * are in flight, and it drops entries that fail to send. A reply arrives through Execute and a
 * timeout through TimeoutTick; both remove the entry, report a result and call AutoStart, which
 * does nothing in serialized mode.
 */
using Cet.IO;
using Cet.IO.Protocols;
using Valrotia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Plugin_Modbus
{
    public class ModbusQueuedTransaction : IDisposable
    {
        /// <summary>
        /// Taken from AsyncTx, so ids issued by ModbusAsyncTransaction fall in 1 to 32767.
        /// </summary>
        public int TransId { get { return AsyncTx.TransId; } }

        public ModbusClientSpec       Owner;
        public ModbusAsyncTransaction AsyncTx;
        public System.Threading.Timer TimeoutTimer = null;

        public ModbusQueuedTransaction(ModbusClientSpec owner, ModbusAsyncTransaction tx)
        {
            Owner   = owner;
            AsyncTx = tx;
        }

        /// <summary>
        /// Stops and releases the timer; a second call does nothing because the field is reset to
        /// null.
        /// </summary>
        public void StopWaiting()
        {
            if (TimeoutTimer!=null)
            {
                TimeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }
        }
        public void Dispose()
        {
            StopWaiting();
        }
    }

    public class ModbusTransactionQueue
    {
        public List<ModbusQueuedTransaction> Transactions;
        public ModbusClientSpec Owner;
        /// <summary>
        /// Set only for the duration of Clear and checked by Start.
        /// </summary>
        bool clearing = false;

        /// <summary>
        /// Only the head entry is inspected: it counts as sent once its CommandResponse is set.
        /// IsStalled means entries exist but the head has not been sent.
        /// </summary>
        bool IsWaiting      { get { return !IsEmpty && Transactions[0].AsyncTx.CommandResponse!=null; } }
        public bool IsEmpty { get { return Transactions.Count==0; } }        
        public bool IsStalled     { get { return !IsEmpty && !IsWaiting; } }

        public ModbusTransactionQueue(ModbusClientSpec owner)
        {
            Owner         = owner;
            Transactions  = new List<ModbusQueuedTransaction>();
        }
        /// <summary>
        /// Runs on a timer thread, so the cancellation is posted to the owner's thread; data is the
        /// entry passed when the timer was created.
        /// </summary>
        void TimeoutTick(object data) 
        { 
            Owner.Thread.RunInThread(()=> 
                { CancelTransaction(data as ModbusQueuedTransaction, Owner.Thread._("Transaction timed out")); }
            );
        }

        public void Clear()
        {
            clearing = true;
            try
            {
                // Iterates a snapshot because CancelTransaction removes entries from Transactions.
                foreach (ModbusQueuedTransaction tx in new List<ModbusQueuedTransaction>(Transactions))                
                    CancelTransaction(tx, Owner.Thread._("Cleaning up"));            
            }
            finally
            {
                clearing = false;
            }
        }
        /// <summary>
        /// If the entry is already gone, for example because its reply came first, no result is
        /// reported; it is still disposed, and AutoStart still runs. Otherwise the failure result
        /// has status 1 and reads like "Transaction timed out: 42".
        /// </summary>
        void CancelTransaction(ModbusQueuedTransaction tx, string reason)
        {
            if (Transactions.Remove(tx))
            {
                tx.Owner.Thread.CancelTransaction(tx.TransId);
                if (tx.TransId!=0)
                {
                    CommResponse commResponse = new CommResponse(tx.Owner.UnitNumber, null, 1, reason + ": " + tx.TransId.ToString());
                    tx.AsyncTx.ExecuteResult(commResponse);
                }
            }
            tx.Dispose();            
            AutoStart();
        }
        public void Add(ModbusQueuedTransaction tx)
        {            
            Transactions.Add(tx);
            if (!IsWaiting)
                AutoStart();            
        }
        void RunTransactionResponseHandler(ModbusQueuedTransaction tx, CommResponse commResponse)
        {
            tx.AsyncTx.ExecuteResult(commResponse);
        }
        public void Execute(int transid, CommResponse commResponse)
        {
            // The reply's UserData is read as the ModbusCommand that was sent. The lookup then
            // searches the whole list, so with parallel messages a reply for a later entry is also
            // accepted when the head's command carries the same id.
            if (IsWaiting && (commResponse.Data.UserData as ModbusCommand).TransId == transid)
            {
                ModbusQueuedTransaction tx = Transactions.FirstOrDefault(x => x.TransId == transid);
                if (tx != null)
                {
                    // Exceptions thrown by the response callback are swallowed so that finally
                    // still disposes the entry and moves the queue on.
                    try
                    {
                        tx.StopWaiting();
                        Transactions.Remove(tx);
                        RunTransactionResponseHandler(tx, commResponse);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        tx.Dispose();
                        AutoStart();
                    }
                }
            }                        
        }

        public void AutoStart()
        {
            if (!Owner.SocketSerializeTransactions)
                Start();
        }

        /// <summary>
        /// Worked example, not serialized, MaxParallelMessages 3, five queued: indexes 0, 1 and 2
        /// are sent and the loop breaks when sent reaches 3. If index 1 fails, it is removed and
        /// the former index 2 is tried at index 1. An entry whose CommandResponse is still null
        /// after transmission counts as failed.
        /// </summary>
        public bool Start()
        {
            bool started = false;
            // Nothing is sent while Clear discards the queue.
            if (!IsWaiting && !clearing)
            {
                int idx               = 0;
                int sent              = 0;
                int maxMessages       = Owner.MaxParallelMessages;
                while(!IsEmpty && idx<Transactions.Count)
                {
                    ModbusQueuedTransaction tx = Transactions[idx];                                       
                    bool isWaiting = false;                                
                    try
                    {
                        Owner.Thread.RegisterTransaction(Owner, tx.TransId);                        
                        tx.AsyncTx.ExecuteTransmission();
                        if (tx != null && tx.AsyncTx.CommandResponse != null && tx.TransId != 0)
                        { 
                            // On status 2 the socket is disconnected. The entry is then dropped
                            // from the queue with a failure result.
                            if (tx.AsyncTx.CommandResponse.Response != null && tx.AsyncTx.CommandResponse.Response.Status == 2)
                            {
                                Owner.Thread.Log(LogLevel.Error, tx.AsyncTx.CommandResponse.Response.Description);
                                Owner.TcpSocket.Disconnect(true);
                            }
                            else
                            {
                                // Created once per entry; it fires a single time after
                                // ResponseTimeoutMs because no period is set.
                                if (tx.TimeoutTimer == null)
                                    tx.TimeoutTimer = new System.Threading.Timer(TimeoutTick, tx, Owner.ResponseTimeoutMs, Timeout.Infinite);

                                started = true;
                                isWaiting = true;
                                sent++;

                                if (Owner.SocketSerializeTransactions || sent>=maxMessages)
                                    break;
                                else
                                    idx++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Registration and transmission errors are logged, and the entry is then
                        // handled as not waiting.
                        Owner.Thread.Log(LogLevel.Error, ex.Message);
                    }

                    // Removing the entry moves the next one into idx, which is why idx is not
                    // advanced here. An entry that a disconnect has already cleared was answered
                    // there.
                    if (!isWaiting && Transactions.Remove(tx))
                    {
                        try
                        {
                            Owner.Thread.CancelTransaction(tx.TransId);
                            if (tx.TransId!=0)
                                tx.AsyncTx.ExecuteResult(new CommResponse(tx.Owner.UnitNumber, null, 1, Owner.Thread._("Transmission failed") + ": " + tx.TransId.ToString()));
                        }
                        catch (Exception)
                        {
                        }
                        tx.Dispose();
                        // Serialized, cancelling the registration has already started the next
                        // transaction, so the search for one ends here.
                        if (Owner.SocketSerializeTransactions)
                            return true;
                    }
                }
            }
            // True when at least one entry was sent and is now awaiting a reply.
            return started;
        }        
    }
}
