/*
 * Commands resource manager that marks names ending in "_Icon" as not localizable, so the base
 * GetString skips the per-culture dictionaries for them.
 */
using Valrotia.DataHubWebView.Resources;
using System;
namespace Valrotia.DataHubWebView.Resources
{
    public class MyCommandsResourceManager : MyResourceManager
    {
        public MyCommandsResourceManager() : base(typeof(Commands))
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool IsLocalizable(string name)
        {
            // For example, "Save_Icon" is not localizable, but "Save_IconText" is.
            if (name.EndsWith("_Icon"))
            {
                return false;
            }

            return true;
        }
    }
}
