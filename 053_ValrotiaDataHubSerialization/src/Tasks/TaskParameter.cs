namespace Valrotia.DataHub.Serialization.Tasks
{
	/// <summary>
	/// A task's parameter has the same shape as a report's parameter.
	/// </summary>
	public class TaskParameter : Reporting.ReportParameter
	{
	}
}
