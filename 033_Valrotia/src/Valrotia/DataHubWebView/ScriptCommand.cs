/*
 * Describes one named script snippet whose Code can be written as XAML content, with a flag that
 * limits a non-repeatable command to one execution.
 */
namespace Valrotia.DataHubWebView
{
    #region ScriptCommand

    [System.Windows.Markup.ContentProperty("Code")]
    public class ScriptCommand : System.Windows.DependencyObject
    {
        private bool m_HasExecuted = false;
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Repeatable { get; set; }

        public bool GetHasExecuted()
        {
            return m_HasExecuted;
        }

        public void SetHasExecuted(bool state)
        {
            m_HasExecuted = state;
        }

        public bool CanExecute()
        {
            if((Repeatable || !m_HasExecuted) && this.Code != null && this.Code != "")
                return true;
            return  false;
        }

        // Execute and set flag to indicate it has been run
        public bool Execute()
        {
            // Runs no code itself: it only marks the command as executed, so a non-repeatable
            // command returns true once and false afterwards until SetHasExecuted(false) is
            // called.
            if(this.CanExecute())
            {
                this.SetHasExecuted(true);
                return true;
            }
            return false;
        }
    }
    #endregion /ScriptCommand
}
