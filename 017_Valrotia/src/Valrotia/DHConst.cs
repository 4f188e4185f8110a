using System ;

namespace Valrotia {

	/// <remarks>
	/// A pseudo-enum class used to specify logging categories
	/// </remarks>
	public enum LogFacility
	{
		/// <summary>
		/// Each facility has its own bit, so several can be OR-ed into one mask.
		/// </summary>
		DHF_TCP_SERVER = 0x0000001, //!< TCP/IP subsystem Server operations
		HTTPServer = DHF_TCP_SERVER,
		DHF_TCP_SLAVE  = 0x0000002, //!< TCP/IP subsystem Slave operations
		DHF_TCP_MASTER = 0x0000004, //!< TCP/IP subsystem Master operations
		DHF_OPC_CLIENT = 0x0000008, //!< OPC subsystem Client operations
		DHF_OPC_SERVER = 0x0000010, //!< OPC subsystem Server operations
		Opc = DHF_OPC_CLIENT, OpcDa = DHF_OPC_CLIENT, OpcAe = DHF_OPC_CLIENT,
		OPCUA = DHF_OPC_CLIENT,
		DHF_DDE_CLIENT = 0x0000020, //!< DDE subsystem Client operations
		DHF_DDE_SERVER = 0x0000040, //!< DDE subsystem Server operations
		DHF_GENERAL    = 0x0000080, //!< General operations
		System = DHF_GENERAL, Actions = DHF_GENERAL, DATAHUB = DHF_GENERAL, CONFIG = DHF_GENERAL, ODBC = DHF_GENERAL,
		General        = DHF_GENERAL,
		Consumer       = DHF_GENERAL,
		Application    = DHF_GENERAL, Other = DHF_GENERAL,
		Plugin         = 0x0000100, //!< Plugin operations
		PlugInThreadManager = Plugin,
		ThreadClass    = Plugin,      //!< Plugin thread operations
		Configuration  = DHF_GENERAL, //!< Configuration operations
		ServiceConnector = 0x0000200, //!< Connections to outside services
		User           = 0x0000400, //!< Messages meant for the user
		Device         = 0x0000800, //!< Device operations
		Protocol       = 0x0001000, //!< Protocol traffic
		DataHub        = DHF_GENERAL, //!< The hub's own operations
		Historian      = 0x0002000, //!< Historian operations
		WebServer      = HTTPServer,  //!< The hub's web server and its request handlers
		Security       = 0x0004000, //!< Authentication and authorization
		DataAccess     = 0x0008000  //!< Client data connections
	}

	/// <remarks>
	/// A pseudo-enum class used to specify logging levels
	/// </remarks>
	public enum LogLevel
	{
		/// <summary>
		/// Levels are single bits, so a mask can select any mix of levels rather than a threshold.
		/// </summary>
		DHTL_ERROR     = 0x0000001, //!< Error condition
		ERR = DHTL_ERROR, EMERG = DHTL_ERROR,
		Alert = DHTL_ERROR, Critical = DHTL_ERROR,
		DHTL_WARNING   = 0x0000002, //!< Warning condition
		DHTL_INFO      = 0x0000004, //!< Informational condition
		DHTL_DEBUG     = 0x0000008, //!< Debugging condition
		Error          = DHTL_ERROR,
		Warning        = DHTL_WARNING,
		Warn           = DHTL_WARNING,
		Info           = DHTL_INFO,
		Debug          = DHTL_DEBUG,
		Normal         = DHTL_INFO,
		Diag           = DHTL_INFO,
		Detailed       = DHTL_DEBUG,
		Information    = DHTL_INFO,
		Diagnostic     = DHTL_DEBUG,
		Security       = 0x0000010, //!< Security-relevant event
		ERROR          = DHTL_ERROR,
		INFORMATION    = DHTL_INFO,
		Minor          = DHTL_WARNING, //!< Few messages: only what matters
		Verbose        = DHTL_INFO,
		Full           = DHTL_DEBUG,   //!< Every message
		Trace          = DHTL_DEBUG,
		Club           = DHTL_DEBUG,
		Fatal          = DHTL_ERROR,
		WARN           = DHTL_WARNING,
		Severe         = DHTL_ERROR,
		DEBUG1         = DHTL_DEBUG,
		DEBUG2         = DHTL_DEBUG,
		DEBUG4         = DHTL_DEBUG
	}

