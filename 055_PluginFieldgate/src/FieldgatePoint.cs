using Valrotia;


namespace Plugin_Fieldgate
{
    /// <summary>
    /// The point type stored in the poller's PointCache.
    /// </summary>
    class FieldgatePoint : DataPoint
    {
        // custom subclass of DataPoint 
        public FieldgatePoint()
        {
        }
    }
}
