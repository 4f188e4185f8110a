/*
 * Passes a query string to handlers, which can fill ResultSet to supply the data themselves.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class DataSetRequestedEventArgs:EventArgs
    {
        public String QueryString;
        public Valrotia.SQLiteResultSet ResultSet;

        public DataSetRequestedEventArgs(String query)
        {
            this.QueryString = query;
        }
 
    }
}
