/*
 * A tree control that re-raises its selection changes and exposes the selection as an
 * OpcDaBrowseItem. OpcDaTreeItem extends a browse item with a parent link, children and a check
 * flag. It also derives its path and point name by walking up the Parent chain. Both derived
 * values are cached on their first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RemoteConfig.Extras;

namespace RemoteConfig.OpcDa {
	/// <summary>
	/// Interaction logic for OpcDaTreeControl.xaml
	/// </summary>
	public partial class OpcDaTreeControl : UserControl {
		public event RoutedEventHandler SelectedItemChanged;

		public OpcDaTreeControl() {
			InitializeComponent();
		}

		private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
			// This control is passed as the sender, together with the tree's original event args.
			SelectedItemChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Null when nothing is selected or the selection is not a browse item.
		/// </summary>
		public Valrotia.NancyApi.Model.OpcDaBrowseItem SelectedItem => Tree.SelectedItem as Valrotia.NancyApi.Model.OpcDaBrowseItem;

		public IEnumerable ItemsSource {
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(OpcDaTreeControl), null);
		private static void ItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			(sender as OpcDaTreeControl).Tree.ItemsSource = e.NewValue as IEnumerable;
		}

	}

	public class OpcDaTreeItem : Valrotia.NancyApi.Model.OpcDaBrowseItem {
		public OpcDaTreeItem(OpcDaTreeItem parent) {
			Parent = parent;
			Children = new ObservableCollection<OpcDaTreeItem>();
		}

		/// <summary>
		/// this(parent) sets the parent and an empty Children list first; CopyFrom then fills in
		/// the browse fields from src.
		/// </summary>
		public OpcDaTreeItem(OpcDaTreeItem parent, Valrotia.NancyApi.Model.OpcDaBrowseItem src) : this(parent) {
			CopyFrom(src);
		}

		private OpcDaTreeItem _Parent;
		public OpcDaTreeItem Parent {
			get { return _Parent; }
			set {
				if (Equals(_Parent, value)) return;
				_Parent = value;
				OnPropertyChanged(nameof(Path));
				OnPropertyChanged(nameof(PointName));
				OnPropertyChanged(nameof(Parent));
			}
		}

		private bool _IsChecked;
		public bool IsChecked {
			get { return _IsChecked; }
			set {
				if (_IsChecked == value) return;
				_IsChecked = value;
				OnPropertyChanged(nameof(IsChecked));
			}
		}

		//should holds a reference to the parent
		//can create branch path from just the parent chain
		//can generate point name from just the parent chain as well, with a suitable delimiter
		private string _PointName;
		public string PointName {
			get {
				// Computed only while the cache is empty; a path of [Sim, Tag1] gives "Sim.Tag1".
				if (string.IsNullOrEmpty(_PointName)) {
					_PointName = string.Join(".", Path);
				}
				return _PointName;
			}
		}
		private ObservableCollection<string> _Path;
		public ObservableCollection<string> Path {
			get {
				if (_Path == null) {
					//walk back to find the root
					var path = new List<string>();
					var i = this;
					while (i != null && !string.IsNullOrEmpty(i.Name)) {
						path.Add(i.Name);
						i = i.Parent;
					}
					path.Reverse();
					_Path = new ObservableCollection<string>(path);
				}
				return _Path;
			}
		}

		private ObservableCollection<OpcDaTreeItem> _Children;
		public ObservableCollection<OpcDaTreeItem> Children {
			get { return _Children; }
			set {
				if (Equals(_Children, value)) return;
				_Children = value;
				OnPropertyChanged(nameof(Children));
			}
		}
	}
}
