/*
 * Lists chart kinds. None is the first member, so it is the value of a defaulted field.
 */
namespace Valrotia.DataHubWebView
{
    public enum ChartTypes
    {
        None,
        Column,
        Bar,
        Pie,
        Line,
        Scatter,
        Area,
        Bubble,
        StackedArea,
        StackedColumn,
        StackedLine,
        Stacked100Area,
        Stacked100Column,
        Stacked100Line
    }
}
