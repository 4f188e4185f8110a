// Part of the stand-in for the native DataHub core (see Host.cs): the window of the host's main
// thread, which takes the calls made on that thread and is never shown.
using System.Windows.Forms;

namespace DataHub
{
    /// <summary>
    /// The main form of the main thread's message loop. Mono sends the quit of
    /// Application.ExitThread to the thread's main form, or else to the first thread that ran a
    /// message loop; as the main form, it lets every host's loop end on Dispose.
    /// </summary>
    class MainThreadForm : Form
    {
        public MainThreadForm()
        {
            ShowInTaskbar = false;
            CreateHandle();
        }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(false);
        }
    }
}
