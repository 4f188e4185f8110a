using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Plugin_Camera.Configuration;
using Accord.Video.DirectShow;

namespace Plugin_Camera
{
	using System;
	using System.Diagnostics;

	public class ConfigWindow : UserControl, IComponentConnector
	{
		private HwndSource _ParentContainer;
		private CameraConfig _Config;
		private CameraMain Plugin;
		internal CheckBox CBEnableCamera;
		internal CameraListView CameraList;
		private bool _contentLoaded;

		public HwndSource ParentContainer
		{
			get { return _ParentContainer; }
			set { _ParentContainer = value; }
		}

		public CameraConfig Config
		{
			get { return _Config; }
			set
			{
				_Config = value;
				DataContext = value;
			}
		}

		public ConfigWindow(CameraMain parentThread)
		{
			InitializeComponent();
			Plugin = parentThread;

			CameraList.AddClicked += CameraList_AddClicked;
			CameraList.EditClicked += CameraList_EditClicked;
			CameraList.RemoveClicked += CameraList_RemoveClicked;
			CameraList.PreviewClicked += CameraList_PreviewClicked;
		}

		private void CBEnableCamera_Click(object o, RoutedEventArgs x)
		{
			if (Config != null)
				Config.IsEnabled = CBEnableCamera.IsChecked == true;
		}

		private string GetDeviceName(string moniker)
		{
			FilterInfoCollection devices = new FilterInfoCollection(FilterCategory.VideoInputDevice);

			foreach (FilterInfo device in devices)
			{
				if (device.MonikerString == moniker)
					return device.Name;
			}

			return moniker;
		}

		private void CameraList_AddClicked(object o, CameraClickEventArgs x)
		{
			CameraSetupDialog dialog = new CameraSetupDialog();

			if (ParentContainer != null)
				new WindowInteropHelper(dialog).Owner = ParentContainer.Handle;

			dialog.CameraSetup = x.Camera;

			if (dialog.ShowDialog() == true && Config != null)
				Config.Cameras.Add(x.Camera);
		}

		private void CameraList_EditClicked(object o, CameraClickEventArgs x)
		{
			if (x.Camera == null)
				return;

			CameraSetupDialog dialog = new CameraSetupDialog();

			if (ParentContainer != null)
				new WindowInteropHelper(dialog).Owner = ParentContainer.Handle;

			dialog.Title = GetDeviceName(x.Camera.Moniker);
			dialog.CameraSetup = x.Camera;
			dialog.ShowDialog();
		}

		private void CameraList_RemoveClicked(object o, CameraClickEventArgs x)
		{
			if (x.Camera != null && Config != null)
				Config.Cameras.Remove(x.Camera);
		}

		private void CameraList_PreviewClicked(object o, CameraClickEventArgs x)
		{
			if (x.Camera == null)
				return;

			Plugin.ShowPreview(x.Camera);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/Valrotia;component/064_plugincamera/src/configwindow.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		internal Delegate CreateHandlerDelegate(Type o, string x)
		{
			return Delegate.CreateDelegate(o, this, x);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.CBEnableCamera = (CheckBox)target;
				this.CBEnableCamera.Click += this.CBEnableCamera_Click;
				return;
			case 2:
				this.CameraList = (CameraListView)target;
				return;
			default:
				_contentLoaded = true;
				return;
			}
		}
	}
}
