using System.ServiceModel;
using System.ServiceModel.Channels;

// Client proxy of the usage metrics web service (UsageMetricsService.asmx). WebServiceHelper only
// creates the client; no operation of it is called in this repository.
namespace Valrotia.DataHub.UsageMetricsService
{
  [ServiceContract]
  [XmlSerializerFormat]
  public interface UsageMetricsServiceSoap
  {
  }

  public class UsageMetricsServiceSoapClient : ClientBase<UsageMetricsServiceSoap>, UsageMetricsServiceSoap
  {
    public UsageMetricsServiceSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
    {
    }
  }
}
