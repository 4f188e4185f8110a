// Stand-in for the tag, value, status and error types of the historian client SDK (namespace
// ElleLix; not served), as the Wonderware/Insight historian types (022) use them.
using System;
using System.Collections.Generic;

namespace ElleLix
{
    public enum HistorianStorageType
    {
        History = 1
    }

    public enum HistorianDataType
    {
        Unknown,
        Bool,
        Discrete,
        Float,
        String,
        WideString
    }

    /// <summary>How values between stored ones are found: held (step) or drawn straight.</summary>
    public enum HistorianInterpolationType
    {
        NoInterpolation,
        StepSample,
        NoOffsetClip
    }

    /// <summary>Stored values as they are (Delta), or values at evenly spaced times (Interpolated).</summary>
    public enum HistorianRetrievalMode
    {
        Delta,
        Interpolated
    }

    public enum HistorianAggregationType
    {
        Average
    }

    public enum HistorianTimestampRule
    {
        PropertyValueRetrievalTimeStampAsUTC
    }

    public enum HistorianVersionType
    {
        Version1
    }

    public enum HistorianDataCategory
    {
        NonStreamed
    }

    public class HistorianAccessError
    {
        public enum ErrorTypeValue
        {
            Unknown,
            NotConnected,
            InvalidArgument,
            ReadOnly,
            BufferOverflow
        }

        /// <summary>The code of a full value list, which the caller sends before adding more.</summary>
        internal const uint BufferOverflowCode = 176;

        public ErrorTypeValue ErrorType { get; private set; }
        public uint ErrorCode { get; private set; }
        public string ErrorDescription { get; private set; }

        internal HistorianAccessError(ErrorTypeValue type, string description)
        {
            ErrorType = type;
            ErrorCode = type == ErrorTypeValue.BufferOverflow ? BufferOverflowCode : (uint)type;
            ErrorDescription = description;
        }
    }

    public class HistorianConnectionStatus
    {
        public bool ConnectedToServer { get; set; }
        public bool ConnectedToServerStorage { get; set; }
        public bool ConnectedToStoreForward { get; set; }
    }

    public class HistorianStoreForwardStatus
    {
        /// <summary>True while values wait in the store for the server.</summary>
        public bool Storing { get; set; }

        /// <summary>The number of values waiting.</summary>
        public uint Length { get; set; }
    }

    public class HistorianTag
    {
        public HistorianTag(string tagName, HistorianDataType dataType)
        {
            TagName = tagName;
            TagDataType = dataType;
            TagStorageType = HistorianStorageType.History;
        }

        internal HistorianTag Copy()
        {
            return (HistorianTag)MemberwiseClone();
        }

        public string TagName { get; set; }
        public uint TagKey { get; set; }
        public HistorianDataType TagDataType { get; set; }
        public HistorianInterpolationType TagInterpolationType { get; set; }
        public HistorianStorageType TagStorageType { get; set; }
        public string TagDescription { get; set; }
        public string EngineeringUnit { get; set; }
        public double MinEU { get; set; }
        public double MaxEU { get; set; }
        public double MinRaw { get; set; }
        public double MaxRaw { get; set; }
        public string MessageOn { get; set; }
        public string MessageOff { get; set; }
    }

    /// <summary>Asks after one tag by name; the answer is whether the connection knows it.</summary>
    public class HistorianTagStatus
    {
        public string TagName { get; set; }
        public bool ErrorOccurred { get; set; }
        public HistorianAccessError Error { get; set; }
    }

    public class HistorianConnectionArgs
    {
        public HistorianConnectionArgs()
        {
        }

        /// <summary>A connection to a cloud (Insight) data source, known by the key its configurator gives.</summary>
        public HistorianConnectionArgs(string connectionKey)
        {
            ConnectionKey = connectionKey;
            IsKeyConnection = true;
        }

        internal bool IsKeyConnection { get; private set; }
        public string ConnectionKey { get; private set; }
        /// <summary>The server's host name; for a connection-key connection, the base URL of the cloud service.</summary>
        public string ServerName { get; set; }
        public ushort TcpPort { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool ReadOnly { get; set; }
        public uint MinStoreForwardDuration { get; set; }
        public uint StoreForwardFreeDiskSpace { get; set; }
        public string StoreForwardPath { get; set; }
    }

    public class HistorianDataValue
    {
        public HistorianDataValue(uint tagKey, HistorianDataType dataValueType)
        {
            TagKey = tagKey;
            DataValueType = dataValueType;
        }

        internal HistorianDataValue Copy()
        {
            return (HistorianDataValue)MemberwiseClone();
        }

        public uint TagKey { get; set; }
        public HistorianDataType DataValueType { get; set; }
        public DateTime StartDateTime { get; set; }
        public double Value { get; set; }
        public string StringValue { get; set; }
        public uint OpcQuality { get; set; }
    }

    /// <summary>Values gathered to be sent at once (non-streamed); it holds a fixed number of them.</summary>
    public class HistorianDataValueList
    {
        internal const int Capacity = 1000;
        internal readonly List<HistorianDataValue> Values = new List<HistorianDataValue>();

        public HistorianDataCategory Category { get; private set; }

        internal HistorianDataValueList(HistorianDataCategory category)
        {
            Category = category;
        }

        public bool Add(HistorianDataValue value, out HistorianAccessError error)
        {
            error = null;
            if (Values.Count >= Capacity)
            {
                error = new HistorianAccessError(HistorianAccessError.ErrorTypeValue.BufferOverflow, "The value list is full");
                return false;
            }
            Values.Add(value.Copy());
            return true;
        }
    }
}
