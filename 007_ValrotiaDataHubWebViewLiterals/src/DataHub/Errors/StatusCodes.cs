/*
 * Defines integer status codes from 0 to 27, one step apart with no gaps or repeats. ST_OK is 0,
 * and each other value names a distinct condition, such as a timeout, a missing point or a missing
 * license.
 */
namespace Valrotia.DataHubWebView.Literals.DataHub.Errors {
  public static class StatusCodes {
    /// <summary>
    /// Because these are const, every value is compiled into the code that uses it, so renumbering
    /// any code means rebuilding all of that code as well.
    /// </summary>
    public const int ST_OK = 0;
    public const int ST_ERROR = 1;
    public const int ST_NO_TASK = 2;
    public const int ST_NO_MSG = 3;
    public const int ST_WOULDBLOCK = 4;
    public const int ST_INTR = 5;
    public const int ST_FULL = 6;
    public const int ST_LOCKED = 7;
    public const int ST_SECURITY = 8;
    public const int ST_NO_POINT = 9;
    public const int ST_INSIG = 10;
    public const int ST_UNKNOWN = 11;
    public const int ST_NO_QUEUE = 12;
    public const int ST_CMD_SYNTAX_ERROR = 13;
    public const int ST_REPLIED = 14;
    public const int ST_WRONG_TYPE = 15;
    public const int ST_TOO_LARGE = 16;
    public const int ST_NO_MEMORY = 17;
    public const int ST_OLD_DATA = 18;
    public const int ST_TIMEOUT = 19;
    public const int ST_POINT_EXISTS = 20;
    public const int ST_POINT_READONLY = 21;
    public const int ST_IS_CONFIG = 22;
    public const int ST_NOT_ALLOWED = 23;
    public const int ST_NO_LICENSE = 24;
    public const int ST_NOT_AVAILABLE = 25;
    public const int ST_NOT_IMPLEMENTED = 26;
    public const int ST_NO_DOMAIN = 27;
  }
}
