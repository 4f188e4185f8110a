/*
 * Holds a SecurityMain plugin, an initialise-only flag and a SecurityInitializeType together as
 * one object; the constructor only copies its three arguments.
 */
using System.Windows.Forms;
using Valrotia;

namespace Valrotia.DataHub.Security
{
    public class SecurityThreadArg
    {
        public SecurityMain Plugin;
        public SecurityInitializeType InitType;
        public bool InitOnly;

        public SecurityThreadArg(SecurityMain plugin, bool initializeOnly, SecurityInitializeType type)
        {
            Plugin = plugin;
            InitOnly = initializeOnly;
            InitType = type;
        }
    }
}
