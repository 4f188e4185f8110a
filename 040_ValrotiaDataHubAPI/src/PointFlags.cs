//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
	//
	// Descriptions of point flags which can be part of a PointDescription or PointVQT
  public enum PointFlags
  {
    /// <summary>
    /// Combinable bits, though the enum has no [Flags] attribute, so combined values print as
    /// numbers.
    /// </summary>
    DH_ITEM_READABLE = 0x00000001,
    DH_ITEM_WRITABLE = 0x00000002,
    DH_ITEM_LOCKED = 0x00000004,
    DH_ITEM_PROPERTY = 0x00000008,
    DH_ITEM_SUBASSEMBLY = 0x00000010,
    DH_ITEM_ASSEMBLY = 0x00000020,
    DH_ITEM_ATTRIBUTE = 0x00000040,
    DH_ITEM_TYPE = 0x00000080,
    DH_ITEM_ACTIVE = 0x00000100,
    DH_ITEM_PRIVATE_ATTRIBUTE = 0x00000200,
    DH_ITEM_PROCESSED = 0x00000400,
    DH_ITEM_HIDDEN = 0x00000800,
    DH_ITEM_AUTO_ID = 0x00001000, // point was auto-created

    // The following 4 values are also required in every point in a dh config file
    DH_ITEM_NO_MASTER_WRITE = 0x00002000, // don't write from slave connector to this point
    DH_ITEM_NO_SLAVE_WRITE = 0x00004000, // don't write from foreign connector to this point
    DH_ITEM_FORCE_WRITE = 0x00008000, // force write of attributes at startup in read-only foreign link
    DH_ITEM_FORCE_INSIG = 0x00010000, // force initial quality of insignificant at startup

    DH_ITEM_MIRROR_ONLY = 0x00020000, // don't poll the remote server for this point
    DH_ITEM_TEMP_VALUE = 0x00040000, // value should not be preserved across program life

    /// <summary>
    /// 0x00080000 is not assigned here.
    /// </summary>
    DH_ITEM_FORCE_WRITE_RO = 0x00100000, // force write of attributes in read-only connector

    DH_ITEM_UNINITIALIZED = 0x00200000, // point value not set since startup
    DH_ITEM_FIRST_VALUE = 0x00400000, // first value different between domains
    DH_ITEM_IMMUTABLE = 0x00800000, // bit is immutable

    /// <summary>
    /// Masks built by adding single bits: CHILD is ATTRIBUTE|SUBASSEMBLY|PROPERTY = 0x58, and
    /// MODEL_BRANCH is TYPE|SUBASSEMBLY|ASSEMBLY = 0xB0.
    /// </summary>
    DH_ITEM_CHILD = 0x00000040 + 0x00000010 + 0x00000008,
    DH_ITEM_ACCESS_MASK = 0x00000001 + 0x00000002,
    DH_ITEM_MODEL_BRANCH = 0x00000080 + 0x00000010 + 0x00000020,
    /// <summary>
    /// PROCESSED|UNINITIALIZED gives 0x200400.
    /// </summary>
    DH_POINT_FLAGS_MIRRORED = 0x00000400 + 0x200000, // Mask of all bits indicating point is a mirror in some way

  }
  //////////////////////////////////////////////////////////////////////
}
