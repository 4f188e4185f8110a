/*
 * Builds RequestError records that describe a failed request for the caller, each stamped with the
 * current UTC time. The exception overloads decide how much detail to expose. A session whose
 * principal holds the FullControl permission gets the raw message, source, method and stack trace.
 * Everyone else gets a message from CleanExceptionMessage, which passes some messages through,
 * shortens or masks SQL errors, and otherwise falls back to the exception's type name.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Valrotia.DataHub.Security;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    public static class RequestErrorFactory
    {
        /// <summary>
        /// The code is fixed at 200 whatever the message says, so callers pick this overload for
        /// rejections rather than failures.
        /// </summary>
        public static RequestError Create(string method, string sessionId, string ipAddress, string userName, string message)
        {
            return new RequestError()
            {
                Timestamp = DateTime.UtcNow,
                ErrorCode = 200, // Stardard: 2x- : Request Rejected
                Method = method,
                SessionId = sessionId,
                IpAddress = ipAddress,
                UserName = userName,
                Message = message
            };
        }

        /// <summary>
        /// Only the timestamp, code and message are set; the session, IP, user and method fields
        /// stay unset.
        /// </summary>
        public static RequestError Create(int errorCode, string message)
        {
            return new RequestError()
            {
                Timestamp = DateTime.UtcNow,
                ErrorCode = errorCode,
                Message = message
            };
        }

        public static RequestError Create(Exception xcp)
        {
            // With no session, fullError is false, so the result always carries a cleaned message
            // and no source, method or stack trace.
            return Create(xcp, null, null);
        }


        #region Preferred methods

        public static RequestError Create(Exception xcp, IDataHubSessionInfo session, string method)
        {
            // The null-conditional chain plus the == true test make a missing session or principal
            // count as no permission rather than throwing.
            bool fullError = session?.Principal?.HasDataHubPermission("FullControl", false) == true;

            var error = new RequestError()
            {
                Timestamp = DateTime.UtcNow,
                ErrorCode = 500 // Stardard: 5xx : Unexpected
            };

            // A session failure can override the default 500 with its own reason code when that
            // reason is 400 or higher; for example, a reason of 401 yields ErrorCode 401, while
            // any reason below 400 keeps 500.
            if (xcp is InvalidSessionException && ((int)((InvalidSessionException)xcp).Reason >= 400))
            {
                error.ErrorCode = (int)((InvalidSessionException)xcp).Reason;
            }

            // A null exception still produces an error record with code 500 and a generic message.
            if (xcp == null)
            {
                error.Message = CleanExceptionMessage();
            }
            else
            {
                error.ExceptionType = xcp.GetType().Name;
                error.Message = fullError ? xcp.Message : CleanExceptionMessage(xcp);
                error.Source = fullError ? xcp.Source : null;
                error.Method = fullError ? method : null;
                error.StackTrace = fullError ? xcp.StackTrace : null;
            }

            return error;
        }

        /// <summary>
        /// The rules run in order: no exception, then an empty message, then the domain setting,
        /// then the allowed exception types, then SQL handling, and finally the type name.
        /// </summary>
        private static string CleanExceptionMessage(Exception xcp = null)
        {
            if (xcp == null)
            {
                return "Unexpected exception"; // No exception
            }

            if (string.IsNullOrEmpty(xcp.Message))
            {
                return xcp.GetType().Name; // Has Exception, No Message
            }
            else
            {
                // Has Exception, Has Message

                // Pass through exceptions with Native Messages allowed...

                bool returnAdminMessage = DataOperator.Selector.GetServiceDomainSettingValue<bool>("ReturnNativeExceptionMessages", false);

                if (returnAdminMessage)
                {
                    return xcp.Message;
                }

                //Else...

                returnAdminMessage |= xcp is AuthenticationException;
                returnAdminMessage |= xcp is AuthorizationException;
                returnAdminMessage |= xcp is PermissionException;
                returnAdminMessage |= xcp is SecurityConstructChangeException;
                returnAdminMessage |= xcp is ServiceSetupException;
                returnAdminMessage |= xcp is ConfigurationException;
                returnAdminMessage |= xcp is DataValidationException;
                returnAdminMessage |= xcp is SecurityManagerRequestThreadBase.QueryParamException;
                returnAdminMessage |= xcp is SecurityManagerRequestThreadBase.InvalidSerializedObjectPropertyException;

                // Pass through Or mask common SQL exceptions

                if (returnAdminMessage)
                {
                    // These security, setup, validation and query-parameter exceptions pass their
                    // own message through even when the domain setting is off.
                    return xcp.Message;
                }
                else if (xcp is SqlException)
                {
                    string message;
                    var ex = xcp as SqlException;

                    if (ex.Message.StartsWith("Violation of UNIQUE KEY"))
                    {
                        message = "Unique key violation";
                    }
                    else if (ex.Class <= 16 && ex.Number == 50000)
                    {
                        message = ex.Message;
                    }
                    else if (ex.Message.Contains("."))
                    {
                        // Only the first sentence is kept, so "Invalid column name 'x'. More
                        // detail" becomes "Invalid column name 'x'."
                        message = ex.Message.Split('.')[0] + ".";
                    }
                    else
                    {
                        message = ex.Message;
                    }

                    // An empty result here falls through to the type-name fallback below.
                    if (!string.IsNullOrEmpty(message))
                    {
                        return message;
                    }
                }
            }
            // Has Exception, Has Message, Not Short Circuit SQL Exception, Not PublicExceptionMessage, Not Authentication Exception
            return xcp.GetType().Name;
        }
        #endregion Preferred Methods
    }
}
