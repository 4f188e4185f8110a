namespace Valrotia.Data
{
    /// <summary>
    /// Shapes the rows of a table or view into the records that a bound list shows.
    /// </summary>
    public class Connector
    {
        /// <summary>
        /// isNewRecord marks a record the user adds through the bound list: rejecting it takes it
        /// out again.
        /// </summary>
        public virtual BindableObject GetBindableData(DataRow dataRow, bool isNewRecord)
        {
            return new BindableObject(dataRow, isNewRecord);
        }
    }
}
