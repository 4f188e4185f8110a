/*
 * Holds the bindable state of one menu item: its header text, whether it can be checked and is
 * checked, and the command and parameter it carries. Each setter compares the new value with the
 * stored one. It raises OnPropertyChanged, inherited from BaseViewModel, only when they differ, so
 * assigning the same value again sends no notification.
 */
namespace DataHubWebView.Core
{
    using System.Windows.Input;


    public class MenuItemViewModel : BaseViewModel
    {
        private bool isChecked;
        private bool isCheckable;
        private string header;
        private ICommand command;
        private object commandParameter;

        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                if (this.isChecked == value) return;

                this.isChecked = value;
                this.OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsCheckable
        {
            get { return this.isCheckable; }
            set
            {
                if (this.isCheckable == value) return;

                this.isCheckable = value;
                this.OnPropertyChanged(nameof(IsCheckable));
            }
        }

        public string Header
        {
            get { return this.header; }
            set
            {
                // Static string.Equals compares ordinally and accepts null on either side, so null
                // and empty count as different headers.
                if (string.Equals(this.header, value)) return;

                this.header = value;
                this.OnPropertyChanged(nameof(Header));
            }
        }

        public ICommand Command
        {
            get { return this.command; }
            set
            {
                // Static object.Equals handles null on either side and otherwise defers to the
                // instance's own Equals, so a distinct command that compares equal is treated as
                // unchanged.
                if (Equals(this.command, value)) return;

                this.command = value;
                this.OnPropertyChanged(nameof(Command));
            }
        }

        public object CommandParameter
        {
            get { return this.commandParameter; }
            set
            {
                if (Equals(this.commandParameter, value)) return;

                this.commandParameter = value;
                this.OnPropertyChanged(nameof(CommandParameter));
            }
        }
    }
}
