namespace Valrotia.DataHub.Serialization.Tasks
{
	/// <summary>
	/// A task's property has the same shape as a report's property.
	/// </summary>
	public class TaskProperty : Reporting.ReportProperty
	{
	}
}