	/// <remarks>
	/// Logging levels as plain numbers, for DataHubLog(int facility, int severity, string)
	/// </remarks>
	public static class LOG_CLASSES
	{
		public const int LOG_FAIL = (int)LogLevel.DHTL_ERROR;
	}

	/// <remarks>
	/// Logging facilities as plain numbers, for DataHubLog(int facility, int severity, string)
	/// </remarks>
	public static class DataHubLogFacility
	{
		public const int DataAccess = (int)LogFacility.DataAccess;
	}

	/// <remarks>
	/// A pseudo-enum class used to specify output verbosity
	/// </remarks>
	public enum GammaVerbosity
	{
		VERBOSE = 0x0000001, //!< Verbose output
		Verbose = VERBOSE,
		SILENT  = 0x0000002, //!< Silent output
		NoPrompt = 0x0000004 //!< Output without the prompt
	}

	/// <remarks>
	/// A pseudo-enum class used to specify domain registration options
	/// </remarks>
	public enum DomainRegister
	{
		ALL 		= 0x0000001, //!< Report all existing elements
		FUTURE 		= 0x0000002, //!< Report all new elements
		QUALIFY 	= 0x0000004, //!< Report new external qualified elements
		ONCEONLY 	= 0x0000008, //!< Report only once
		MODEL 		= 0x0000010, //!< Subscribe to data model changes
		SYNC 		= 0x0000020, //!< Synchronize attributes
		UNREGISTER 	= 0x0000040, //!< Unreport elements 
		NOEVENT 	= 0x0000080, //!< Do not report current values on registering
		Change		= ALL,		 //!< Report the changes of the existing elements
		Exception	= ALL,		 //!< Report by exception: each change as it happens
		Create		= FUTURE,	 //!< Report the elements made later
		Metadata	= MODEL, //!< Report data model changes
		None		= 0,
		Subscribe	= ALL | FUTURE, //!< Report the existing elements and the new ones
		Removed		= UNREGISTER,
		Added		= 0x0000100, //!< The domain is new to the registering thread
		Explicit	= 0x0000200, //!< Registered by name, not found by a pattern
		Speculative	= 0x0000400, //!< The domain may not exist yet
		Values 		= 0x0000800, //!< Report the values of the domain's points
		Finalize 	= 0x0001000, //!< The registration is final for the domain
		DomainBrowseName 	= 0x0002000, //!< The domain's node takes the domain name as browse name
		DomainDisplayName 	= 0x0004000, //!< The domain's node takes the domain name as display name
		DomainNodeStates 	= 0x0008000  //!< The domain's node is kept with the domain nodes
	}

	/// <remarks>
	/// A pseudo-enum class used to specify point registration flags
	/// </remarks>
	public enum PointRegister 
	{
		/// <summary>
		/// These reuse the DomainRegister bit values (4, 8, 0x20, 0x40) so the two can be cast
		/// between each other. The values 1, 2 and 0x10 are left out on purpose.
		/// </summary>
		QUALIFY = 0x0000004, //!< Report new external qualified elements
		ONCEONLY = 0x0000008, //!< Report only once
		SYNC = 0x0000020, //!< Synchronize attributes
		UNREGISTER = 0x0000040  //!< Unreport elements
	}												  

