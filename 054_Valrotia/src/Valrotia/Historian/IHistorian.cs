namespace Valrotia.Historian
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// A connection to one external historian, as HistorianThread drives it: Historian.Create
    /// makes and initializes it, the thread writes buffered values through Write and answers
    /// queries and forwarding requests through it.
    /// </summary>
    public interface IHistorian
    {
        HistorianSettings Settings { get; }

        void Initialize(HistorianThread owner, HistorianSettings settings);

        Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod);

        /// <summary>
        /// True only when the historian took every value; false leaves them with the caller to
        /// write again later.
        /// </summary>
        Task<bool> Write(IEnumerable<PointVQT> points);

        HistoryBuffer Query(string[] args);

        ForwardingChunk GetForwardingChunk(string uniqueId, string forwardingStrategy);

        void AckForwardingChunk(string uniqueId, string forwardingStrategy, string checkPoint);

        bool ResetForwardingCheckpoint(string uniqueId, string forwardingStrategy, string checkPoint);
    }

    /// <summary>
    /// The configuration of one historian connection, as the connection list and the historian
    /// thread share it.
    /// </summary>
    public interface IHistorianConnection : IConnectionConfig<HistorianConnection, DataPoint>
    {
        new string Label { get; set; }

        bool IsReadConnection { get; set; }

        bool IsValid { get; set; }

        string HistorianType { get; }

        HistorianSettings Settings { get; set; }

        IHistorianConnection Copy();

        void SetIdentity(Guid id);

        void RebuildSettings();

        void CopyFrom(IHistorianConnection other);
    }

    /// <summary>
    /// A historian plugin whose own configuration adds connections to the general historian's.
    /// </summary>
    public interface IHistorianPlugin
    {
        List<HistorianConnection> ReadSpecialConfiguration();
    }

    /// <summary>
    /// A plugin that holds forwarding strategies by label; ForwardingManager asks each registered
    /// provider in turn.
    /// </summary>
    public interface IForwardingProvider
    {
        ForwardingStrategy GetForwardingStrategy(string label);

        IEnumerable<string> GetForwardingStrategies();
    }

    /// <summary>
    /// What a forwarding index holds: a running number or a time.
    /// </summary>
    public enum IndexType
    {
        Unknown,
        Integer,
        DateTime
    }

    /// <summary>
    /// The setting groups a connection type offers (see HistorianConnection.InitializeSettings).
    /// </summary>
    [Flags]
    public enum HistorianConnectionFlags
    {
        None = 0x00000001,
        Forwarding = 0x00000002,
        Sampling = 0x00000004,
        PointSelection = 0x00000008,
        CanActAsDestination = 0x00000010,
        WriteOnly = 0x00000020,
    }

    /// <summary>
    /// How DataConditioner reduces the values of one accumulation interval.
    /// </summary>
    public enum AccumulationTypes
    {
        None,
        First,
        Last,
        Mean,
        Min,
        Max,
        MinMax
    }

    /// <summary>
    /// A value with its forwarding index (a running number or a time) and, when the name was
    /// rewritten for the historian, the original point name.
    /// </summary>
    public class HistorianVQT : PointVQT, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object Index { get; set; }

        public string OriginalName { get; set; }

        public HistorianVQT()
        {
        }

        public HistorianVQT(DataPoint point)
            : base(point)
        {
        }

        public HistorianVQT(string name, object value, PointQuality quality, double timestamp, object index)
            : base(name, value, quality, timestamp)
        {
            Index = index;
        }

        public HistorianVQT(string name, object value, PointQuality quality, double timestamp, PointVQTFlags flags, object index)
            : base(name, value, quality, timestamp, flags)
        {
            Index = index;
        }
    }
}
