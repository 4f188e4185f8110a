using System;
using System.ComponentModel;
using System.Reflection;

namespace Valrotia
{
    /// <summary>
    /// The metadata fields of a point, as bits; the bits are those of the hub API's MetadataFlags.
    /// The second names are the OPC UA properties that carry the same fields: a range covers its
    /// low and high bits, TrueState is the close label and FalseState the open label.
    /// </summary>
    [Flags]
    public enum MetadataFlags
    {
        None = 0,
        Eu = 0x0001,
        Description = 0x0002,
        EuLow = 0x0004,
        EuHigh = 0x0008,
        InstrumentLow = 0x0010,
        InstrumentHigh = 0x0020,
        ActiveStateTag = 0x0040,
        AckStateTag = 0x0080,
        EngineeringUnits = Eu,
        EUMin = EuLow,
        EUMax = EuHigh,
        EURange = EuLow | EuHigh,
        InstrumentMin = InstrumentLow,
        InstrumentMax = InstrumentHigh,
        InstrumentRange = InstrumentLow | InstrumentHigh,
        FalseState = ActiveStateTag,
        TrueState = AckStateTag,
        EngineeringRange = EURange,
        RawRange = InstrumentRange,
        Alarming = FalseState | TrueState
    }

    /// <summary>
    /// A point's metadata: engineering unit and ranges, description, and the labels of a two-state
    /// point. ValidFlags tells which fields are set.
    /// </summary>
    public class PointMetaInfo : INotifyPropertyChanged, IEquatable<PointMetaInfo>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public MetadataFlags ValidFlags { get; private set; }
        public string Eu { get; private set; }
        public string Description { get; private set; }
        public double EuHigh { get; private set; }
        public double EuLow { get; private set; }
        public double InstrumentHigh { get; private set; }
        public double InstrumentLow { get; private set; }
        public string ContactOpenLabel { get; private set; }
        public string ContactCloseLabel { get; private set; }

        /// <summary>
        /// Sets the fields that the flags name (the others keep their values), marks them valid,
        /// and raises PropertyChanged with the names of the fields that changed.
        /// </summary>
        public void SetMetadata(MetadataFlags flags, string eu, string description, double euHigh, double euLow,
            double instrumentHigh, double instrumentLow, string openLabel, string closeLabel)
        {
            PointMetaInfo before = (PointMetaInfo)MemberwiseClone();
            if (flags.HasFlag(MetadataFlags.Eu)) Eu = eu;
            if (flags.HasFlag(MetadataFlags.Description)) Description = description;
            if (flags.HasFlag(MetadataFlags.EuHigh)) EuHigh = euHigh;
            if (flags.HasFlag(MetadataFlags.EuLow)) EuLow = euLow;
            if (flags.HasFlag(MetadataFlags.InstrumentHigh)) InstrumentHigh = instrumentHigh;
            if (flags.HasFlag(MetadataFlags.InstrumentLow)) InstrumentLow = instrumentLow;
            if (flags.HasFlag(MetadataFlags.ActiveStateTag)) ContactOpenLabel = openLabel;
            if (flags.HasFlag(MetadataFlags.AckStateTag)) ContactCloseLabel = closeLabel;
            ValidFlags |= flags;
            foreach (PropertyInfo property in typeof(PointMetaInfo).GetProperties())
                if (!Equals(property.GetValue(before), property.GetValue(this)))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.Name));
        }

        public bool Equals(PointMetaInfo other)
        {
            return other != null && ValidFlags == other.ValidFlags && Eu == other.Eu && Description == other.Description &&
                EuHigh == other.EuHigh && EuLow == other.EuLow && InstrumentHigh == other.InstrumentHigh &&
                InstrumentLow == other.InstrumentLow && ContactOpenLabel == other.ContactOpenLabel && ContactCloseLabel == other.ContactCloseLabel;
        }

        public override bool Equals(object obj) => Equals(obj as PointMetaInfo);
        public override int GetHashCode() => (int)ValidFlags ^ (Eu ?? "").GetHashCode();
    }
}