	/// <remarks>
	/// A pseudo-enum class used to specify point update flags
	/// </remarks>
	public enum PointVQTFlags 
	{	
		NAME =  0x0000001, //!< Include point name
		VALUE = 0x0000002, //!< Include point value
		QUALITY = 0x0000004, //!< Include point quality
		TIMESTAMP = 0x0000008, //!< Include point timestamp
		/// <summary>
		/// 0xe is 2 | 4 | 8. NAME (1) is not included, so pass VQT | NAME to get all four.
		/// </summary>
		VQT = 0x000000e, //!< A convenience mask for VALUE | QUALITY | TIMESTAMP
		Value = VALUE,
		Quality = QUALITY,
		Timestamp = TIMESTAMP,
		SourceTime = 0x0000010, //!< The timestamp is the source's own time
		ForceChange = 0x0000020, //!< Deliver the change even when value and quality are unchanged
		UserData_CacheValue = VALUE, //!< Keep the written value as the point's value
		Timestamp_UseFlags = TIMESTAMP, //!< Use the timestamp given
		Quality_UseFlags = QUALITY, //!< Use the quality given
		LOCAL_ONLY = 0x0000400, //!< Keep the value in this hub: do not pass it on to other nodes
		VTQ = VQT,
		ValueTimestamp = VALUE | TIMESTAMP,
		DeviceTimestamp = SourceTime,
		FromModel = 0x0000040, //!< Written by the plugin's model, not by a device
		MapValue = 0x0000080, //!< Convert the value to the point's type
		MapTimestamp = 0x0000100, //!< Convert the timestamp to the hub's time
		BoolFlags = 0x0000200, //!< Booleans are written as 0 and 1
		HasValue = VALUE,
		HasTimestamp = TIMESTAMP,
		HasDataType = 0x0000800 //!< The canonical type is given
	} 

	/// <remarks>
	/// A pseudo-enum class used to specify point value change flags
	/// </remarks>
	public enum ChangeFlags
	{
          	/// <summary>
          	/// These are bits that can be combined on a single change.
          	/// </summary>
          	ECHO =     0x0000001,//!< Echo value to originator
          	WAITING =  0x0000002,//!< Awaiting definition
          	FOREIGN =  0x0000004,//!< Originated from another node
          	SYNCING =  0x0000008,//!< Synchronizing
          	OriginLocal = ECHO, //!< The change comes back to the thread that made it
          	NonVolatileAttributes = 0x0000010, //!< Only attributes other than the value changed
          	CreatedInRecoveryMode = 0x0000200, //!< The point was made again while the hub recovers its state
          	None = 0,
          	FromMyself = OriginLocal,
          	LiveUpdate = 0x0000020, //!< A live change, not an initial or re-sent value
          	Replace = 0x0000040, //!< Replaces a value already delivered
          	FromWrite = 0x0000080, //!< Caused by a write to the point
          	FromModel = 0x0000100, //!< Caused by a model change
          	VQTChanged = 0x0000400, //!< The change copies a value, quality and time onto another copy of the point
          	FromService = 0x0000800, //!< The change comes from the service the thread serves, not from the hub
          	OnConfigChanged = 0x0001000, //!< The point was replaced by a configuration change
          	UserSetOnly = 0x0002000, //!< The change is only set locally, never written out
          	Processed = 0x0004000 //!< The thread has already processed the change
	}

