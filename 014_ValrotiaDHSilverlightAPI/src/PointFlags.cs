using System;

namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// See Dynamic Helix Design Help for detailed descriptions of any of these flags.
	/// </summary>
	[Flags]
	public enum PointFlags
	{
		EMPTY = 0x0,
		/// <summary>
		/// Readable without WRITABLE is read-only (DataHubAPI.setPoint); a dynamic point is a
		/// page variable made at run time, whose value is not kept.
		/// </summary>
		ReadOnly = READABLE,
		Dynamic = TEMP_VALUE,
		READABLE = 0x1,
		WRITABLE = 0x2,
		LOCKED = 0x4,
		PROPERTY = 0x8,
		SUBASSEMBLY = 0x10,
		ASSEMBLY = 0x20,
		ATTRIBUTE = 0x40,
		TYPE = 0x80,
		ACTIVE = 0x100,
		PRIVATE_ATTRIBUTE = 0x200,
		PROCESSED = 0x400,
		HIDDEN = 0x800,
		AUTO_ID = 0x1000,
		NO_MASTER_WRITE = 0x2000,
		NO_SLAVE_WRITE = 0x4000,
		FORCE_WRITE = 0x8000,
		FORCE_INSIG = 0x10000,
		MIRROR_ONLY = 0x20000,
		TEMP_VALUE = 0x40000,
		/// <summary>
		/// No member uses 0x80000.
		/// </summary>
		FORCE_WRITE_RO = 0x100000,
		UNINITIALIZED = 0x200000,
		FIRST_VALUE = 0x400000,
		IMMUTABLE = 0x800000,
		/// <summary>
		/// Combined masks: CHILD is 0x18 and ACCESS_MASK is 0x3. HasFlag requires every bit, so
		/// READABLE alone fails HasFlag(ACCESS_MASK).
		/// </summary>
		CHILD = SUBASSEMBLY | PROPERTY,
		ACCESS_MASK = READABLE | WRITABLE,
		MODEL_BRANCH = TYPE | ASSEMBLY | SUBASSEMBLY,
		FLAGS_MIRRORED = UNINITIALIZED | HIDDEN
	}
}
