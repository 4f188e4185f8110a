using System.Collections.Generic;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Orders a parameter's stored binding expressions by binding type (None, Point, Simple, Script).
    /// </summary>
    public class ParameterBindingTypeComparer : IComparer<ParameterBindingType>
    {
        public int Compare(ParameterBindingType x, ParameterBindingType y)
        {
            return ((int)x).CompareTo((int)y);
        }
    }
}
