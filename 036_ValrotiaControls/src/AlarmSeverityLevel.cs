/*
 * Three alarm severity grades, ranked Low (0), Medium (1), High (2).
 */
namespace Valrotia.Controls
{
    public enum AlarmSeverityLevel
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }
}
