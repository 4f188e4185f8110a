/*
 * Defines configuration contracts for a single connection and for a connector holding many. Both
 * are generic over a point type that must derive from DataPoint and have a parameterless
 * constructor. An enum of text input validation kinds is also declared here.
 */
using System;
using Valrotia.Historian;
using System.Collections.Generic;
namespace Valrotia
{
    #region CONNECTION AND CONNECTOR
    /// <summary>
    /// Single Connection
    /// </summary>
    public interface IConnectionConfig<T, PointType> : IEquatable<T>
        where PointType : DataPoint, new()
    {
        Guid Id { get; set; }
        bool IsEnabled { get; set; }
        ThreadClass Thread { get; set; }
        string Status { get; set; }
        Type ThreadType { get; }
        string Label { get; }
        HistorianConnectionFlags ConnectionFlags { get; }

        /// <summary>
        /// Equality goes through IEquatable&lt;T&gt;, but CopyFrom takes the interface, so any
        /// config with matching type arguments can serve as the source.
        /// </summary>
        void CopyFrom(IConnectionConfig<T, PointType> other);
        void AddPoint(string pointName);
        void ClearPoints();
        void SetStatus(string status);
    }

    /// <summary>
    /// Multiple Connections
    /// </summary>
    public interface IConnectorConfig<ConnectionConfigType, PointType>
        where PointType : DataPoint, new()
    {
        bool IsEnabled { get; set; }

        void ClearConnections();
        void AddConnection(IConnectionConfig<ConnectionConfigType, PointType> conn);
        void RemoveConnection(IConnectionConfig<ConnectionConfigType, PointType> conn);
        IList<IConnectionConfig<ConnectionConfigType, PointType>> GetConnections();

        void CopyFrom(IConnectorConfig<ConnectionConfigType, PointType> other);
    }

    /// <summary>
    /// Validation kinds for text input; None, the first member, is zero and so the default.
    /// </summary>
    public enum IOTextBoxValidationType
    {
        None,
        Custom,
        Integer,
        Real,
        PositiveInteger,
        PositiveReal,
        Identifier
    };

    #endregion
}
