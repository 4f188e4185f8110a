/*
 * Flag values for message targets; All is zero, meaning no bits are set.
 */
using System;

namespace Valrotia.DataHub.Security
{
    [Flags]
    public enum ClientMessageTargetType
    {
        All = 0,
        ClientType = 1,
        Organization = 2,
        Identity = 4,
        Session = 8
    }
}
