//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
	//
	// A set of values describing the state of a point value.  See the point quality reference in the DLL help for more information.
	public enum PointQuality
	{
        /// <summary>
        /// The top two bits hold the quality class (BAD 0x00, UNCERTAIN 0x40, GOOD 0xC0);
        /// STATUS_MASK keeps class plus substatus, and the low 2 bits are the limit.
        /// </summary>
        QUALITY_MASK       = 0xC0,
        STATUS_MASK        = 0xFC,
        LIMIT_MASK         = 0x03,
        BAD                = 0x00,
        UNCERTAIN          = 0x40,
        GOOD               = 0xC0,
        CONFIG_ERROR       = 0x04,
        NOT_CONNECTED      = 0x08,
        DEVICE_FAILURE     = 0x0C,
        SENSOR_FAILURE     = 0x10,
        LAST_KNOWN         = 0x14,
        COMM_FAILURE       = 0x18,
        OUT_OF_SERVICE     = 0x1C,
        /// <summary>
        /// Substatus codes carry their class bits, so LAST_USABLE (0x44) masked with QUALITY_MASK
        /// gives UNCERTAIN, and LOCAL_OVERRIDE (0xD8) gives GOOD.
        /// </summary>
        LAST_USABLE        = 0x44,
        SENSOR_CAL         = 0x50,
        EGU_EXCEEDED       = 0x54,
        SUB_NORMAL         = 0x58,
        LOCAL_OVERRIDE     = 0xD8,
        /// <summary>
        /// 0x20 has class bits 00, so it counts as BAD when masked.
        /// </summary>
        INITIALIZING       = 0x20,
	}
	//////////////////////////////////////////////////////////////////////
}
