/*
 * Calls a SOAP Azure management service to read and replace the security rules of the organization
 * registered with Azure, converting between the service's rule type and the local serialization
 * type. Public methods check that the registered organization name is set, then call private
 * overloads. Each private overload creates a channel from the base class, blocks until the
 * asynchronous call finishes, and aborts the channel. It then maps the service's error and payload
 * to an HttpStatusCode, an error reason and a log entry.
 */
using Valrotia.DataHub.AzureManagementService;
using Valrotia.DataHub.Serialization.Azure;
using DataHubPlugin.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using AzureSecurityRule = Valrotia.DataHub.Serialization.Azure.AzureSecurityRule;

namespace Valrotia.DataHub.Azure
{
  public class LormelinAzureManagementClient : LormelinAbstractServiceClient
  {
    /// <summary>
    /// Consulted only together with Debugger.IsAttached, so it can skip updates only while a
    /// debugger is attached.
    /// </summary>
    private static bool m_SkipUpdate; // used for testing


    /// <summary>
    /// The base class reads this setting once per instance. If the setting is empty or does not
    /// form a well-formed URL with ServiceName appended, the base class falls back to its default
    /// server URL.
    /// </summary>
    protected override string ServerUrlSettingName { get { return "AzureManagementServerUrl"; } }

    protected override string ServiceName { get { return "AzureManagementService.asmx"; } }


    /*
     * Constructor.
     */
    public LormelinAzureManagementClient(IHttpStatusDataHubLogger logger)
    {
      // A null logger fails construction here. The LogHelper created next writes through the same
      // logger.
      Logger = logger ?? throw new ArgumentNullException("Instantiating " + GetType().Name + " requires logger.");
      LogHelper = new LogHelper(logger);
    }


    /*
     * Return the security rules for the current organization name.
     */
    public AzureSecurityRules GetAzureSecurityRules(out HttpStatusCode statusCode, out string errorReason)
    {
      if (!string.IsNullOrEmpty(ManagerAccessor.AzureRegisteredOrganizationName)) {
        return GetAzureSecurityRules(ManagerAccessor.AzureRegisteredOrganizationName, out statusCode, out errorReason);
      }
      // With no registered name, no service call is made; the caller gets ExpectationFailed and an
      // empty rule set.
      statusCode = HttpStatusCode.ExpectationFailed;
      errorReason = "The organization name registered with Azure has not yet been set.";
      return new AzureSecurityRules();
    }


    /*
     * Return all the security rules for the specified organizationName.
     */
    private AzureSecurityRules GetAzureSecurityRules(string organizationName, out HttpStatusCode statusCode, out string errorReason)
    {
      var client = CreateServiceSoapClient<AzureManagementServiceSoap>();
      Task<ResultWrapperOfAzureSecurityRules> task = client.GetAzureSecurityRulesAsync(organizationName);
      // CloseWhenDone has returned before task.Result is read, so a faulted call throws its
      // AggregateException here, after the channel is already aborted.
      CloseWhenDone(client, task);
      // A service-reported error is logged with the current time and surfaces as
      // InternalServerError with the error's message as the reason.
      if (task.Result.Error != null) {
        LogHelper.Log(DataHubLogSeverity.Error, DateTime.Now, task.Result.Error.Message);
        statusCode = HttpStatusCode.InternalServerError;
        errorReason = task.Result.Error.Message;
      } else {
        statusCode = HttpStatusCode.OK;
        errorReason = null;
      }
      var rules = new AzureSecurityRules();
      // Payload is iterated even after an error; a null payload yields no rules.
      foreach (var webRule in task.Result.Payload ?? Enumerable.Empty<AzureManagementService.AzureSecurityRule>()) {
        rules.Items.Add(CreateAzureSecurityRule(webRule));
      }
      return rules;
    }


