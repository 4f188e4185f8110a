/*
 * Holds a condition's state as a bit set, built from an integer or a list of flag words. Instances
 * are combined with | into new instances and read back as an int. CompareTo gives a state ordering
 * flag by flag, and ToString lists the set flags by name.
 */
using System;
using System.Linq;
using System.Text;

namespace Valrotia.DataHubAPI
{
    public class AEStateFlags : IComparable
    {
        public const int Enabled = 0x1;
        public const int Active = 0x2;
        public const int Acked = 0x4;
        public const int NeedAck = 0x8;
        public const int BeginAck = 0x10;
        public const int Confirmed = 0x20;

        /// <summary>
        /// Private, so the bits change only through SetFlag and ClearFlag.
        /// </summary>
        int Value { get; set; }

        static public AEStateFlags Parse(string s)
        {
            AEStateFlags r = new AEStateFlags();
            int val;
            // A numeric string is taken as the whole bit pattern, e.g. "9" sets Enabled and
            // NeedAck.
            if (Int32.TryParse(s, out val))
                r.SetFlag(val);
            else
            {
                // Otherwise the pieces split on commas or pipes are matched by WordToInt, so
                // "Enabled|Active" gives 0x3. Pieces are not trimmed, so one with a leading space
                // matches no word and adds nothing.
                string[] strings = s.Split(new char[] { ',', '|' });
                foreach (string x in strings)
                    r.SetFlag(WordToInt(x));
            }
            return r;
        }

        static int WordToInt(string word)
        {
            if (word.Equals("Enabled", StringComparison.InvariantCultureIgnoreCase))
                return Enabled;
            else if (word.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                return Active;
            else if (word.Equals("Acked", StringComparison.InvariantCultureIgnoreCase))
                return Acked;
            else if (word.Equals("NeedAck", StringComparison.InvariantCultureIgnoreCase))
                return NeedAck;
            else if (word.Equals("BeginAck", StringComparison.InvariantCultureIgnoreCase))
                return BeginAck;
            else if (word.Equals("Confirmed", StringComparison.InvariantCultureIgnoreCase))
                return Confirmed;
            // Unknown words map to zero, which leaves the value unchanged when ORed in.
            return 0;
        }
        /// <summary>
        /// Construct with a value.
        /// </summary>
        /// <param name="initialvalue"></param>
        public AEStateFlags(int initialvalue)
        {
            Value = initialvalue;
        }

        /// <summary>
        /// Construct with nothing.
        /// </summary>
        public AEStateFlags()
            : this(0)
        {
        }

        /// <summary>
        /// Returns a new instance and leaves both operands unchanged; 0x1 | 0x8 gives 0x9.
        /// </summary>
        public static AEStateFlags operator |(AEStateFlags f1, AEStateFlags f2)
        {
            AEStateFlags ret = new AEStateFlags();
            ret.SetFlag(f1.Value | f2.Value);
            return ret;
        }
        public static AEStateFlags operator |(AEStateFlags f1, int f2)
        {
            AEStateFlags ret = new AEStateFlags();
            ret.SetFlag(f1.Value | f2);
            return ret;
        }

        /// <summary>
        /// This lets the flags be passed wherever an int is expected, such as to the int overload
        /// of |.
        /// </summary>
        public static implicit operator int(AEStateFlags sf)
        {
            return sf.Value;
        }

        /// <summary>
        /// Whether the value has the given flag
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool HasFlag(int flag)
        {
            // With a multi-bit argument, this is true when any of those bits is set.
            return (Value & flag) != 0;
        }

        /// <summary>
        /// Sets the flag, and returns the new value
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public int SetFlag(int flag)
        {
            Value |= flag;
            return Value;
        }

        /// <summary>
        /// Clears the flag, and returns the new value
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public int ClearFlag(int flag)
        {
            // E.g. 0xD with Acked cleared becomes 0x9.
            Value &= ~flag;
            return Value;
        }

        /// <summary>
        /// Provides a "natural" ordering of state.  Condition that is enabled and in alarm.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            int r = -1;
            AEStateFlags other = obj as AEStateFlags;
            // A boxed int is compared as a flag set; any other type, or null, gives -1.
            if( obj is int)
                other = new AEStateFlags( (int)obj );
            if( other != null)
            {
                // Flags are tested in declaration order and the first that differs decides. Having
                // it sorts higher, except for Acked, where having it sorts lower. E.g. 0x3 against
                // 0x7 differs first on Acked, and this side lacks it, so the result is 1.
                if (HasFlag(Enabled) != other.HasFlag(Enabled))
                    return (!HasFlag(Enabled)) ? -1 : 1;
                if (HasFlag(Active) != other.HasFlag(Active))
                    return (!HasFlag(Active)) ? -1 : 1;
                if (HasFlag(Acked) != other.HasFlag(Acked))
                    return (!HasFlag(Acked)) ? 1 : -1;
                if (HasFlag(NeedAck) != other.HasFlag(NeedAck))
                    return (!HasFlag(NeedAck)) ? -1 : 1;
                if (HasFlag(BeginAck) != other.HasFlag(BeginAck))
                    return (!HasFlag(BeginAck)) ? -1 : 1;
                if (HasFlag(Confirmed) != other.HasFlag(Confirmed))
                    return (!HasFlag(Confirmed)) ? -1 : 1;
                return 0;
            }
            return r;
        }

        /// <summary>
        /// Provide a debugger friendly readout of the state of the flags in the state.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only four flags are named: BeginAck and Confirmed leave no text, and no flags give
            // an empty string.
            if (HasFlag(Enabled))
                sb.Append("Enabled");
            if (HasFlag(Active))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("Active");
            }
            if (HasFlag(Acked))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("Acked");
            }
            if (HasFlag(NeedAck))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("NeedAck");
            }
            return sb.ToString();
        }
    }
}
