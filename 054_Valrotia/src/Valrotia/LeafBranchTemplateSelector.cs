using System.Windows;
using System.Windows.Controls;

namespace Valrotia
{
	/// <summary>
	/// Template selector used with TreeViews to select how a "leaf", a "branch" or a
	/// domain is visually represented by the internal tree controls.  Points that are
	/// not assemblies use LeafTemplate, assemblies use BranchTemplate, and anything
	/// else uses DomainTemplate.
	/// </summary>
	public class LeafBranchTemplateSelector : System.Windows.Controls.DataTemplateSelector
	{
		public DataTemplate LeafTemplate { get; set; }
		public DataTemplate BranchTemplate { get; set; }
		public DataTemplate DomainTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var dataPoint = item as DataPoint;

			if (dataPoint != null)
			{
				// Assemblies are the points that hold children and use the branch template; any
				// item that is not a DataPoint uses the domain template.
				if (!dataPoint.IsAssembly)
				{
					return LeafTemplate;
				}
				return BranchTemplate;
			}
			return DomainTemplate;
		}
	}
}
