/*
 * Bits that say which parts of a security rule may be edited. IsFullyEditable is 0x0FFF, which
 * covers every edit bit from 0x1 to 0x800 but not IsDeletable at 0x1000, so deletion has to be
 * granted on its own.
 */
using System;

namespace Valrotia.DataHub.Azure.Management
{
    [Flags]
    public enum AzureSecurityRuleEditFlags
    {
        None = 0,
        IsNameEditable = 1,
        IsPriorityEditable = 2,
        IsProtocolEditable = 4,
        IsDescriptionEditable = 8,
        IsDirectionEditable = 0x10,
        IsAccessEditable = 0x20,
        IsDestinationPortEditable = 0x100,
        IsDestinationAddressEditable = 0x200,
        IsSourcePortEditable = 0x400,
        IsSourceAddressEditable = 0x800,
        IsDeletable = 0x1000,
        IsFullyEditable = 0x0FFF,
    }
}
