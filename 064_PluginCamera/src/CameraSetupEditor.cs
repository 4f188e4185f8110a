using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.ComponentModel;
using Accord.Video.DirectShow;

namespace Plugin_Camera
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Collections.Generic;
	using System.Threading;
	using System.Drawing;
	using Accord.Vision;
	using Plugin_Camera.Configuration;
	using System.ComponentModel;

	public class CameraSetupEditor : UserControl, IComponentConnector
	{
		private CameraSetup _Setup;
		internal ComboBox CBCameraSelect;
		internal ComboBox CBResolutionSelect;
		internal TextBox TBDataDomain;
		internal TextBox TBPointPrefix;
		private bool _contentLoaded;

		public CameraSetup Setup
		{
			get { return _Setup; }
			set 
			{
				if (_Setup != value) 
				{
					if (_Setup != null && _Setup.Thread != null) 
					{
						_Setup.Thread.StopCamera();
						_Setup.Thread = null;
					}

					_Setup = value;

					if (_Setup != null)
					{
						TBDataDomain.Text = _Setup.DataDomain;
						TBPointPrefix.Text = _Setup.PointPrefix;

						CBResolutionSelect.Items.Clear();
					}
				}
			}
		}

		private CameraThread CurrentThread
		{
			get { return Setup != null ? Setup.Thread : null; }
		}

		public CameraSetupEditor()
		{
			InitializeComponent();
		}

		private void Play_Clicked(object o, RoutedEventArgs x)
		{
			CameraThread thread = CurrentThread;

			if (thread != null)
			{
				if (thread.IsPaused || thread.IsStopped)
					thread.StartPreview();
				else if (thread.IsPlaying)
					thread.Pause();
			}
		}

		public void OnCameraSetup()
		{
			Setup.Thread = new CameraThread(15);
			Setup.Thread.DataDomain = TBDataDomain.Text;
			Setup.Thread.PointPrefix = TBPointPrefix.Text;

			if (_Setup.Resolution == null)
			{
				VideoCapabilities vc = Setup.Thread.GetMaximumCapabilities();
				_Setup.UseMaximumResolution(vc != null ? vc.FrameSize : new System.Drawing.Size(800, 600));
			}

			Setup.Thread.StartPreview();

			if (CBCameraSelect.SelectedValue == null)
				return;

			FilterInfo x = CBCameraSelect.SelectedValue as FilterInfo;
			CBResolutionSelect.Items.Clear();

			if (x == null)
				return;

			VideoCaptureDevice vcd = new VideoCaptureDevice(x.MonikerString);
			VideoCapabilities[] vecaps = vcd.VideoCapabilities;
			List<VideoCapabilities> caps = new List<VideoCapabilities>();

			foreach (VideoCapabilities vid in vecaps)
			{
				if (vid.FrameSize.Width == 0 || vid.FrameSize.Height == 0)
					continue;

				bool skip = false;

				foreach (VideoCapabilities cc in caps)
				{
					if (cc.FrameSize.Width == vid.FrameSize.Width && cc.FrameSize.Height == vid.FrameSize.Height)
					{
						skip = true;
						break;
					}
				}

				if (!skip)
					caps.Add(vid);
			}

			caps.Sort(delegate(VideoCapabilities a, VideoCapabilities b) { return a.FrameSize.Width.CompareTo(b.FrameSize.Width); });

			foreach (VideoCapabilities cap in caps)
			{
				CBResolutionSelect.Items.Add(new ResolutionSelection(cap));

				if (_Setup.Resolution == new ResolutionSelection(cap).ToString() || cap == caps[caps.Count - 1] && CBResolutionSelect.SelectedValue == null)
					CBResolutionSelect.SelectedValue = CBResolutionSelect.Items[CBResolutionSelect.Items.Count - 1];
			}
		}

		private void CBCameraSelect_Change(object o, SelectionChangedEventArgs x)
		{
			if (CBCameraSelect.SelectedValue == null)
				return;

			FilterInfo fi = (FilterInfo)CBCameraSelect.SelectedValue;

			if (fi != null)
			{
				Setup.Moniker = fi.MonikerString;
				Setup.Thread.StopCamera();

				CBResolutionSelect.Items.Clear();
				VideoCaptureDevice vcd = new VideoCaptureDevice(fi.MonikerString);
				VideoCapabilities[] vecaps = vcd.VideoCapabilities;
				List<VideoCapabilities> caps = new List<VideoCapabilities>();

				foreach (VideoCapabilities vid in vecaps)
				{
					if (vid.FrameSize.Width == 0 || vid.FrameSize.Height == 0)
						continue;

					bool skip = false;

					foreach (VideoCapabilities cc in caps)
					{
						if (cc.FrameSize.Width == vid.FrameSize.Width && cc.FrameSize.Height == vid.FrameSize.Height)
						{
							skip = true;
							break;
						}
					}

					if (!skip)
						caps.Add(vid);
				}

				caps.Sort(delegate(VideoCapabilities a, VideoCapabilities b) { return a.FrameSize.Width.CompareTo(b.FrameSize.Width); });

				foreach (VideoCapabilities cap in caps)
				{
					CBResolutionSelect.Items.Add(new ResolutionSelection(cap));

					if (cap == caps[caps.Count - 1] && CBResolutionSelect.SelectedValue == null)
						CBResolutionSelect.SelectedValue = CBResolutionSelect.Items[CBResolutionSelect.Items.Count - 1];
				}
			}

			Setup.Thread.StartPreview();
		}

		private void CBResolution_Change(object o, SelectionChangedEventArgs x)
		{
			if (CBResolutionSelect.SelectedValue == null)
				return;
			
			ResolutionSelection rs = CBResolutionSelect.SelectedValue as ResolutionSelection;

			Setup.Resolution = rs.ToString();
			Setup.Thread.StopCamera();
			Setup.Thread.StartPreview();
		}

		private void TextFocus_Exit(object o, RoutedEventArgs x)
		{
			if (Setup.Thread != null)
			{
				Setup.Thread.DataDomain = TBDataDomain.Text;
				Setup.Thread.PointPrefix = TBPointPrefix.Text;
			}
		}

		private void OnFilesReady(object o, EventArgs x)
		{
		}

		private void OnThreadStart(string moniker)
		{
		}

		private void OnCameraReady(string moniker)
		{
		}

		private void CameraTimerUi()
		{
		}

		private void RefreshDevices()
		{
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/Valrotia;component/064_plugincamera/src/cameracapturesetupeditor.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Delegate CreateHandlerDelegate(Type o, string x)
		{
			return Delegate.CreateDelegate(o, this, x);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.CBCameraSelect = (ComboBox)target;
				this.CBCameraSelect.SelectionChanged += this.CBCameraSelect_Change;
				return;
			case 2:
				this.CBResolutionSelect = (ComboBox)target;
				this.CBResolutionSelect.SelectionChanged += this.CBResolution_Change;
				return;
			case 3:
				this.TBDataDomain = (TextBox)target;
				this.TBDataDomain.LostFocus += this.TextFocus_Exit;
				return;
			case 4:
				this.TBPointPrefix = (TextBox)target;
				this.TBPointPrefix.LostFocus += this.TextFocus_Exit;
				return;
			case 5:
				((Button)target).Click += this.Play_Clicked;
				return;
			default:
				_contentLoaded = true;
				return;
			}
		}
	}
}
