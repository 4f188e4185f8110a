namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// A point as a view shows it, below its parent's view model (null at the top).
    /// </summary>
    public class DataPointViewModel
    {
        public DataPoint Point { get; private set; }
        public DataPointViewModel Parent { get; private set; }

        public DataPointViewModel(DataPoint point, DataPointViewModel parent)
        {
            Point = point;
            Parent = parent;
        }
    }
}
