using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace Plugin_Camera
{
	using System;
	using System.Diagnostics;
	using System.CodeDom.Compiler;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Markup;
	using System.ComponentModel;
	using Plugin_Camera.Configuration;

	public class CameraListView : UserControl, IComponentConnector, IStyleConnector
	{
		internal Button BAdd;
		internal Button BEdit;
		internal Button BRemove;
		internal Button BView;
		internal ListView LVCameras;
		private bool _contentLoaded;

		public event EventHandler<CameraClickEventArgs> AddClicked;
		public event EventHandler<CameraClickEventArgs> EditClicked;
		public event EventHandler<CameraClickEventArgs> RemoveClicked;
		public event EventHandler<CameraClickEventArgs> SelectionChanged;
		public event EventHandler<CameraClickEventArgs> PreviewClicked;

		public CameraListView()
		{
			InitializeComponent();
		}

		private void BAdd_Click(object o, RoutedEventArgs x)
		{
			if (AddClicked != null)
				AddClicked(this, new CameraClickEventArgs(new CameraSetup()));
		}

		private void BEdit_Click(object o, RoutedEventArgs x)
		{
			if (EditClicked != null)
				EditClicked(this, new CameraClickEventArgs(LVCameras.SelectedValue as CameraSetup));
		}

		private void BView_Click(object o, RoutedEventArgs x)
		{
			if (PreviewClicked != null)
				PreviewClicked(this, new CameraClickEventArgs(LVCameras.SelectedValue as CameraSetup));
		}

		private void LVCameras_Changed(object o, SelectionChangedEventArgs x)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, new CameraClickEventArgs(LVCameras.SelectedValue as CameraSetup));
		}

		private void BRemove_Click(object o, RoutedEventArgs x)
		{
			if (RemoveClicked != null)
				RemoveClicked(this, new CameraClickEventArgs(LVCameras.SelectedValue as CameraSetup));
		}

		private void MenuRemove_Click(object o, RoutedEventArgs x)
		{
			FrameworkElement element = o as FrameworkElement;

			if (RemoveClicked != null && element != null)
				RemoveClicked(this, new CameraClickEventArgs(element.DataContext as CameraSetup));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!this._contentLoaded)
			{
				this._contentLoaded = true;
				Application.LoadComponent(this, new Uri("/Valrotia;component/064_plugincamera/src/cameralistview.xaml", UriKind.Relative));
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.BAdd = (Button)target;
				this.BAdd.Click += this.BAdd_Click;
				return;
			case 2:
				this.BEdit = (System.Windows.Controls.Button)target;
				this.BEdit.Click += this.BEdit_Click;
				return;
			case 3:
				this.BRemove = (System.Windows.Controls.Button)target;
				this.BRemove.Click += this.BRemove_Click;
				return;
			case 4:
				this.BView = (System.Windows.Controls.Button)target;
				this.BView.Click += this.BView_Click;
				return;
			case 5:
				this.LVCameras = (System.Windows.Controls.ListView)target;
				this.LVCameras.SelectionChanged += this.LVCameras_Changed;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IStyleConnector.Connect(int connectionId, object target)
		{
			if (connectionId != 6)
			{
				return;
			}
			((Button)target).Click += this.MenuRemove_Click;
		}
	}
}
