using System.Collections.ObjectModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The points of a DataModel as a bindable list: the points there are now, then each point
    /// the model creates; emptied when the model is cleared. The view model of 040's DataModel
    /// that the WebView .NET API (024) shows.
    /// </summary>
    public class DataModelViewModel<T> where T : DataPoint, new()
    {
        public ObservableCollection<DataPointViewModel> BindablePoints { get; private set; }

        public DataModelViewModel(DataModel<T> model)
        {
            BindablePoints = new ObservableCollection<DataPointViewModel>();
            foreach (T point in model.Points)
            {
                BindablePoints.Add(new DataPointViewModel(point, null));
            }
            model.OnPointCreated += point => BindablePoints.Add(new DataPointViewModel(point, null));
            model.OnCleared += (sender, e) => BindablePoints.Clear();
        }
    }
}
