/*
 * Makes ElementHost's CreateHandle public, so OnInitConfig can create the host's handle before it
 * returns the host.
 */
namespace Plugin_Notification
{
    #region Framework
    using System.Windows.Forms.Integration;
    using System.Windows;
    using Scripting;
    using Newtonsoft.Json;
#endregion

    public class WorkingElementHost : ElementHost
    {
        public void CreateHandle()
        {
            base.CreateHandle();
        }
    }

}
