namespace Valrotia.Historian
{
    /// <summary>
    /// Reports neither read nor write capability.
    /// </summary>
    public class DataHubHistorian : Historian, IHistorian
    {
        public static bool CanRead => false;

        public static bool CanWrite => false;

        public DataHubHistorian() : base()
        {

        }

        public override void Initialize(HistorianThread owner, HistorianSettings settings)
        {
            base.Initialize(owner, settings);
        }

        /// <summary>
        /// Copies this object's connection settings into a new HistorianConnection.
        /// </summary>
        public virtual IHistorianConnection Copy()
        {
            var retVal = new HistorianConnection();

            retVal.CopyFrom(this as IHistorianConnection);

            return retVal;
        }
    }
}
