using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

// Client proxy of the Azure management web service (AzureManagementService.asmx), with the
// operations and types that LormelinAzureManagementClient and WebServiceHelper use.
namespace Valrotia.DataHub.AzureManagementService
{
  [ServiceContract]
  [XmlSerializerFormat]
  public interface AzureManagementServiceSoap
  {
    [OperationContract]
    Task<ResultWrapperOfAzureSecurityRules> GetAzureSecurityRulesAsync(string organizationName);

    [OperationContract]
    Task<UpdateAzureSecurityRulesResponse> UpdateAzureSecurityRulesAsync(UpdateAzureSecurityRulesRequest request);
  }

  public class AzureManagementServiceSoapClient : ClientBase<AzureManagementServiceSoap>, AzureManagementServiceSoap
  {
    public AzureManagementServiceSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
    {
    }

    public Task<ResultWrapperOfAzureSecurityRules> GetAzureSecurityRulesAsync(string organizationName)
    {
      return Channel.GetAzureSecurityRulesAsync(organizationName);
    }

    public Task<UpdateAzureSecurityRulesResponse> UpdateAzureSecurityRulesAsync(UpdateAzureSecurityRulesRequest request)
    {
      return Channel.UpdateAzureSecurityRulesAsync(request);
    }
  }

  /// <summary>
  /// A security rule as the service sends it; the names match Serialization.Azure.AzureSecurityRule,
  /// which the client copies to and from by name.
  /// </summary>
  public class AzureSecurityRule
  {
    public int EditFlags { get; set; }
    public string Name { get; set; }
    public int Priority { get; set; }
    public string Protocol { get; set; }
    public string Description { get; set; }
    public string Direction { get; set; }
    public string Access { get; set; }
    public string DestinationPortRange { get; set; }
    public string DestinationAddressPrefix { get; set; }
    public string SourcePortRange { get; set; }
    public string SourceAddressPrefix { get; set; }
    public string[] DestinationPortRanges { get; set; }
    public string[] DestinationAddressPrefixes { get; set; }
    public string[] SourcePortRanges { get; set; }
    public string[] SourceAddressPrefixes { get; set; }
  }

  /// <summary>
  /// The error a service call reports beside its payload.
  /// </summary>
  public class ServiceError
  {
    public string Message { get; set; }
    public string InnerExceptionMessage { get; set; }
  }

  public class ResultWrapperOfAzureSecurityRules
  {
    public ServiceError Error { get; set; }
    public AzureSecurityRule[] Payload { get; set; }
  }

  public class ResultWrapperOfBoolean
  {
    public ServiceError Error { get; set; }
    public bool Payload { get; set; }
  }

  [MessageContract(WrapperName = "UpdateAzureSecurityRules")]
  public class UpdateAzureSecurityRulesRequest
  {
    [MessageBodyMember(Order = 0)]
    public string organizationName;

    [MessageBodyMember(Order = 1)]
    public AzureSecurityRule[] rules;

    public UpdateAzureSecurityRulesRequest()
    {
    }

    public UpdateAzureSecurityRulesRequest(string organizationName, AzureSecurityRule[] rules)
    {
      this.organizationName = organizationName;
      this.rules = rules;
    }
  }

  [MessageContract(WrapperName = "UpdateAzureSecurityRulesResponse")]
  public class UpdateAzureSecurityRulesResponse
  {
    [MessageBodyMember(Order = 0)]
    public ResultWrapperOfBoolean UpdateAzureSecurityRulesResult;
  }
}
