namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// See Dynamic Helix Control Client API Javadocs for more information on these "bits".
	/// </summary>
	public enum DataHubQualityMask
	{
		/// <summary>
		/// Masking with PT_QUALITY_MASK gives 0xC0 for both Local_Override (0xD8) and Good; the low
		/// two bits hold limits.
		/// </summary>
		PT_QUALITY_MASK = 0xC0,
		PT_STATUS_MASK = 0xFC,
		PT_LIMIT_MASK = 0x3
	}

	/// <summary>
	/// See Dynamic Helix Control Client API Javadocs for more information on these "bits".
	/// </summary>
	public enum DataHubQuality
	{
		Good = 0xC0,
		Bad = 0x00,
		Local_Override = 0xD8,
		Uncertain = 0x40,
		Config_Error = 0x04,
		Not_Connected = 0x08,
		Device_Failure = 0x0c,
		Sensor_Failure = 0x10,
		Last_Known = 0x14,
		Comm_Failure = 0x18,
		Out_of_Service = 0x1c,
		Last_Usable = 0x44,
		Sensor_Calibration = 0x50,
		Egu_Exceeded = 0x54,
		Sub_Normal = 0x58,
	}
}
