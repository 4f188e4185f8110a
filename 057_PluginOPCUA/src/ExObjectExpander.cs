/*
 * Keeps the session, node id, value rank and write behaviour given to its constructor in protected
 * fields, which only this class and derived classes can reach.
 */
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Client.Controls;
using Opc.Ua.Schema.Binary;

namespace Plugin_OPCUA
{
    public class ExObjectExpander
    {
        protected NodeId m_nodeId;
        protected Session m_session;
        protected int m_valueRank;

        protected OpcUaBehaviorType m_writeBehaviorType;



        public ExObjectExpander(Session session, NodeId nodeId, int valueRank, OpcUaBehaviorType writeBehaviorType)
        {
            m_session = session;
            m_nodeId = nodeId;
            m_valueRank = valueRank;
            m_writeBehaviorType = writeBehaviorType;
        }
    }
}