	/// <remarks>
	/// A pseudo-enum class used to execute data-hub commands
	/// </remarks>
    public enum DataHubCommandFlags : uint
	{
		/// <summary>
		/// The underlying type is uint because DH_CMD_HIDDEN (0x80000000) does not fit in an int.
		/// </summary>
		DH_AUTH_READ		= 0x00000001,
		DH_AUTH_WRITE		= 0x00000002,
		DH_AUTH_CREATE		= 0x00000004,
		DH_AUTH_DELETE		= 0x00000008,
		DH_AUTH_MODEL		= 0x00000010,
		DH_AUTH_CONFIG		= 0x00000020,
		DH_AUTH_CONNECT		= 0x00000040,
		DH_AUTH_USE_TCP		= 0x00000100,
		DH_AUTH_USE_DDE		= 0x00000200,
		DH_AUTH_USE_OPC		= 0x00000400,
		DH_AUTH_USE_SRR		= 0x00000800,
		DH_AUTH_FORCE		= 0x00001000,
		/// <summary>
		/// This reserves bits 16 to 19. DH_CMD_LICENSED (0x00010000) falls inside this range.
		/// </summary>
		DH_AUTH_RSRV1		= 0x000f0000,
		DH_AUTH_DCREATE		= 0x01000000,
		DH_AUTH_DAUTO		= 0x02000000,
		DH_AUTH_USER		= 0x04000000,
		DH_AUTH_STOP		= 0x10000000, 
		DH_AUTH_LOAD		= 0x20000000,
		/// <summary>
		/// 0x3ff0ffff covers the low 16 bits and bits 20 to 29. It leaves out RSRV1, LICENSED,
		/// DOMNCMD and HIDDEN.
		/// </summary>
		DH_AUTH_ALL			= 0x3ff0ffff,
		/// <summary>
		/// This shares its bit with the lowest bit of DH_AUTH_RSRV1.
		/// </summary>
		DH_CMD_LICENSED		= 0x00010000,
		DH_AUTH_DOMNCMD		= 0x40000000,
		DH_CMD_HIDDEN		= 0x80000000,
		/// <summary>
		/// 0xC0010000 is HIDDEN | DOMNCMD | LICENSED, which are the command-only bits outside
		/// DH_AUTH_ALL.
		/// </summary>
		DH_CMD_META			= 0xC0010000,
		/// Combination access flags, recommended for anonymous access
		DH_AUTH_ANON_SECURITY = DH_AUTH_READ | DH_AUTH_CONNECT | DH_AUTH_USE_TCP |
			DH_AUTH_USE_DDE | DH_AUTH_USE_OPC | DH_AUTH_USE_SRR
	}

	/// <remarks>
	/// A pseudo-enum class used to specify point types
	/// </remarks>
	public enum PointType
	{
		/// <summary>
		/// No values are given, so these are numbered 0 to 3 in order. Reordering them changes the
		/// stored values.
		/// </summary>
		STRING,            //!< String value
		REAL,              //!< Real (Double) value 
		INT32,             //!< Signed integer value 
		VOID,              //!< Item method type 
		INT64,             //!< Signed 64-bit integer value
		String = STRING,
		Float = REAL,
		Integer = INT32,
		Int = INT32,
		Boolean = INT32,  //!< Booleans are kept as integers
		Object = VOID,
		Stream = 5         //!< Byte stream value
	}
												  
