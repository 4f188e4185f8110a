using Valrotia;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// The security database worker of this plugin: the Security plugin's worker
    /// (Plugin_Security.SecurityThread), which builds the tables and default users, groups and
    /// permissions, runs the resets and opens the permission editor. This plugin's argument
    /// (SecurityThreadArg with its SecurityInitializeType, whose values are the same bits) is
    /// handed on in that worker's form.
    /// </summary>
    public class SecurityThread : Plugin_Security.SecurityThread
    {
        public override void Run()
        {
            SecurityThreadArg arg = Argument as SecurityThreadArg;
            Argument = new Plugin_Security.SecurityThreadArg(arg.Plugin, arg.InitOnly, (Plugin_Security.SecurityInitializeType)(int)arg.InitType);
            base.Run();
        }
    }
}
