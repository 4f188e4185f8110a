using Valrotia.NancyApi.Model;
using Valrotia;
using RemoteConfig.Extras;

namespace Valrotia.DataHub.Azure.Management
{
}
