/*
 * Wraps an integer bit set of alarm state flags: Enabled 1, Active 2, Acked 4 and NeedAck 8, plus
 * alias constants. Parse reads a decimal integer and leaves the flags empty if parsing fails. The
 * | operators return a new instance, while SetFlag and ClearFlag change this one in place.
 * CompareTo ranks states flag by flag, and ToString lists the set flag names joined with commas.
 */
using System;
using System.Linq;
using System.Text;

namespace Valrotia.DHSilverlightAPI
{
	public partial class AEStateFlags : IComparable
	{
		public const int Enabled = 1;
		public const int Active = 2;
		public const int Acked = 4;
		public const int NeedAck = 8;

		/// <summary>
		/// The names the alarm views and the model test: no flag, active, acknowledged, enabled
		/// (in normal service), and needing an acknowledgement after returning to normal.
		/// </summary>
		public const int NONE = 0;
		public const int ACTIVE = Active;
		public const int AST_ACTIVE = Active;
		public const int AST_ACK = Acked;
		public const int AST_NORMAL = Enabled;
		public const int RTN_NOT_ACK = NeedAck;

		/// <summary>
		/// Bits outside the four named flags are kept by SetFlag and the | operators but ignored by
		/// CompareTo and ToString.
		/// </summary>
		int Value;

		public static AEStateFlags Parse(string s)
		{
			AEStateFlags f = new AEStateFlags();
			int i;

			if(int.TryParse(s, out i))
				f.SetFlag(i);

			return f;
		}

		public AEStateFlags() : this(0) { }

		public AEStateFlags(int flags)
		{
			Value = flags;
		}

		public static AEStateFlags operator |(AEStateFlags f1, AEStateFlags f2)
		{
			AEStateFlags r = new AEStateFlags();
			r.SetFlag(f1.Value | f2.Value);
			return r;
		}
		public static AEStateFlags operator |(AEStateFlags f1, int f2)
		{
			AEStateFlags r = new AEStateFlags();
			r.SetFlag(f1.Value | f2);
			return r;
		}

		public bool HasFlag(int flag)
		{
			// True if any bit of the argument is set, so a mask of several flags tests for any of
			// them, not all of them.
			return (this.Value & flag) != 0;
		}
		public int SetFlag(int flag)
		{
			Value |= flag;
			return this.Value;
		}
		public int ClearFlag(int flag)
		{
			Value &= ~flag;
			return this.Value;
		}

		/// <summary>
		/// Checks Enabled, Active, Acked and NeedAck in that order, and the first difference
		/// decides. Having Enabled, Active or NeedAck set ranks higher, while having Acked set
		/// ranks lower. For example, Active (2) against Active|Acked (6) gives 1. An object that is
		/// neither flags nor an int gives -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = -1;

			AEStateFlags test = obj as AEStateFlags;

			if (test == null)
			{
				if (obj is int)
					test = new AEStateFlags((int)obj);
			}

			if (test == null)
				return result;

			if (this.HasFlag(AEStateFlags.Enabled) != test.HasFlag(AEStateFlags.Enabled))
				return this.HasFlag(AEStateFlags.Enabled) ? 1 : -1;

			if (this.HasFlag(AEStateFlags.Active) != test.HasFlag(AEStateFlags.Active))
				return this.HasFlag(AEStateFlags.Active) ? 1 : -1;

			if (this.HasFlag(AEStateFlags.Acked) != test.HasFlag(AEStateFlags.Acked))
			{
				if (this.HasFlag(AEStateFlags.Acked))
					return -1;

				return 1;
			}

			if (this.HasFlag(AEStateFlags.NeedAck) != test.HasFlag(AEStateFlags.NeedAck))
			{
				if (this.HasFlag(AEStateFlags.NeedAck))
					return 1;

				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Flags are listed in bit order, for example 6 gives "Active,Acked" and 0 gives an empty
		/// string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			if (this.HasFlag(AEStateFlags.Enabled))
				sb.Append("Enabled");

			if (this.HasFlag(AEStateFlags.Active))
			{
				if (sb.Length > 0)
					sb.Append(",");

				sb.Append("Active");
			}

			if (this.HasFlag(AEStateFlags.Acked))
			{
				if (sb.Length > 0)
					sb.Append(",");

				sb.Append("Acked");
			}

			if (this.HasFlag(AEStateFlags.NeedAck))
			{
				if (sb.Length > 0)
					sb.Append(",");

				sb.Append("NeedAck");
			}

			return sb.ToString();
		}
	}
}
