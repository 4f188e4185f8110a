using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Valrotia
{
	/// <summary>
	/// Interaction logic for DataHubDataControl.xaml
	/// </summary>
	public partial class DataHubDataControl : UserControl
	{
		/// <summary>
		/// Bind to the branch data dependent on user selection of branches vs assemblies
		/// </summary>
		public static readonly DependencyProperty PointsInTreeProperty = DependencyProperty.Register(
			"PointsInTree", typeof(bool), typeof(DataHubDataControl), new PropertyMetadata(false, PointsInTreeChanged));

		/// <summary>
		/// Control whether or not the point data detail region is visible.
		/// </summary>
		public static readonly DependencyProperty ShowPointPanelProperty = DependencyProperty.Register(
			"ShowPointPanel", typeof(bool), typeof(DataHubDataControl), new PropertyMetadata(true));

		/// <summary>
		/// Attaches to the parent-most branch selection event, which is fired from the PointTree control.
		/// </summary>
		public event EventHandler<RoutedPropertyChangedEventArgs<object>> BranchSelectionChanged;

		/// <summary>
		/// Attaches to the point select event, which is fired from the LVPointList control.
		/// </summary>
		public event EventHandler<SelectionChangedEventArgs> PointSelectionChanged;

		/// <summary>
		/// Control whether or not the point data appears in the parent branch (only certain branch levels display points).
		/// </summary>
		public bool PointsInTree
		{
			get { return (bool)GetValue(PointsInTreeProperty); }
			set { SetValue(PointsInTreeProperty, value); }
		}

		private static void PointsInTreeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var dhvc = sender as DataHubDataControl;
			// Template ItemsSource bindings are swapped when the property changes; the initial
			// false value matches the XAML bindings, so no call is needed at startup.
			dhvc.ChangePointsInTreeItems();
		}

		/// <summary>
		/// Control whether or not the point detail region is visible
		/// </summary>
		public bool ShowPointPanel
		{
			get { return (bool)GetValue(ShowPointPanelProperty); }
			set { SetValue(ShowPointPanelProperty, value); }
		}

		/// <summary>
		/// Default constructor, sets up event handlers, etc.
		/// </summary>
		public DataHubDataControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The controller attaches Points, instead of assemblies, to the tree.  This updates the ItemSource binding
		/// based on the internal property PointsInTree so that changes to the pointsintree set pairs.
		/// </summary>
		private void ChangePointsInTreeItems()
		{
			HierarchicalDataTemplate dataTemplate = PointTree.FindResource("DomainTemplate") as HierarchicalDataTemplate;
			HierarchicalDataTemplate dataBranch = PointTree.FindResource("BranchTemplate") as HierarchicalDataTemplate;
			HierarchicalDataTemplate dataLeaf = PointTree.FindResource("LeafTemplate") as HierarchicalDataTemplate;

			if (PointsInTree)
			{
				// With points in the tree, branch and leaf nodes list every child; otherwise they
				// list only branches.
				dataTemplate.ItemsSource = new Binding("BindableRootPoints");
				dataBranch.ItemsSource = new Binding("BindableChildren");
				dataLeaf.ItemsSource = new Binding("BindableChildren");
			}
			else
			{
				dataTemplate.ItemsSource = new Binding("BindableRootAssemblies");
				dataBranch.ItemsSource = new Binding("BindableBranches");
				dataLeaf.ItemsSource = new Binding("BindableBranches");
			}
		}

		private void PointTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		}

		private void PointTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			BranchSelectionChanged?.Invoke(this, e);
		}

		private void LVPointList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PointSelectionChanged?.Invoke(this, e);
		}
	}
}
