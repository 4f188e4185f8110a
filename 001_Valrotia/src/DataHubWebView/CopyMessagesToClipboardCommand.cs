/*
 * Copies every item of a paged message view to the clipboard as text, one line per message, with
 * the timestamp and the message separated by a tab. ExecuteInternal does nothing unless the
 * command parameter is a PagedCollectionView. CanExecuteInternal allows the command in design, run
 * or kiosk mode.
 */
namespace DataHubWebView
{
    using System.Text;
    using System.Windows;
    using System.Windows.Data;
    using Valrotia.DataHubWebView;

    [WebViewCommand]
    public class CopyMessagesToClipboardCommand : WebViewCommand
    {
        public override string Text
        {
            get { return _("Copy All Messages"); }
        }

        public override string Name
        {
            get { return "CopyMessagesToClipboardCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsDesignRunOrKioskMode)
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            PagedCollectionView messageCollectionView = parameter as PagedCollectionView;

            if (messageCollectionView != null)
            {
                StringBuilder buffer = new StringBuilder();
                // Reads by ItemCount and indexer, so lines follow the view's order. For example,
                // two messages give two lines of the form 'timestamp \t message'.
                for (int i = 0; i < messageCollectionView.ItemCount; i++)
                {
                    MessageItem mi = messageCollectionView[i] as MessageItem;
                    buffer.AppendLine(string.Format("{0} \t {1}", mi.Timestamp, mi.Message));
                }

                DataObject data = new DataObject();
                data.SetData(DataFormats.Text, buffer.ToString());

                Clipboard.SetDataObject(data);
            }
        }

        protected override bool IsCommandPermitted()
        {
            // always allow this command to run so that users can use this to diagnose NavigationFailed, ScriptError and NoCBModule errors
            return true;
        }
    }
}
