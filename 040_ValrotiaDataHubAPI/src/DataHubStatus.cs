//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  public enum DataHubStatus
  {
    /// <summary>
    /// The order fixes each numeric code, OK being 0 and POINT_COMPUTED being 28, so new codes
    /// belong only at the end.
    /// </summary>
    OK, // success
    ERROR, // generic error code
    NO_TASK, // no server task running to execute command
    NO_MSG, // reserved for future use
    WOULDBLOCK, // the requested operation would block
    INTR, // the operation was interrupted (reserved, probably for future OPC use)
    FULL, // the end of the message queue was reached before the message was fully processed
    LOCKED, // the operation failed because data was locked
    SECURITY, // the operation failed because of a security violation
    NO_POINT, // the requested point doesn't exist
    /// <summary>
    /// INSIG is a parse failure of the client's message, while CMD_SYNTAX_ERROR covers bad
    /// parameters inside a parsed command.
    /// </summary>
    INSIG, // the client message didn't parse correctly
    UNKNOWN, // the command is not recognized
    NO_QUEUE, // can't be accessed because a needed queue doesn't exist (deprecated)
    CMD_SYNTAX_ERROR, // there was a syntax error in the parameters
    /// <summary>
    /// REPLIED means the server already answered, so no further reply should be produced for this
    /// command.
    /// </summary>
    REPLIED, // the server has already handled returning its own response to the client
    WRONG_TYPE, // the value doesn't have the correct type
    TOO_LARGE, // the attempted operation exceeded a size limit, such as message size or queue size
    NO_MEMORY, // memory couldn't be allocated
    OLD_DATA, // indicates that the value was old, only used in historical values
    TIMEOUT, // response didn't come back quickly enough
    POINT_EXISTS, // the specified point already exists
    POINT_READONLY, // can't overwrite a readonly point
    IS_CONFIG, // point is a config point and therefore immutable
    NOT_ALLOWED, // operation is not allowed due to the connector type or security level
    NO_LICENSE, // point quantity licensing exceeded
    NOT_AVAILABLE, // operation is legal but currently not available
    NOT_IMPLEMENTED, // operation is not currently implemented
    NO_DOMAIN, // the requested domain was not found
    POINT_COMPUTED // point cannot be modified because its value is computed
  }
  //////////////////////////////////////////////////////////////////////
}
