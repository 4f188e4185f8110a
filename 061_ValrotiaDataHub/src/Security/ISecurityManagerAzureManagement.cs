/*
 * Reads and replaces the Azure security rule set; the update returns a bool for success.
 */
using Valrotia.DataHub.Serialization.Azure;

namespace Valrotia.DataHub.Security
{
    public interface ISecurityManagerAzureManagement
    {
        AzureSecurityRules GetAzureSecurityRules();
        bool UpdateAzureSecurityRules(AzureSecurityRules securityRules);
    }
}
