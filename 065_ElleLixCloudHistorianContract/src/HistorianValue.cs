/*
 * One historized sample: tag id and name, timestamp, a value with its data type, and several
 * quality fields, serialized as contract HV. Equality and hashing use only TagId, Time, OPCQuality
 * and Value. So two samples that differ only in TagName, Quality, QualityDetail, DataType or
 * ApplyScaling compare equal and hash alike.
 */
using System;
using System.Runtime.Serialization;
namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "HV")]
    public class HistorianValue : IEquatable<HistorianValue>
    {
        [DataMember(Name = "a")]
        public bool ApplyScaling { get; set; }

        [DataMember(Name = "b")]
        public DataType DataType { get; set; }

        [DataMember(Name = "c")]
        public DateTime Time { get; set; }

        [DataMember(Name = "d")]
        public ushort OPCQuality { get; set; }

        [DataMember(Name = "e")]
        public ushort QualityDetail { get; set; }

        [DataMember(Name = "f")]
        public Guid TagId { get; set; }

        [DataMember(Name = "g")]
        public object Value { get; set; }

        [DataMember(Name = "h")]
        public string TagName { get; set; }

        [DataMember(Name = "i")]
        public ushort Quality { get; set; }

        public static bool operator == (HistorianValue left, HistorianValue right)
        {
            // Goes through the static object.Equals, so two nulls count as equal and a single null
            // does not.
            return Equals(left, right);
        }

        public static bool operator != (HistorianValue left, HistorianValue right)
        {
            return !Equals(left, right);
        }

        public bool Equals(HistorianValue other)
        {
            // This == is the overloaded operator. For a null other it returns true without
            // re-entering this method. For a non-null other it ends in Equals(object) with null,
            // which returns false.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Value is typed object, so boxed values compare by their runtime type: a boxed int 5
            // and a boxed long 5 are not equal.
            return TagId.Equals(other.TagId) && Time.Equals(other.Time) && OPCQuality == other.OPCQuality &&
                   Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((HistorianValue) obj);
        }

        public override int GetHashCode()
        {
            // Each field is folded in by multiplying by 397 and XOR-ing. unchecked lets the
            // products wrap instead of throwing in checked builds.
            unchecked
            {
                int hashCode = TagId.GetHashCode();
                hashCode = (hashCode * 397) ^ Time.GetHashCode();
                hashCode = (hashCode * 397) ^ OPCQuality.GetHashCode();
                hashCode = (hashCode * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