	/// <remarks>
	/// A pseudo-enum class used to specify point variable access flags
	/// </remarks>
	public enum PointFlags 
	{
		/// Flag : element is readable
		DH_ITEM_READABLE 		= 0x00000001,
		/// Flag : element is writable
		DH_ITEM_WRITABLE 		= 0x00000002,
		/// Flag : element is write-locked
		DH_ITEM_LOCKED			= 0x00000004,
		/// Flag : element is a property
		DH_ITEM_PROPERTY	 	= 0x00000008,
		/// Flag : element is a subassembly
		DH_ITEM_SUBASSEMBLY		= 0x00000010,
		/// Flag : element is an assembly
		DH_ITEM_ASSEMBLY		= 0x00000020,
		/// Flag : element is an attribute
		DH_ITEM_ATTRIBUTE		= 0x00000040,
		/// Flag : element is a type_template
		DH_ITEM_TYPE			= 0x00000080,
		/// Flag : element is active
		DH_ITEM_ACTIVE			= 0x00000100,
		/// Flag : element is a private attribute
		DH_ITEM_PRIVATE_ATTRIBUTE	= 0x00000200,
		/// Flag : indicates OPC mirrored processing
		DH_ITEM_PROCESSED		= 0x00000400,
		/// Flag : indicates hidden item
		DH_ITEM_HIDDEN			= 0x00000800,
		/// Flag : indicates auto id variable
		DH_ITEM_AUTO_ID			= 0x00001000,
		/// Flag : ignores master write
		DH_ITEM_NO_MASTER_WRITE		= 0x00002000,
		/// Flag : ignores slave write
		DH_ITEM_NO_SLAVE_WRITE		= 0x00004000,
		/// Flag : indicates forced write
		DH_ITEM_FORCE_WRITE		= 0x00008000,
		/// Flag : indicates forced insignificance
		DH_ITEM_FORCE_INSIG		= 0x00010000,
		/// Flag : indicates free-standing variable
		DH_ITEM_MIRROR_ONLY		= 0x00020000,
		/// Flag : temporary values
		DH_ITEM_TEMP_VALUE		= 0x00040000,
		/// Flag : allow init write even if forced-write-read-only
		DH_ITEM_FORCE_WRITE_RO		= 0x00100000,
		/// Flag : uninitialized variable
		DH_ITEM_UNINITIALIZED		= 0x00200000,
		/// Flag : two or more initializations differ
		DH_ITEM_FIRST_VALUE		= 0x00400000,
		/// Flag : item is immutable
		DH_ITEM_IMMUTABLE		= 0x00800000,
		/// Mask : child element flags
		DH_ITEM_CHILD			= DH_ITEM_PROPERTY | DH_ITEM_SUBASSEMBLY | DH_ITEM_ATTRIBUTE,
		/// Item access mask
		DH_ITEM_ACCESS_MASK		= DH_ITEM_READABLE | DH_ITEM_WRITABLE,
		/// Mask : properties not included, type flag added
		DH_ITEM_MODEL_BRANCH		= DH_ITEM_SUBASSEMBLY | DH_ITEM_ASSEMBLY | DH_ITEM_TYPE,
		/// Mask : mirrored point flags
		DH_POINT_FLAGS_MIRRORED = (DH_ITEM_UNINITIALIZED | DH_ITEM_HIDDEN),
		Readable = DH_ITEM_READABLE,
		Writable = DH_ITEM_WRITABLE,
		Writeable = DH_ITEM_WRITABLE,
		/// A lasting (not temporary) point of a model, readable
		Permanent = DH_ITEM_READABLE,
		/// A point of a model that clients both read and write
		BIM = DH_ITEM_ACCESS_MASK,
		CanRead = DH_ITEM_READABLE,
		CanWrite = DH_ITEM_WRITABLE,
		Default = DH_ITEM_ACCESS_MASK,
		Output = DH_ITEM_READABLE, //!< A value the plugin sends out: readable, not writable
		Automatic = DH_ITEM_AUTO_ID, //!< Made by the plugin, not by configuration
		NoDelete = DH_ITEM_IMMUTABLE,
		Property = DH_ITEM_PROPERTY,
		Folder = DH_ITEM_ASSEMBLY,
		Object = DH_ITEM_SUBASSEMBLY
	}

