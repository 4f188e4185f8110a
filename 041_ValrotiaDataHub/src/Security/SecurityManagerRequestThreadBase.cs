/*
 * Serves as the shared base for the security manager's request threads. Process reads the method
 * name from the URL or the "method" query parameter. It then reads the security headers, falls
 * back to the "sid" query parameter for the session id, and looks up the session, throwing when it
 * is invalid. Subclasses then check query parameters through QP_ValidationType_Dictionary, which
 * maps parameter names to QPValidator delegates, and check deserialized objects through
 * SOP_ValidationType_Dictionary, which maps types to SOPValidator delegates. Replies go through
 * helpers that also record m_ActivityResult. Static state (the once-only log list and the
 * method-name field map read by SetActivity) is shared by every instance of every subclass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

using Valrotia.DataHub;
using Valrotia.DataHub.Configuration;
using Valrotia.DataHub.Security;
using Valrotia.DataHub.Security.Serialization;
using Valrotia.DataHub.Serialization;

using Plugin_AspHost;

namespace Valrotia.DataHub.Security
{
   /// <summary>
   /// Subclasses supply RootUriPrefix and usually call Process first, so that m_Method, m_Host,
   /// m_SessionId, m_ClientIpAddress and m_Session are set before any other helper here reads them.
   /// </summary>
   public abstract class SecurityManagerRequestThreadBase : AspHostThread
   {
      /// <summary>
      /// Static, so it is shared by all threads of all subclasses and grows by one entry for each
      /// distinct message text; entries are never removed.
      /// </summary>
      private static List<string> m_DataHubLogMessagesToEmitOnlyOnce = new List<string>();
      /// <summary>
      /// Maps the type that called MapMethodFieldInfo to a case-insensitive map from the string
      /// value of each public static field to that field; it stays null until MapMethodFieldInfo
      /// first runs, and SetActivity checks for that.
      /// </summary>
      private static IDictionary<Type, IDictionary<string, FieldInfo>> m_MethodNameFieldInfo = null;

      /// <summary>
      /// Compares messages by exact ordinal text. The message is recorded before DataHubLog is
      /// called, so a failed log still stops later attempts. A repeat returns false without
      /// logging.
      /// </summary>
      public bool DataHubLog_OnceOnly( LogFacility facility, LogLevel severity, string message )
      {
         // If already logged, do not do again
         if (m_DataHubLogMessagesToEmitOnlyOnce.Contains( message, StringComparer.Ordinal ))
         {
            return false;
         }

         // Not already logged, so log now and remember
         m_DataHubLogMessagesToEmitOnlyOnce.Add( message );

         return DataHubLog( facility, severity, message );
      }

      /// <summary>
      /// Same once-only rule as the overload above and shares its list, so a text logged through
      /// either overload is suppressed in both.
      /// </summary>
      public bool DataHubLog_OnceOnly( string message )
      {
         // If already logged, do not do again
         if (m_DataHubLogMessagesToEmitOnlyOnce.Contains( message, StringComparer.Ordinal ))
         {
            return false;
         }

         // Not already logged, so log now and remember
         m_DataHubLogMessagesToEmitOnlyOnce.Add( message );

         return DataHubLog( message );
      }

      /// <summary>
      /// ExtractMethodFromRequest accepts only a request whose UrlConfig.Url equals this exact
      /// string and throws SecurityInfrastructureException for any other.
      /// </summary>
      protected abstract string RootUriPrefix { get; }
      /// <summary>
      /// When true, a method is taken from REQUEST_URI only if it ends in ".dhreq"; when false, a
      /// last path segment with no dot also counts. The "method" query parameter is the fallback
      /// either way.
      /// </summary>
      protected virtual bool RequireMethodUriExt { get { return true; } }

      /// <summary>
      /// Holds the last token of the HOST header, for example "b.example" for "a.example,
      /// b.example"; ExtractMethodFromRequest throws if this ends up empty.
      /// </summary>
      protected string m_Host;
      protected string m_RefererHost;
      /// <summary>
      /// Taken from the X-Session-ID header, or from the "sid" query parameter when the header is
      /// absent; Process parses it as a Guid, falling back to Guid.Empty.
      /// </summary>
      protected string m_SessionId;
      protected string m_CallingIpAddress;
      protected string m_ClientIpAddress;
      protected DataHubSession m_Session;
      protected InvalidSessionReasons m_InvalidSessionReason;
      /// <summary>
      /// Set from the X-SSL header with false as the parse fallback; it keeps its default false
      /// when the header is absent.
      /// </summary>
      protected bool m_ClientRequestIsSsl;
      /// <summary>
      /// Taken from X-Proxy-Client; IsCallerTrusted lets every request through while this is empty.
      /// </summary>
      protected string m_ProxyClientIpAddress;

      /// <summary>
      /// Per-instance and created on first access, so subclasses that do not override the property
      /// fill their own empty map; ValidateQueryParams throws for any name missing from it.
      /// </summary>
      private IDictionary<string, QueryParamValidationDelegate> m_QP_ValidationType = null;
      protected virtual IDictionary<string, QueryParamValidationDelegate> QP_ValidationType_Dictionary
      {
         get
         {
            if (m_QP_ValidationType == null)
            {
               m_QP_ValidationType = new Dictionary<string, QueryParamValidationDelegate>();
            }
            return m_QP_ValidationType;
         }
      }
      /// <summary>
      /// The backing field is static. Unless a subclass overrides the property, all instances of
      /// all subclasses read and fill one shared map keyed by object type.
      /// </summary>
      private static IDictionary<Type, IDictionary<string, SerializedObjectPropertyValidationDelegate>> m_SOP_ValidationType = null;
      protected virtual IDictionary<Type, IDictionary<string, SerializedObjectPropertyValidationDelegate>> SOP_ValidationType_Dictionary
      {
         get
         {
            if (m_SOP_ValidationType == null)
            {
               m_SOP_ValidationType = new Dictionary<Type, IDictionary<string, SerializedObjectPropertyValidationDelegate>>();
            }
            return m_SOP_ValidationType;
         }
      }

      protected string m_Method;
      /// <summary>
      /// Set once by SetActivity from m_Method; m_ActivityType and m_ActivityNamespace are filled
      /// alongside it only when the method name is found in m_MethodNameFieldInfo.
      /// </summary>
      protected string m_Activity;
      protected string m_ActivityNamespace;
      protected string m_ActivityType;
      /// <summary>
      /// As an enum field this starts at Unknown (0); UnexpectedMethod raises Unknown to Audit.
      /// </summary>
      protected ActivitySeverity m_ActivitySeverity;
      /// <summary>
      /// A short text record of the reply: the error summary from
      /// SetActivityResultAndSendRequestError or the object summary from
      /// SetActivityResultAndSendSerializableObject.
      /// </summary>
      protected string m_ActivityResult;
      /// <summary>
      /// Set after an object is sent; SetActivityResultAndSendRequestError then still records the
      /// error text but sends nothing, so a reply is never followed by an error body.
      /// </summary>
      protected bool m_ResultAlreadySent;
      private const string REGEX_EMAIL_ADDRESS = @"\A(?:[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

      /// <summary>
      /// Thrown only by MapMethodFieldInfo, wrapping whatever failed inside it.
      /// </summary>
      public class SecurityManagerInitializationException : Exception
      {
         public SecurityManagerInitializationException( string message, Exception innerException ) : base( message, innerException ) { }
      }

      /// <summary>
      /// Declares its own InnerException property, which hides Exception.InnerException; the base
      /// constructor gets no inner exception, so code that reads it through an Exception reference
      /// sees the base property instead.
      /// </summary>
      public class QueryExecuteException : Exception
      {
         public Exception InnerException { get; set; }
         public string ProcedureName { get; set; }
         public QueryExecuteException( Exception innerException, string procedureName )
         {
            this.InnerException = innerException;
            this.ProcedureName = procedureName;
         }
      }

      /// <summary>
      /// QueryParamError turns the class name into its message word by cutting off the
      /// "QueryParamException" suffix, so subclasses must keep the
      /// "&lt;Word&gt;QueryParamException" naming pattern.
      /// </summary>
      public abstract class QueryParamException : Exception
      {
         public List<string> QueryParams { get; set; }
         /// <summary>
         /// Wraps a single parameter name in a new one-item list so that QueryParams is always a
         /// list.
         /// </summary>
         public QueryParamException( string queryParam )
         {
            this.QueryParams = new List<string>();
            this.QueryParams.Add( queryParam );
         }
         public QueryParamException( List<string> queryParams )
         {
            this.QueryParams = queryParams;
         }
      }
      public class MissingQueryParamException : QueryParamException
      {
         public MissingQueryParamException( string queryParam ) : base( queryParam ) { }
         public MissingQueryParamException( List<string> queryParams ) : base( queryParams ) { }
      }
      public class UnexpectedQueryParamException : QueryParamException
      {
         public UnexpectedQueryParamException( string queryParam ) : base( queryParam ) { }
         public UnexpectedQueryParamException( List<string> queryParams ) : base( queryParams ) { }
      }
      public class InvalidQueryParamException : QueryParamException
      {
         public InvalidQueryParamException( string queryParam ) : base( queryParam ) { }
         public InvalidQueryParamException( List<string> queryParams ) : base( queryParams ) { }
      }
      /// <summary>
      /// Records only the runtime type name and property name for SerializedObjectError;
      /// serializedObject must not be null, because its type is read here.
      /// </summary>
      public class InvalidSerializedObjectPropertyException : Exception
      {
         public string ObjectTypeName { get; set; }
         public string PropertyName { get; set; }
         public InvalidSerializedObjectPropertyException( Object serializedObject, string propertyName )
         {
            this.ObjectTypeName = serializedObject.GetType().Name;
            this.PropertyName = propertyName;
         }
      }

      /// <summary>
      /// Every method matches QueryParamValidationDelegate, so it can be stored in
      /// QP_ValidationType_Dictionary. Most first call ConfirmNotNullOrEmpty, which throws only
      /// when isRequired is true, and then check the format only when the value is not null. As a
      /// result, an absent optional parameter always passes.
      /// </summary>
      protected static class QPValidator
      {
         /// <summary>
         /// Only a null value counts as missing here, so an empty string passes even when the
         /// parameter is required.
         /// </summary>
         internal static void ConfirmNotNull( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            if (request.SafeQueryParams( queryParam ) == null && isRequired)
            {
               throw new MissingQueryParamException( queryParam );
            }
         }
         /// <summary>
         /// A null or empty value throws MissingQueryParamException when isRequired is true and is
         /// ignored otherwise.
         /// </summary>
         internal static void ConfirmNotNullOrEmpty( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            if (String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) ) && isRequired)
            {
               throw new MissingQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidNameNoSpacesMin3( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            // The guard skips only a null value, so an optional parameter given as an empty string
            // still goes to the regex check.
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidNameNoSpacesMin3( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidName( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidName( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidDnsName( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidDnsName( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidUserName( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            // Passes when the value is either a valid user name or a valid email address; it
            // throws only when both checks fail.
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidUserName( request.SafeQueryParams( queryParam ) ) && !RegexValidators.IsValidEmailAddress( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidOrganizationShortName( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidOrganizationShortName( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidText( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            // Unlike the name checks, an empty value skips the regex, so an optional empty text
            // parameter is accepted.
            if ((request.SafeQueryParams( queryParam ) != null && !String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) )) && (!RegexValidators.IsValidText( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidEmailAddress( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidEmailAddress( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidUrl( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            // Empty values skip the check, the same as ConfirmValidText.
            if ((request.SafeQueryParams( queryParam ) != null && !String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) )) && (!RegexValidators.IsValidUrl( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidEvidence( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null) && (!RegexValidators.IsValidEvidence( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidDomainPattern( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null && !String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) )) && (!RegexValidators.IsValidDomainPattern( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidIpAddress( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if ((request.SafeQueryParams( queryParam ) != null && !String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) )) && (!RegexValidators.IsValidIpAddress( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         /// <summary>
         /// The literal value "null" skips the pattern regex and is instead allowed only for a
         /// special identity.
         /// </summary>
         internal static void ConfirmValidIpPattern( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if (request.SafeQueryParams( queryParam ) == "null")
            {
               // Allow use of 'null' only for special accounts
               string org = request.SafeQueryParams( "organization" );
               string user = request.SafeQueryParams( "user" );
               // The identity is built only when both the "organization" and "user" query
               // parameters are non-empty; otherwise it stays null and the check below fails.
               IDataHubIdentity identity = (String.IsNullOrEmpty( org ) || String.IsNullOrEmpty( user )) ? null : SecurityManager.Authentication.CreateDataHubIdentity( org, user, true );
               if (identity == null || !identity.IsSpecial)
               {
                  // This case throws ArgumentException rather than InvalidQueryParamException, so
                  // QueryParamError does not report it.
                  throw new ArgumentException( "Invalid use of 'null' ippattern. Only valid for special accounts." );
               }
            }
            else if ((request.SafeQueryParams( queryParam ) != null && !String.IsNullOrEmpty( request.SafeQueryParams( queryParam ) )) && (!RegexValidators.IsValidIpPattern( request.SafeQueryParams( queryParam ) )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidDataType( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if (request.SafeQueryParams( queryParam ) != null)
            {
               // The match ignores case, so "DateTime" passes while "date" throws.
               switch (request.SafeQueryParams( queryParam ).ToLowerInvariant())
               {
                  case "boolean" :
                  case "integer" :
                  case "datetime" :
                     break;
                  default :
                     throw new InvalidQueryParamException( queryParam );
               }
            }
         }
         internal static void ConfirmValidCombineType( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            if (request.SafeQueryParams( queryParam ) != null)
            {
               // Accepts exactly these four combine names in any letter case.
               switch (request.SafeQueryParams( queryParam ).ToLowerInvariant())
               {
                  case "anytrue" :
                  case "anyfalse" :
                  case "highest" :
                  case "lowest" :
                     break;
                  default :
                     throw new InvalidQueryParamException( queryParam );
               }
            }
         }
         internal static void ConfirmValidBoolean( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            bool tmp_boolean;
            // Boolean.TryParse accepts "true" or "false" in any case, ignoring surrounding
            // whitespace, so "1" or "yes" throws.
            if ((request.SafeQueryParams( queryParam ) != null) && (!Boolean.TryParse( request.SafeQueryParams( queryParam ), out tmp_boolean )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidInteger( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            int tmp_integer;
            // Int32.TryParse uses the current culture; a value outside the Int32 range, such as
            // "2147483648", fails and throws.
            if ((request.SafeQueryParams( queryParam ) != null) && (!Int32.TryParse( request.SafeQueryParams( queryParam ), out tmp_integer )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidDateTime( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            DateTime tmp_datetime;
            // DateTime.TryParse uses the current culture, so the formats accepted depend on the
            // server's culture settings.
            if ((request.SafeQueryParams( queryParam ) != null) && (!DateTime.TryParse( request.SafeQueryParams( queryParam ), out tmp_datetime )))
            {
               throw new InvalidQueryParamException( queryParam );
            }
         }
         internal static void ConfirmValidGuid( AspHostRequest request, string queryParam, bool isRequired = true )
         {
            ConfirmNotNullOrEmpty( request, queryParam, isRequired );
            // A value that fails to parse leaves tmp_guid at Guid.Empty, so parse errors and a
            // literal Guid.Empty value both throw InvalidQueryParamException.
            Guid tmp_guid = Guid.Empty;
            if (request.SafeQueryParams( queryParam ) != null)
            {
               try { tmp_guid = new Guid( request.SafeQueryParams( queryParam ) ); }
               catch { }
               if (tmp_guid == Guid.Empty)
               {
                  throw new InvalidQueryParamException( queryParam );
               }
            }
         }
				/// <summary>
				/// Splits on commas and drops empty entries: "g1,,g2" checks two tokens, and a
				/// value of only commas has no tokens and passes. Any token that fails to parse or
				/// equals Guid.Empty rejects the whole parameter.
				/// </summary>
				internal static void ConfirmValidListOfGuid( AspHostRequest request, string queryParam, bool isRequired = true )
				{
					ConfirmNotNullOrEmpty( request, queryParam, isRequired );
					if (request.SafeQueryParams( queryParam ) != null )
					{
						foreach (string token in request.SafeQueryParams( queryParam ).Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries))
						{
							Guid tmp_guid = Guid.Empty;
							try { tmp_guid = new Guid( token ); }
							catch { }
							if (tmp_guid == Guid.Empty)
							{
								throw new InvalidQueryParamException( queryParam );
							}
						}
					}
				}
				/// <summary>
				/// Unlike the validator above, this silently skips tokens that do not parse and
				/// returns an empty list for null or empty input. Guid.TryParse also accepts
				/// Guid.Empty, so such a token is kept here.
				/// </summary>
				internal static List<Guid> ParseListOfGuid( string commaDelimitedList )
				{
					List<Guid> result = new List<Guid>();
					if (!String.IsNullOrEmpty( commaDelimitedList ))
					{
						foreach (string token in commaDelimitedList.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries))
						{
							Guid tmp_guid = Guid.Empty;
							if (Guid.TryParse( token, out tmp_guid))
							{
								result.Add( tmp_guid );
							}
						}
					}
					return result;
				}
				
}
      /// <summary>
      /// Each method reads a property by reflection, unwraps TypedProperty wrappers, and tests the
      /// value's ToString text. Some treat null or blank as invalid; the text, email, optional IP,
      /// Boolean, integer, DateTime and Guid checks skip a null value. All failures throw
      /// InvalidSerializedObjectPropertyException.
      /// </summary>
      protected static class SOPValidator
      {
         internal static void ConfirmValidName( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // A required check: null, empty or whitespace-only values throw before the regex is
            // run.
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidName( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidDnsName( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidDnsName( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidUserName( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // Uses one combined user-name-or-email regex, unlike QPValidator.ConfirmValidUserName,
            // which calls two separate checks.
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidUserNameOrEmailAddress( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidText( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // Optional: null or empty values pass, and only non-empty text must match IsValidText.
            if ((value != null && !String.IsNullOrEmpty( value.ToString() )) && (!RegexValidators.IsValidText( value.ToString() )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidTextAndNotNull(object serializedObject, string propertyName)
         {
            var value = GetPropertyValueUsingReflection(serializedObject, propertyName);
            // The required form of ConfirmValidText: null or empty text throws.
            if (value == null || String.IsNullOrEmpty(value.ToString()) || !RegexValidators.IsValidText(value.ToString()))
            {
               throw new InvalidSerializedObjectPropertyException(serializedObject, propertyName);
            }
         }
         internal static void ConfirmValidEmailAddress( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // Optional: an absent or empty email address passes.
            if ((value != null && !String.IsNullOrEmpty( value.ToString() )) && (!RegexValidators.IsValidEmailAddress( value.ToString() )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidEvidence( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidEvidence( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidDomainPattern( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidDomainPattern( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidIpPattern( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidIpPattern( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidIpAddress( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ) || !RegexValidators.IsValidIpAddress( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidIpAddressIfNotNull( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // Optional: null or whitespace-only values pass, and any other value must be a valid
            // IP address.
            if ((value != null && !String.IsNullOrWhiteSpace( value.ToString() )) && (!RegexValidators.IsValidIpAddress( value.ToString() )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidDataType( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // A missing value is rejected before the switch, so a data type is always required
            // here.
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }

            // Accepts exactly "boolean", "integer" or "datetime" in any letter case.
            switch (value.ToString().ToLowerInvariant())
            {
               case "boolean" :
               case "integer" :
               case "datetime" :
                  break;
               default :
                  throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidCombineType( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // Required; the same four combine names as the query-parameter version, in any letter
            // case.
            if (value == null || String.IsNullOrWhiteSpace( value.ToString() ))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }

            switch (value.ToString().ToLowerInvariant())
            {
               case "anytrue" :
               case "anyfalse" :
               case "highest" :
               case "lowest" :
                  break;
               default :
                  throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidBoolean( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            bool tmp_boolean;
            // A null value passes. For a bool property, ToString gives "True" or "False", which
            // TryParse accepts.
            if ((value != null) && (!Boolean.TryParse( value.ToString(), out tmp_boolean )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidInteger( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            int tmp_int;
            // Works on the ToString text, so a long property holding a value beyond the Int32
            // range fails even though it is a number.
            if ((value != null) && (!Int32.TryParse( value.ToString(), out tmp_int )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidDateTime( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            DateTime tmp_datetime;
            if ((value != null) && (!DateTime.TryParse( value.ToString(), out tmp_datetime )))
            {
               throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
            }
         }
         internal static void ConfirmValidGuid( object serializedObject, string propertyName )
         {
            var value = GetPropertyValueUsingReflection( serializedObject, propertyName );
            // A null value passes. Both a parse failure and a value equal to Guid.Empty throw,
            // because either leaves tmp_guid at Guid.Empty.
            Guid tmp_guid = Guid.Empty;
            if (value != null)
            {
               try { tmp_guid = new Guid( value.ToString() ); }
               catch { }
               if (tmp_guid == Guid.Empty)
               {
                  throw new InvalidSerializedObjectPropertyException( serializedObject, propertyName );
               }
            }
         }
         /// <summary>
         /// propertyName must name a public instance property with a getter; GetProperty returns
         /// null otherwise and the chained call fails with NullReferenceException.
         /// </summary>
         private static object GetPropertyValueUsingReflection( object serializedObject, string propertyName )
         {
            var result = serializedObject.GetType().GetProperty( propertyName ).GetGetMethod().Invoke( serializedObject, null );
            // A value whose type name starts with "TypedProperty" is replaced by its own Value
            // property, recursively, so nested wrappers are all unwrapped before validation.
            if ((result != null) && result.GetType().Name.StartsWith( "TypedProperty" ))
            {
               return GetPropertyValueUsingReflection( result, "Value" );
            }
            return result;
         }
      };

      /// <summary>
      /// The steps must run in this order. The method is extracted first because that step also
      /// checks the URL and host, and the headers must be read before the query parameters so that
      /// the sid fallback applies only when the X-Session-ID header is missing.
      /// </summary>
      protected override void Process( AspHostRequest request )
      {
         ExtractMethodFromRequest( request );
         ExtractSecurityHeaders( request );
         ExtractCommonQueryParams( request );
         // A missing or malformed session id becomes Guid.Empty here rather than throwing;
         // GetSession then decides, through isInvalid, whether that is acceptable.
         Guid sessionId = ParseExtensions.ParseAsGuid( m_SessionId, Guid.Empty );
         bool isInvalid;
         m_Session = SecurityManager.GetSession( sessionId, m_ClientIpAddress, out m_InvalidSessionReason, out isInvalid );
         if (isInvalid)
         {
            // The message carries the session id, the client IP and the enum name of the reason,
            // and the reason is also passed on in the exception itself.
            throw new InvalidSessionException( m_InvalidSessionReason, string.Format( "Session '{0}' is invalid [{1}]: {2}", m_SessionId, m_ClientIpAddress, Enum.GetName( m_InvalidSessionReason.GetType(), m_InvalidSessionReason ) ) );
         }
      }

      protected void ExtractSecurityHeaders( AspHostRequest request )
      {
         // Each header overwrites its field only when present; the two IP addresses are always
         // recomputed through HttpHelper.
         if (request.HttpParams.ContainsKey( "X-Session-ID" ))
         {
            m_SessionId = request.HttpParams["X-Session-ID"];
         }
         m_CallingIpAddress = HttpHelper.GetCallingIpAddress( request );
         m_ClientIpAddress = HttpHelper.GetClientIpAddress( request );
         if (request.HttpParams.ContainsKey( "X-SSL" ))
         {
            m_ClientRequestIsSsl = ParseExtensions.ParseAsBoolean( request.HttpParams["X-SSL"], false );
         }
         if (request.HttpParams.ContainsKey( "X-Proxy-Client" ))
         {
            m_ProxyClientIpAddress = request.HttpParams["X-Proxy-Client"];
         }
      }

      /// <summary>
      /// Returns true whenever no X-Proxy-Client header was seen, and otherwise only when the
      /// client IP is in TrustedIpAddresses. On false, a 401 has already been sent and the thread
      /// terminated, so callers must stop at once.
      /// </summary>
      protected bool IsCallerTrusted()
      {
         if (String.IsNullOrEmpty( m_ProxyClientIpAddress ))
         {
            return true;
         }
         if (SecurityManager.InternalInstance.TrustedIpAddresses != null && SecurityManager.InternalInstance.TrustedIpAddresses.Contains( m_ClientIpAddress ))
         {
            return true;
         }
         string message = string.Format( "Unable to access Security Admin functions from {0}. Only local requests are supported.", m_ClientIpAddress );
         SecurityManager.LogMessage( LogLevel.Warning, message, true );
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( 401, message ) );
         this.SelfTerminate();
         return false;
      }

      /// <summary>
      /// The header value wins: "sid" is read only while m_SessionId is still empty.
      /// </summary>
      protected virtual void ExtractCommonQueryParams( AspHostRequest request )
      {
         if (String.IsNullOrEmpty( m_SessionId ) && request.QueryParams.ContainsKey( "sid" ))
         {
            m_SessionId = request.QueryParams["sid"];
         }
      }

      /// <summary>
      /// queryParams maps each allowed name to whether it is required. With checkRequired, every
      /// listed name, required or not, goes through its registered validator, and a name without
      /// one throws SecurityInfrastructureException. With checkUnexpected, every extra request
      /// parameter other than "sid" is collected and all are reported in one exception; for
      /// example, an allowed set {name} and a request with name, sid and foo throws with ["foo"].
      /// </summary>
      protected void ValidateQueryParams( AspHostRequest request, IDictionary<string, bool> queryParams, bool checkRequired = true, bool checkUnexpected = true )
      {
         if (checkRequired)
         {
            foreach (string queryParam in queryParams.Keys)
            {
               if (QP_ValidationType_Dictionary.ContainsKey( queryParam ))
               {
                  QP_ValidationType_Dictionary[queryParam]( request, queryParam, queryParams[queryParam] );
               }
               else
               {
                  throw new SecurityInfrastructureException( string.Format( "QueryParam '{0}' does not have an assigned validation type.", queryParam ) );
               }
            }
         }
         if (checkUnexpected)
         {
            List<string> unexpectedQueryParams = new List<string>();
            foreach (string queryParam in request.QueryParams.Keys)
            {
               if (!queryParams.ContainsKey( queryParam ) && !queryParam.Equals( "sid", StringComparison.InvariantCultureIgnoreCase ))
               {
                  unexpectedQueryParams.Add( queryParam );
               }
            }
            if (unexpectedQueryParams.Count > 0)
            {
               throw new UnexpectedQueryParamException( unexpectedQueryParams );
            }
         }
      }

      /// <summary>
      /// An object that declares a public Items property is treated as a container: each item is
      /// validated recursively, and the container's own properties are not. Any other object must
      /// have validators registered for its exact runtime type, since base types are not looked up.
      /// </summary>
      protected void ValidateSerializedObjectProperties( object serializedObject )
      {
         if (serializedObject == null)
         {
            throw new MissingQueryParamException( "SerializedObject" );
         }
         PropertyInfo itemsProperty = serializedObject.GetType().GetProperty( "Items", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public );
         if (itemsProperty != null)
         {
            foreach (object item in itemsProperty.GetGetMethod().Invoke( serializedObject, null ) as IEnumerable)
            {
               ValidateSerializedObjectProperties( item );
            }
         }
         else
         {
            IDictionary<string, SerializedObjectPropertyValidationDelegate> validators = null;
            if (SOP_ValidationType_Dictionary.ContainsKey( serializedObject.GetType() ))
            {
               validators = SOP_ValidationType_Dictionary[serializedObject.GetType()];
            }
            else
            {
               throw new SecurityInfrastructureException( string.Format( "Property validators not mapped for Type {0}.", serializedObject.GetType().Name ) );
            }
            foreach (string propertyName in validators.Keys)
            {
               // A property registered with a null delegate is a setup error and throws rather
               // than being skipped.
               if (validators[propertyName] != null)
               {
                  validators[propertyName]( serializedObject, propertyName );
               }
               else
               {
                  throw new SecurityInfrastructureException( string.Format( "SerializedObject property '{0}' does not have an assigned validation type.", propertyName ) );
               }
            }
         }
      }

      /// <summary>
      /// The parameter name defaults to "serializedObject". A null or empty value returns
      /// default(T), which is null for reference types, without calling the deserializer; nothing
      /// is validated here.
      /// </summary>
      protected T DeserializeObject<T>( AspHostRequest request, string paramName = null )
      {
         if (String.IsNullOrEmpty( paramName ))
         {
            paramName = "serializedObject";
         }
         if (String.IsNullOrEmpty( request.SafeQueryParams( paramName ) ))
         {
            return default( T );
         }
         return base.DeserializeObject<T>( request.SafeQueryParams( paramName ) );
      }

      /// <summary>
      /// Unlike DeserializeObject, there is no empty check before deserializing. The organization
      /// check runs only in cloud configuration and only when the "organization" parameter names an
      /// organization that GetOrganization finds. A null result then reaches
      /// ValidateSerializedObjectProperties, which throws MissingQueryParamException.
      /// </summary>
      protected T DeserializeObjectAndValidate<T>( AspHostRequest request, bool confirmOrganizationIsConsistent = true )
      {
         T result = base.DeserializeObject<T>( request.SafeQueryParams( "serializedObject" ) );
         if (ManagerAccessor.SecurityManagerHelper.IsCloudConfiguration)
         {
            Organization organization = String.IsNullOrEmpty( request.SafeQueryParams( "organization" ) ) ? null : ManagerAccessor.SecurityManagerHelper.GetOrganization( request.SafeQueryParams( "organization" ) );
            if (organization != null)
            {
               if (confirmOrganizationIsConsistent && !IsOrganizationConsistent( organization, result ))
               {
                  throw new ArgumentException( "OrganizationName references in SerializedObject do not match OrganizationName query param." );
               }
            }
         }
         ValidateSerializedObjectProperties( result );
         return result;
      }

      /// <summary>
      /// Returns true when either argument is null. Only OrganizationName and OrganizationId
      /// properties declared on the object's own runtime type are read, so inherited ones are
      /// ignored. Empty values on the object count as consistent. Names compare without regard to
      /// case, so "Alpha" matches "ALPHA" but not "Beta". Items are checked recursively, and the
      /// first mismatch returns false.
      /// </summary>
      protected bool IsOrganizationConsistent( Organization organization, object o )
      {
         if (organization == null || o == null)
         {
            return true;
         }
         if (!String.IsNullOrEmpty( organization.OrganizationName ))
         {
            PropertyInfo nameProperty = o.GetType().GetProperty( "OrganizationName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public );
            if (nameProperty != null)
            {
               string organizationName = (string)nameProperty.GetGetMethod().Invoke( o, null );
               if (!String.IsNullOrEmpty( organizationName ) && !organizationName.Equals( organization.OrganizationName, StringComparison.InvariantCultureIgnoreCase ))
               {
                  return false;
               }
            }
         }
         if (organization.Id != Guid.Empty)
         {
            PropertyInfo idProperty = o.GetType().GetProperty( "OrganizationId", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public );
            if (idProperty != null)
            {
               // The OrganizationId property must be of type Guid, because the value is cast
               // straight to Guid.
               Guid organizationId = (Guid)idProperty.GetGetMethod().Invoke( o, null );
               if (organizationId != Guid.Empty && !organizationId.Equals( organization.Id ))
               {
                  return false;
               }
            }
         }
         PropertyInfo itemsProperty = o.GetType().GetProperty( "Items", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public );
         if (itemsProperty != null)
         {
            foreach (object item in (IEnumerable)itemsProperty.GetGetMethod().Invoke( o, null ))
            {
               if (!IsOrganizationConsistent( organization, item ))
               {
                  return false;
               }
            }
         }
         return true;
      }

      protected string SecurityPluginName
      {
         get
         {
            // Names the plugin that CallPluginThreadRaw sends security-manager calls to.
            return Valrotia.DataHub.ManagerAccessor.SecurityPluginName;
         }
      }

      protected void ExtractMethodFromRequest( AspHostRequest request )
      {
         // Only the RootUriPrefix URL is valid for this object
         if (request.UrlConfig.Url != RootUriPrefix)
         {
            throw new SecurityInfrastructureException( string.Format( "Unable to process AspHostRequest. Unexpected Url '{0}'", request.UrlConfig.Url ) );
         }
         // Determine host
         var hostTokens = request.SafeHttpParams( "HOST" ).Split( new char[] { ',', ';', ' ', '\n', '\r', '\t', '\f' }, StringSplitOptions.RemoveEmptyEntries );
         // Splits on commas, semicolons and whitespace and keeps the last token, so "a.example,
         // b.example" gives "b.example".
         m_Host = hostTokens.Length > 0 ? hostTokens[hostTokens.Length - 1] : null;

         if (String.IsNullOrEmpty( m_Host ))
         {
            throw new SecurityInfrastructureException( "Unable to determine host from request HttpParams." );
         }
         var referer = request.SafeHttpParams("Referer");
         // The referer host is read from the Referer header as an absolute URI; when it is absent,
         // a host that contains "localhost" (the pattern is not anchored) uses itself, and
         // anything else gets "Unknown".
         m_RefererHost = String.IsNullOrEmpty(referer) ? null : new Uri(referer).Host;
         if (String.IsNullOrEmpty( m_RefererHost ))
         {
            if (Regex.IsMatch( m_Host, @"localhost(:\d*)?" ))
            {
               m_RefererHost = m_Host;
            }
            else
            {
               m_RefererHost = "Unknown";
            }
         }
         // Extract info from HttpParams REQUEST_URI
         string methodExtractedFromUri = null;
         if (request.HttpParams.ContainsKey( "REQUEST_URI" ))
         {
            // Example: with Url "/Security", REQUEST_URI "/Security/GetUser.dhreq" loses the
            // prefix and the leading slash to give "GetUser.dhreq", and then the extension is
            // stripped to give "GetUser".
            string cleanedRequestUri = request.HttpParams["REQUEST_URI"];
            if (cleanedRequestUri.StartsWith( request.UrlConfig.Url ))
            {
               cleanedRequestUri = cleanedRequestUri.Substring( request.UrlConfig.Url.Length );
            }
            if (cleanedRequestUri.StartsWith( "/" ))
            {
               cleanedRequestUri = cleanedRequestUri.Substring( 1 );
            }
            if (cleanedRequestUri.EndsWith( ".dhreq" ))
            {
               methodExtractedFromUri = cleanedRequestUri.LastIndexOf( "/" ) >= 0 ? cleanedRequestUri.Substring( cleanedRequestUri.LastIndexOf( "/" ) ) : cleanedRequestUri;
               methodExtractedFromUri = methodExtractedFromUri.Substring( 0, methodExtractedFromUri.Length - ".dhreq".Length );
            }
            else if (!RequireMethodUriExt && !cleanedRequestUri.Contains( "." ))
            {
               methodExtractedFromUri = cleanedRequestUri.LastIndexOf( "/" ) >= 0 ? cleanedRequestUri.Substring( cleanedRequestUri.LastIndexOf( "/" ) ) : cleanedRequestUri;
            }
         }
         // Extract info from QueryParams
         string methodExtractedFromQueryParams = null;
         if (request.QueryParams.ContainsKey( "method" ))
         {
            methodExtractedFromQueryParams = request.QueryParams["method"];
         }

         // Prefer the method from the URI
         m_Method = methodExtractedFromUri != null ? methodExtractedFromUri : methodExtractedFromQueryParams;

         if (String.IsNullOrEmpty( m_Method ))
         {
            // Reached when neither the URI nor the query parameters yield a non-empty method name.
            throw new ArgumentException( "Call failed: method is missing." );
         }
      }

      /// <summary>
      /// m_SessionId must hold Guid text here, because new Guid throws on null or malformed input.
      /// On failure, the method logs, sends a 401 and terminates the thread before returning false,
      /// so callers must stop.
      /// </summary>
      protected bool IsPrincipalAuthenticated()
      {
         DataHubSession session = SecurityManager.GetSession( new Guid(m_SessionId), null );
         if (session.Principal != null && session.Principal.Identity != null && session.Principal.Identity.IsAuthenticated)
         {
            return true;
         }
         string message = "Unable to access Security Admin functions. Session Identity is not authenticated.";
         SecurityManager.LogMessage( LogLevel.Warning, message, true );
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( 401, message ) );
         this.SelfTerminate();
         return false;
      }

      protected bool IsSessionValidBasedOnSecurityHeaders()
      {
         string reason;
         return IsSessionValidBasedOnSecurityHeaders( out reason );
      }

      /// <summary>
      /// Asks the security plugin's AreSecurityHeadersValid for the current session id and client
      /// IP. Only a string reply starting with "(success" counts as valid. Otherwise the reason is
      /// the reply text, or "unknown reason" for a null or blank reply, and the method returns true
      /// only when the reason is empty.
      /// </summary>
      protected bool IsSessionValidBasedOnSecurityHeaders( out string reason )
      {
         string validatorResult = CallPluginThreadRaw( SecurityPluginName, "Security Manager", "AreSecurityHeadersValid", m_SessionId, m_ClientIpAddress ) as string;
         if (validatorResult == null || !validatorResult.StartsWith( "(success" ))
         {
            reason = String.IsNullOrWhiteSpace( validatorResult ) ? "unknown reason" : validatorResult;
         }
         else
         {
            reason = string.Empty;
         }
         return String.IsNullOrEmpty( reason );
      }

      /// <summary>
      /// Builds the plugin argument array as the function name, the session id, the client IP and
      /// then the caller's arguments; for example ("GetUser", "a", "b") becomes [GetUser, sid, ip,
      /// a, b].
      /// </summary>
      protected object CallSecurityManagerFunction( string instanceFunction, params string[] args )
      {
         string[] intermediate = new string[args.Length + 3];
         intermediate[0] = instanceFunction;
         intermediate[1] = m_SessionId;
         intermediate[2] = m_ClientIpAddress;
         for (int i = 3; i < intermediate.Length; i++)
         {
            intermediate[i] = args[i - 3];
         }
         return CallPluginThreadRaw( SecurityPluginName, "Security Manager", intermediate );
      }

      protected void CallSecurityManagerFunctionAndSendResult( string instanceFunction, params string[] args )
      {
         // Forwards with isXml false, so the reply uses the plain HttpHead header.
         CallSecurityManagerFunctionAndSendResult( instanceFunction, false, args );
      }

      /// <summary>
      /// A non-null result is sent after the XML or plain header as its ToString text; a null
      /// result produces a 500 error and a log entry instead.
      /// </summary>
      protected void CallSecurityManagerFunctionAndSendResult( string instanceFunction, bool isXml = false, params string[] args )
      {
         object result = CallSecurityManagerFunction( instanceFunction, args );
         if (result != null)
         {
            Send( isXml ? HttpXmlHead : HttpHead );
            Send( result.ToString() );
         }
         else
         {
            string message = string.Format( "Call to {0} failed. Null result.", instanceFunction );
            SendError( (int)System.Net.HttpStatusCode.InternalServerError, message );
            this.DataHubLog( message );
         }
      }

      /// <summary>
      /// Must be called directly from the subclass that later calls SetActivity, because the key is
      /// the declaring type of the calling method, read from stack frame 1. A repeat call clears
      /// and rebuilds that type's entry. Every public static field declared by exported classes in
      /// the starting type's namespace must hold a non-null string; a null key makes the dictionary
      /// throw, and the whole call fails wrapped in SecurityManagerInitializationException.
      /// </summary>
      protected static void MapMethodFieldInfo( Type knownTypeAsStartingPoint )
      {
         try
         {
            if (m_MethodNameFieldInfo == null)
            {
               m_MethodNameFieldInfo = new Dictionary<Type, IDictionary<string, FieldInfo>>();
            }
            Type callingObject = (new StackTrace()).GetFrame( 1 ).GetMethod().DeclaringType;
            if (m_MethodNameFieldInfo.ContainsKey( callingObject ))
            {
               m_MethodNameFieldInfo[callingObject].Clear();
            }
            else
            {
               m_MethodNameFieldInfo[callingObject] = new Dictionary<string, FieldInfo>( StringComparer.InvariantCultureIgnoreCase );
            }
            // Types that cannot be loaded here (such as WPF types under Mono) are left out.
            Type[] exportedTypes;
            try
            {
               exportedTypes = knownTypeAsStartingPoint.Assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
               // When some types fail to load, the loader exception still lists the ones that did,
               // and only those that are non-null and publicly visible are kept.
               exportedTypes = e.Types.Where( t => t != null && t.IsVisible ).ToArray();
            }
            // The namespace comparison ignores case and must match exactly, so classes in child
            // namespaces of the starting type's namespace are not scanned.
            foreach (Type t in exportedTypes.Where(
                t => t.IsClass &&
                      t.Namespace != null &&
                      t.Namespace.Equals( knownTypeAsStartingPoint.Namespace, StringComparison.InvariantCultureIgnoreCase )).ToList())
            {
               foreach (FieldInfo fi in t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly ))
               {
                  // When two fields hold the same method name (ignoring case), the first one found
                  // is kept and each later one is only logged as a warning.
                  if (m_MethodNameFieldInfo[callingObject].ContainsKey( fi.GetValue( t ) as string ))
                  {
                     SecurityManager.LogMessage( LogLevel.Warning, string.Format( "Type '{0}' has duplicate public static member '{1}'", callingObject.Name, fi.GetValue( t ) as string ), true );
                  }
                  else
                  {
                     m_MethodNameFieldInfo[callingObject].Add( fi.GetValue( t ) as string, fi );
                  }
               }
            }

         }
         catch (Exception e)
         {
            throw new SecurityManagerInitializationException( "Error in MapMethodFieldInfo()", e );
         }
      }

      /// <summary>
      /// Always records "&lt;error type&gt; &lt;exception type&gt;: &lt;message&gt;" as the
      /// activity result, but sends the error only if no object has been sent yet.
      /// </summary>
      protected void SetActivityResultAndSendRequestError( RequestError error )
      {
         m_ActivityResult = string.Format( "{0} {1}: {2}", error.GetType().Name, error.ExceptionType, error.Message );
         if (!m_ResultAlreadySent)
         {
            SendRequestError( error );

         }
      }

      /// <summary>
      /// Records a short summary before sending: "null" for null, the text itself for strings,
      /// ToString for value types, and otherwise just the type name. The sent flag is set only
      /// after SendSerializableObject returns.
      /// </summary>
      protected void SetActivityResultAndSendSerializableObject( Object o )
      {
         if (o == null)
         {
            m_ActivityResult = "null";
         }
         else if (o is String)
         {
            m_ActivityResult = o as String;
         }
         else if (o.GetType().IsValueType)
         {
            m_ActivityResult = o.ToString();
         }
         else
         {
            m_ActivityResult = o.GetType().Name;
         }
         SendSerializableObject( o );
         m_ResultAlreadySent = true;
      }

      /// <summary>
      /// Unknown is 0 and therefore the default value of m_ActivitySeverity.
      /// </summary>
      protected enum ActivitySeverity
      {
         Unknown = 0,
         Authentication = 1,
         ReadPublic = 2,
         ReadPersonal = 3,
         ReadProtected = 4,
         EditPublic = 5,
         EditPersonal = 6,
         EditProtected = 7,
         Control = 8,
         Audit = 9,
         TestMethod = 10
      }

      /// <summary>
      /// The QPValidator methods fit the first delegate and the SOPValidator methods fit the
      /// second; ValidateQueryParams always passes isRequired explicitly.
      /// </summary>
      protected delegate void QueryParamValidationDelegate( AspHostRequest request, string queryParam, bool isRequired = true );
      protected delegate void SerializedObjectPropertyValidationDelegate( Object serializedObject, string propertyName );

      /// <summary>
      /// Runs only while m_Activity is empty and m_Method is known, so the first call wins. The
      /// calling type, read from the stack, must be the same type that called MapMethodFieldInfo.
      /// For example, a matching field declared in class UserMethods in namespace X.Y.Admin gives
      /// type "UserMethods" and namespace "Admin".
      /// </summary>
      protected void SetActivity()
      {
         if (String.IsNullOrEmpty( m_Activity ) && (!String.IsNullOrEmpty( m_Method )))
         {
            m_Activity = m_Method;
            Type callingObject = (new StackTrace()).GetFrame( 1 ).GetMethod().DeclaringType;
            if ((m_MethodNameFieldInfo != null ) && m_MethodNameFieldInfo.ContainsKey( callingObject ) && m_MethodNameFieldInfo[callingObject].ContainsKey( m_Method ))
            {
               m_ActivityType = m_MethodNameFieldInfo[callingObject][m_Method].DeclaringType.Name;
               m_ActivityNamespace = GetLastNamespace(m_MethodNameFieldInfo[callingObject][m_Method].DeclaringType.Namespace);
            }
         }
      }

      /// <summary>
      /// Returns the text after the last dot, for example "Admin" from "X.Y.Admin"; a name with no
      /// dot is returned whole, and a null or empty name gives null.
      /// </summary>
      private string GetLastNamespace(string name)
      {
         if (String.IsNullOrEmpty(name))
         {
            return null;
         }
         string[] tokens = name.Split(new String[] {"."}, StringSplitOptions.None);
         if (tokens.Length == 0)
         {
            return null;
         }
         return tokens[tokens.Length - 1];
      }

      /// <summary>
      /// Returns the name of whichever method called this one, read from stack frame 1.
      /// </summary>
      protected string GetMethodName()
      {
         return (new StackTrace()).GetFrame( 1 ).GetMethod().Name;
      }

      /// <summary>
      /// Outside cloud configuration, the result is always "Local". In cloud configuration, the
      /// first label of a dotted host that contains only letters, digits, underscores or hyphens is
      /// sent as "(GetOrgNameByDnsName label)". The second part of the reply is returned only when
      /// the reply has exactly two parts and echoes the command name; every other case gives null.
      /// For example, host "alpha.service.example" sends "(GetOrgNameByDnsName alpha)".
      /// </summary>
      protected string GetOrgNameFromHost( string host )
      {
         if (ManagerAccessor.IsCloudConfiguration)
         {
            if (host != null && host.Contains( "." ))
            {
               string dnsName = host.Split( new char[] { '.' } )[0];
               if (Regex.IsMatch( dnsName, @"\A[A-Za-z0-9_-]+\z" ))
               {
                  string command = "GetOrgNameByDnsName";
                  string query = string.Format( "({0} {1})", command, dnsName );
                  string[] response = new LispString( this.DataHubCommand( query ) ).GetNextExpression();
                  if (response != null && response.Length == 2 && response[0].Equals( command, StringComparison.InvariantCultureIgnoreCase ))
                  {
                     return response[1];
                  }
               }
            }
         }
         else
         {
            return "Local";
         }
         return null;
      }

      /// <summary>
      /// Sends a generic 500 message naming only the method; the procedure name and inner exception
      /// in xcp are not included in the reply.
      /// </summary>
      protected void QueryExecuteError( string method, QueryExecuteException xcp )
      {
         string message = string.Format( "Method '{0}' failed. Contact the system administrator.", method );
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( (int)System.Net.HttpStatusCode.InternalServerError, message ) );
      }

      /// <summary>
      /// Joins the parameter names with ", " by writing the separator before each name after the
      /// first. The detail word comes from the class name: MissingQueryParamException gives
      /// "missing", which yields "Method 'GetUser' missing QueryParam(s): name, id." with status
      /// 406.
      /// </summary>
      protected void QueryParamError( string method, QueryParamException xcp )
      {
         StringBuilder queryParamList = new StringBuilder();
         foreach (string queryParam in xcp.QueryParams)
         {
            queryParamList.AppendFormat( "{1}{0}", queryParam, queryParamList.Length > 0 ? ", " : String.Empty );
         }
         string detail = xcp.GetType().Name.Substring( 0, xcp.GetType().Name.Length - typeof( QueryParamException ).Name.Length ).ToLowerInvariant();
         string message = string.Format( "Method '{0}' {1} QueryParam(s): {2}.", method, detail, queryParamList.ToString() );
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( (int)System.Net.HttpStatusCode.NotAcceptable, message ) );
      }

      protected void SerializedObjectError( string method, InvalidSerializedObjectPropertyException xcp )
      {
         // Reports the failing object type and property as "Type.Property" with status 406.
         string message = string.Format( "Method '{0}' invalid SerializedObject property: {1}.{2}.", method, xcp.ObjectTypeName, xcp.PropertyName );
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( (int)System.Net.HttpStatusCode.NotAcceptable, message ) );
      }

      protected bool IsEmailAddressAllowed(string emailAddress)
      {
         // The regex runs first, and the data-layer check is skipped when the regex fails.
         return IsEmailAddressRegex(emailAddress) && DataOperator.Selector.IsEmailAddressAllowed(emailAddress);
      }

      protected bool IsEmailAddressAvailable(string emailAddress)
      {
         // A malformed address throws DataValidationException instead of returning false; a
         // well-formed address is available when the data layer counts zero existing uses of it.
         if (!IsEmailAddressRegex(emailAddress))
         {
            throw new DataValidationException( String.Format( "{0} does not seem to be a valid email address.", emailAddress ) );
         }
         return (DataOperator.Selector.GetCountOfEmailAddress( emailAddress ) <= 0);
      }

      /// <summary>
      /// A new Regex is built on every call. Singleline affects only '.', which the pattern does
      /// not use, and a null address makes IsMatch throw ArgumentNullException.
      /// </summary>
      protected bool IsEmailAddressRegex(string emailAddress)
     {
       var regex = new System.Text.RegularExpressions.Regex(REGEX_EMAIL_ADDRESS, RegexOptions.Singleline);
       return regex.IsMatch(emailAddress);

     }
        protected X509Certificate GetCertificateFromRequest(AspHostRequest request)
        {
            if (request != null)
            {
                // A certificate is returned only when X-SSL and X-SSL-Client-Used are "1",
                // X-SSL-Client-Verify is "0", and neither client error header is present with a
                // value other than "0". Because && binds tighter than ||, either error header
                // alone marks an error.
                bool sslProvided = request.SafeHttpParams("X-SSL") != null && request.SafeHttpParams("X-SSL").Equals("1");
                bool sslClientCertUsed = request.SafeHttpParams("X-SSL-Client-Used") != null && request.SafeHttpParams("X-SSL-Client-Used").Equals("1") && request.SafeHttpParams("X-SSL-Client-Verify") != null && request.SafeHttpParams("X-SSL-Client-Verify").Equals("0");
                bool sslClientCertError = request.SafeHttpParams("X-SSL-Client-Error") != null && !request.SafeHttpParams("X-SSL-Client-Error").Equals("0") || request.SafeHttpParams("X-SSL-Client-CA-Error") != null && !request.SafeHttpParams("X-SSL-Client-CA-Error").Equals("0");
                if (!(sslProvided && sslClientCertUsed) || sslClientCertError)
                {
                    return null;
                }
                // The client certificate is read from the DER text in the X-SSL-Client-DER header.
                return AuthenticationHelper.CreateX509CertificateFromDER(request.SafeHttpParams("X-SSL-Client-DER"));
            }
            return null;
        }

   /// <summary>
   /// The user name and IP address default to "unknown" when the session, its identity or its
   /// address is missing. SecurityInfrastructureException is logged as Critical and every other
   /// exception as Error, in the form "&lt;type&gt; calling &lt;method&gt;: &lt;message&gt;
   /// [&lt;user&gt; | &lt;ip&gt;]".
   /// </summary>
   protected void LogException( DataHubSession session, string methodName, Exception xcp )
      {
         string user = "unknown";
         string ipAddress = "unknown";
         IDataHubSessionTargetPrincipal principal = session;
         if (principal != null)
         {
            if (principal.Identity != null)
            {
               user = principal.Identity.FullUserName;
            }
            if (principal.IpAddress != null)
            {
               ipAddress = principal.IpAddress.ToString();
            }
         }
         LogLevel severity = (xcp is SecurityInfrastructureException) ? LogLevel.Critical : LogLevel.Error;
         this.DataHubLog( LogFacility.User, severity, string.Format( "{0} calling {1}: {2} [{3} | {4}]", xcp.GetType().Name, methodName, xcp.Message, user, ipAddress ) );
      }

      /// <summary>
      /// A non-empty invalidSessionTokenReason is treated as an invalid session without asking the
      /// plugin. A valid session gives a 400 "Unrecognized method" logged as Error. An invalid one
      /// gives a 401 carrying the plugin's reason, logged only as Information.
      /// </summary>
      protected void UnexpectedMethod( string method, string invalidSessionTokenReason = null )
      {
         if (m_ActivitySeverity == ActivitySeverity.Unknown)
         {
            m_ActivitySeverity = ActivitySeverity.Audit;
         }
         bool validSession;
         HttpStatusCode status_code;
         string message = null;
         string validSessionReason;
         LogLevel severity;

         if (!String.IsNullOrEmpty(invalidSessionTokenReason))
         {
            validSession = false;
            validSessionReason = invalidSessionTokenReason;
         }
         else
         {
            validSession = IsSessionValidBasedOnSecurityHeaders(out validSessionReason);
         }
         if (validSession)
         {
            status_code = HttpStatusCode.BadRequest;
            message = string.Format( "Call to {0} failed. Unrecognized method.", method );
            severity = LogLevel.Error;
         }
         else
         {
            status_code = HttpStatusCode.Unauthorized;
            message = validSessionReason;
            severity = LogLevel.Information;
         }
         SetActivityResultAndSendRequestError( RequestErrorFactory.Create( (int)status_code, message ) );
         this.DataHubLog( LogFacility.User, severity, message );
      }

      protected void SendBody( string body )
      {
         // Wraps the body in "<http><body>" tags with trailing newlines; a null body produces an
         // empty wrapper.
         Send( string.Format( "{0}{1}{2}", "<http><body>\n", body == null ? string.Empty : body, "</body></http>\n" ) );
      }

      public void SendRedirectResponse(AuthenticationRequest authRequest)
      {
         SendRedirectResponse(authRequest.ReturnUrl, authRequest.CurrentAuthenticationFactor, authRequest.State, authRequest.StateMessage);
      }

      public void SendRedirectResponse(AuthenticationRequest authRequest, string url)
      {
         SendRedirectResponse(url, authRequest.CurrentAuthenticationFactor, authRequest.State, authRequest.StateMessage);
      }

      public void SendRedirectResponse(string url, string authFactor)
      {
         // Passes a null state and isError false, so the redirect is logged at Information level.
         SendRedirectResponse(url, authFactor, null, false, null, null);
      }

      public void SendRedirectResponse(string url, string authFactor, AuthenticationRequestState? requestState = null, string logMessage = null)
      {
         // isError is true only when requestState is Failed; a null state compares as not equal,
         // so it counts as success.
         SendRedirectResponse(url, authFactor, requestState, requestState == AuthenticationRequestState.Failed, null, logMessage);
      }

      /// <summary>
      /// The default redirect message is "&lt;factor&gt; Authentication Redirect". A blank URL logs
      /// a warning and sends nothing. Otherwise the message, with " | logMessage" appended when one
      /// is given, is logged at Error or Information level before SendRedirect runs.
      /// </summary>
      public void SendRedirectResponse(string url, string authFactor, AuthenticationRequestState? requestState = null, bool isError = false, string redirectMessage = null, string logMessage = null)
      {
         var prefix = authFactor + " Authentication Redirect";
         if (string.IsNullOrWhiteSpace(redirectMessage))
         {
            redirectMessage = prefix;
         }

         if (string.IsNullOrWhiteSpace(url))
         {
            this.DataHubLog(LogFacility.User, LogLevel.Warning, string.Format("Unabled to send {0}. Return url is null.", prefix));
         }
         else
         {
            this.DataHubLog(LogFacility.User, isError ? LogLevel.Error : LogLevel.Information, redirectMessage + (string.IsNullOrEmpty(logMessage) ? null : " | " + logMessage));
            SendRedirect(url, redirectMessage);
         }
      }

      /// <summary>
      /// Logs the host, the client IP and the absolute target URL, then sends a 302 Found with an
      /// HTML content type and no-cache, since the target is built fresh for each request.
      /// </summary>
      public void RedirectToOpenIdLogin(bool showError, string returnUrl, bool retryOnFailure)
      {
         string openIdRedirectUrl = GetOpenIdUrl(showError, returnUrl, retryOnFailure);

         string host = m_Host;
         string httpStatusDescription = "OpenID Authentication Redirect";
         string info = String.Format("{0}: {1} [{2}] => {3}", httpStatusDescription, host, m_ClientIpAddress, new Uri(openIdRedirectUrl).AbsoluteUri);
         this.DataHubLog( LogFacility.User, LogLevel.Information, info );
         SendRedirect(openIdRedirectUrl, httpStatusDescription,
            new List<Header>() { new Header( "Content-Type", "text/html" ), new Header( "Cache-Control", "no-cache" ) },
            HttpStatusCode.Found );
      }

      private string GetOpenIdUrl(bool showError, string returnUrl, bool retryOnFailure)
      {
         string openIdServiceUrl = string.Format("openid.{0}/openid", CloudServiceConfiguration.ServiceManager.ServiceDomain);
         string openIdCallbackUri = string.Format( "{0}/{1}{2}", "/Authentication", "openidlogincallback", ".dhreq" );
         var returnUri = new Uri(new Uri("https://" + m_Host), returnUrl);
         string encodedOpenIdCallbackUrl = HttpUtility.UrlEncode(String.Format("https://{0}{1}?returnUrl={2}&retryOnFailure={3}", m_Host, openIdCallbackUri, HttpUtility.UrlEncode(returnUri.ToString()), retryOnFailure));

         // Requests an OpenID 2.0 checkid_setup with identifier_select. Attribute exchange marks
         // username, organizationname and fullusername as required and the rest as optional, and
         // showError adds error=access_denied.
         string query = "https://" + openIdServiceUrl
            + "?openid.ns=http://specs.openid.net/auth/2.0"
            + "&openid.ns.ax=http://openid.net/srv/ax/1.0"
            + "&openid.mode=checkid_setup"
            + "&openid.claimed_id=http://specs.openid.net/auth/2.0/identifier_select"
            + "&openid.identity=http://specs.openid.net/auth/2.0/identifier_select"
            + "&openid.return_to=" + encodedOpenIdCallbackUrl
            + "&openid.realm=" + "https://" + m_Host
            + "&openid.ax.mode=fetch_request"
            + "&openid.ax.type.companyname=http://axschema.org/company/name"
            + "&openid.ax.type.email=http://axschema.org/contact/email"
            + "&openid.ax.type.name=http://axschema.org/namePerson"
            + "&openid.ax.type.first=http://axschema.org/namePerson/first"
            + "&openid.ax.type.last=http://axschema.org/namePerson/last"
            + "&openid.ax.type.username=http://openid.lormelin.com/claims/username"
            + "&openid.ax.type.organizationname=http://openid.lormelin.com/claims/organizationname"
            + "&openid.ax.type.fullusername=http://openid.lormelin.com/claims/fullusername"
            + "&openid.ax.required=username,organizationname,fullusername"
            + "&openid.ax.if_available=companyname,email,name,first,last"
            + (showError ? "&error=access_denied" : "");

         return query;
      }
   }
}
