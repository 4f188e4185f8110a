using System.Windows.Controls;
using System.Windows.Data;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// The hub's client connections (the page's Connections button), as the data connection
    /// receives them (UiConfig.AllConnections). Its DataContext is the UiConfig.
    /// </summary>
    public class ViewConnectionsDialog : PersistentWindow
    {
        public ViewConnectionsDialog()
        {
            Title = "Connections";
            Width = 800;
            Height = 400;
            var list = new ExListView();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("AllConnections.DataHubConnections"));
            Content = list;
            SetWindowConfiguration("ViewConnectionsDialogPosition");
        }

        public override string TranslationDomain => "datahubgui";
    }
}
