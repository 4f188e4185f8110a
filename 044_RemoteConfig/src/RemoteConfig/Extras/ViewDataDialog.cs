using System.Windows.Data;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// The live data browser (the page's Data Browser button): the data control over the points of
    /// the data connection's model. Its DataContext is the UiConfig.
    /// </summary>
    public class ViewDataDialog : PersistentWindow
    {
        public ViewDataDialog()
        {
            Title = "Data Browser";
            Width = 800;
            Height = 500;
            var control = new DataHubDataControl();
            control.SetBinding(DataHubDataControl.ModelProperty, new Binding("DataConnection.Model"));
            Content = control;
            SetWindowConfiguration("ViewDataDialogPosition");
        }

        public override string TranslationDomain => "datahubgui";
    }
}
