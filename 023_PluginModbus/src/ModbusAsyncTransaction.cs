/*
 * Pairs a transmit action and a response callback under a process-wide transaction id. The queue
 * calls ExecuteTransmission to send and ExecuteResult to deliver the reply or a failure, and it
 * treats a non-null CommandResponse as the sign that a request is outstanding.
 */
using Cet.IO;
using Cet.IO.Protocols;
using System;

namespace Plugin_Modbus
{
    public class ModbusAsyncTransaction
    {
        /// <summary>
        /// Shared by all instances; ids run 1 to 32767 (short.MaxValue) and then wrap back to 1, so
        /// this counter never issues 0.
        /// </summary>
        static int _NextTransId = 1;
        static object _TransIdLock = new object();

        private Guid ClientId;        

        public Action<ModbusCommandResponse> ResponseCallback;
        public Action TransmitCallback; 
        public ModbusCommandResponse CommandResponse;

        public int TransId;        

        public ModbusAsyncTransaction(Guid clientId, Action transmitCallback, Action<ModbusCommandResponse> responseCallback)
        {
            ClientId         = clientId;                              
            ResponseCallback = responseCallback;
            TransmitCallback = transmitCallback;
            TransId          = IncrementTransId();
        }
        int IncrementTransId()
        {
            int nextTransId;
            // The lock keeps transactions constructed concurrently from receiving the same id.
            lock(_TransIdLock)
            {
                nextTransId = _NextTransId;
                _NextTransId++;
                if (_NextTransId > short.MaxValue)
                   _NextTransId = 1;                
            }
            return nextTransId;
        }        
        public void ExecuteTransmission()
        {
            TransmitCallback();              
        }        
        public void ExecuteResult(CommResponse commReponse)
        {
            // With no CommandResponse there is nothing to attach the reply to, so the result is
            // dropped and the callback is not run.
            if (CommandResponse != null)
            {
                CommandResponse.Response = commReponse;
                if (ResponseCallback!=null)
                    ResponseCallback(CommandResponse);
            }                      
        }
    }
}