    /*
     * Update the security rules for the current organization name.
     */
    public bool UpdateAzureSecurityRules(AzureSecurityRules securityRules, out HttpStatusCode statusCode, out string errorReason)
    {
      if (!string.IsNullOrEmpty(ManagerAccessor.AzureRegisteredOrganizationName)) {
        return UpdateAzureSecurityRules(ManagerAccessor.AzureRegisteredOrganizationName, securityRules, out statusCode,
          out errorReason);
      }
      statusCode = HttpStatusCode.ExpectationFailed;
      errorReason = "The organization name registered with Azure has not yet been set.";
      return false;
    }
    /*
     * Update the security rules for the specified organizationName.
     */
    private bool UpdateAzureSecurityRules(string organizationName, AzureSecurityRules securityRules, out HttpStatusCode statusCode,
      out string errorReason)
    {
      // In this test path the service is never contacted, and the caller sees NotImplemented with
      // a false result.
      if (Debugger.IsAttached && m_SkipUpdate) {
        LogHelper.Log(DataHubLogSeverity.Trace, "Security rules not updated (testing)", HttpStatusCode.NotImplemented);
        statusCode = HttpStatusCode.NotImplemented;
        errorReason = "Not updated (testing)";
        return false;
      }
      var client = CreateServiceSoapClient<AzureManagementServiceSoap>();
      var rules = new List<AzureManagementService.AzureSecurityRule>();
      foreach (var rule in securityRules.Items) {
        rules.Add(CreateWebSecurityRule(rule));
      }
      var requestBody = new UpdateAzureSecurityRulesRequest(organizationName, rules.ToArray());
      Task<UpdateAzureSecurityRulesResponse> task = client.UpdateAzureSecurityRulesAsync(requestBody);
      CloseWhenDone(client, task);
      // An error combined with a true payload counts as success: it is logged as Info with status
      // OK. With a false payload it is logged as Error with PartialContent. In both cases the
      // error message becomes the reason.
      if (task.Result.UpdateAzureSecurityRulesResult.Error != null) {
        DataHubLogSeverity severity;
        if (task.Result.UpdateAzureSecurityRulesResult.Payload) {
          severity = DataHubLogSeverity.Info;
          statusCode = HttpStatusCode.OK;
        } else {
          severity = DataHubLogSeverity.Error;
          statusCode = HttpStatusCode.PartialContent;
        }
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(task.Result.UpdateAzureSecurityRulesResult.Error.Message);
        // The inner exception message, when present, is added only to the log text, not to
        // errorReason.
        if (task.Result.UpdateAzureSecurityRulesResult.Error.InnerExceptionMessage != null)
          sb.AppendLine(task.Result.UpdateAzureSecurityRulesResult.Error.InnerExceptionMessage);
        LogHelper.Log(severity, DateTime.Now, sb.ToString().Trim());
        errorReason = task.Result.UpdateAzureSecurityRulesResult.Error.Message;
      } else {
        statusCode = HttpStatusCode.OK;
        errorReason = null;
      }
      // The payload is returned whether or not an error was reported, so true can come with a
      // non-null errorReason.
      return task.Result.UpdateAzureSecurityRulesResult.Payload;
    }


    /*
     * Wait for the call, then close its channel; a failed call still throws from task.Result.
     */
    private static void CloseWhenDone(AzureManagementServiceSoap client, Task task)
    {
      // WaitAny on a single task blocks until it completes without rethrowing its exception. Abort
      // then releases the channel immediately, even if the call failed.
      Task.WaitAny(task);
      ((ICommunicationObject)client).Abort();
    }


    /*
     * Convert a web service security rule to a security rule.
     */
    private AzureSecurityRule CreateAzureSecurityRule(AzureManagementService.AzureSecurityRule webRule)
    {
      var rule = new AzureSecurityRule();
      CopyHelper.CopySimilarTypes(rule, webRule);
      // The four list properties are rebuilt after CopySimilarTypes, so the local rule gets its
      // own lists built from the service's arrays. A null array makes the List constructor throw
      // ArgumentNullException.
      rule.DestinationPortRanges = new List<string>(webRule.DestinationPortRanges);
      rule.DestinationAddressPrefixes = new List<string>(webRule.DestinationAddressPrefixes);
      rule.SourcePortRanges = new List<string>(webRule.SourcePortRanges);
      rule.SourceAddressPrefixes = new List<string>(webRule.SourceAddressPrefixes);
      return rule;
    }


    /*
     * Convert a security rule to a web service security rule.
     */
    private AzureManagementService.AzureSecurityRule CreateWebSecurityRule(AzureSecurityRule rule)
    {
      var webRule = new AzureManagementService.AzureSecurityRule();
      CopyHelper.CopySimilarTypes(webRule, rule);
      // Each list is copied to a new array in its original order for the outgoing request.
      webRule.DestinationPortRanges = (new List<string>(rule.DestinationPortRanges)).ToArray();
      webRule.DestinationAddressPrefixes = (new List<string>(rule.DestinationAddressPrefixes)).ToArray();
      webRule.SourcePortRanges = (new List<string>(rule.SourcePortRanges)).ToArray();
      webRule.SourceAddressPrefixes = (new List<string>(rule.SourceAddressPrefixes)).ToArray();
      return webRule;
    }
  } // class LormelinAzureManagementClient
} // namespace Valrotia.DataHub.Azure