	/// <remarks>
	/// A pseudo-enum class used to specify point quality codes
	/// </remarks>
	public enum PointQuality 
	{
		/// Mask : quality mask
		QUALITY_MASK		= 0xc0,
		/// Mask : status mask
		STATUS_MASK			= 0xfc,
		/// Mask : limit mask
		LIMIT_MASK			= 0x03,
		/// Quality : bad
		BAD					= 0x00,
		/// Quality : uncertain
		UNCERTAIN			= 0x40,
		/// Quality : good
		GOOD				= 0xC0,
		/// Status : configuration error
		CONFIG_ERROR		= 0x04,
		/// Status : remote connection not connected
		NOT_CONNECTED		= 0x08,
		/// Status : hardware failure
		DEVICE_FAILURE		= 0x0C,
		/// Status : sensor failure
		SENSOR_FAILURE		= 0x10,
		/// Status : data not updating
		LAST_KNOWN			= 0x14,
		/// Status : communications failure
		COMM_FAILURE		= 0x18,
		/// Status : temporarily out of service
		OUT_OF_SERVICE		= 0x1C,
		/// Status : data not updating
		LAST_USABLE			= 0x44,
		/// Status : calibration error
		SENSOR_CAL			= 0x50,
		/// Status : EGU limit exceeded
		EGU_EXCEEDED		= 0x54,
		/// Status : sub-normal value
		SUB_NORMAL			= 0x58,
		/// Status : local override active
		LOCAL_OVERRIDE		= 0xD8,		
		/// Status : uninitialized (overrides BAD flag)
		INITIALIZING		= 0x20,
		Bad					= BAD,
		Uncertain			= UNCERTAIN,
		Good				= GOOD,
		NotConnected		= NOT_CONNECTED,
		Comm_Failure		= COMM_FAILURE,
		GoodNoData			= GOOD | LAST_KNOWN, //!< Good, but no value has come yet
		PluginLicenseError	= BAD | CONFIG_ERROR, //!< The plugin holds no licence for the source
		/// The bits good and local-override (manual) qualities share; as a quality it is GOOD
		GoodOrManualMask	= 0xC0,
		/// Mask : the quality and status bits
		MASK				= STATUS_MASK,
		/// The number of bits under MASK
		NUM_QUALITY_BITS	= 6,
		/// The hub's names of the qualities above
		CV_SPEC				= GOOD,
		CV_SUNDEF_MASK		= BAD,
		CV_CONFIG_ERROR		= CONFIG_ERROR,
		CV_NOT_CONNECTED	= NOT_CONNECTED,
		CV_DEVICE_FAILURE	= DEVICE_FAILURE,
		CV_SENSOR_FAILURE	= SENSOR_FAILURE,
		CV_LAST_KNOWN		= LAST_KNOWN,
		CV_COM_FAILURE		= COMM_FAILURE,
		CV_OUT_OF_SERVICE	= OUT_OF_SERVICE,
		CV_INITIAL			= INITIALIZING,
		CV_FUZZY			= UNCERTAIN,
		CV_LAST_USABLE		= LAST_USABLE,
		CV_SENSOR_CAL		= SENSOR_CAL,
		CV_EGU_EXCEEDED		= EGU_EXCEEDED,
		CV_SUB_NORMAL		= SUB_NORMAL,
		CV_LOCAL_OVERRIDE	= LOCAL_OVERRIDE,
		ConfigErr			= CONFIG_ERROR,
		DeviceFailure		= DEVICE_FAILURE,
		SensorFailure		= SENSOR_FAILURE,
		CommFailure			= COMM_FAILURE,
		OutOfService		= OUT_OF_SERVICE,
		WaitingForInitialData	= INITIALIZING,
		LastUsable			= LAST_USABLE,
		SensorCal			= SENSOR_CAL,
		EguExceeded			= EGU_EXCEEDED,
		SubNormal			= SUB_NORMAL,
		LocalOverride		= LOCAL_OVERRIDE,
		/// A good point that holds no value yet
		Good_NoData			= GoodNoData,
		/// A value put in place of the live one (local override)
		Substituted			= LOCAL_OVERRIDE
	}   

	/// <remarks>
	/// A pseudo-enum class used to control point write operations
	/// </remarks>
	public enum PointWrite
	{
		/// A plain write
		None = 0,
		NORMAL = None,
		/// Can be read
		READABLE = 1,
		/// Can be written
		WRITABLE = 2,
		/// Write locked
		LOCKED	= 4,
		/// Master write ignored
		NO_MASTER_WRITE = 0x00002000,
		/// Slave write ignored
		NO_SLAVE_WRITE	= 0x00004000,
		/// Forced write
		FORCE_WRITE		= 0x00008000,
		/// Forced insignificance
		FORCE_INSIGNIFICANT = 0x00010000,
		/// Overwrite the current value
		Overwrite		= FORCE_WRITE,
		/// A write from a driver (the device's side)
		DriverWrite		= 0x00100000,
		/// The value keeps the type it has (a variant)
		Variant			= 0x00200000,
		/// A plain value write
		Value			= 0
	}

	/// <remarks>
	/// What a thread's OnPointChange handler did with a point change
	/// </remarks>
	public enum PointChangeStatus
	{
		OK,
		Ok = OK,
		Success = OK,
		Allow = OK,
		Busy,
		Blocked
	}
}
