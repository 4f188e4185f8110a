using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.ComponentModel;

namespace Plugin_Camera
{
	using System;
	using System.Diagnostics;
	using System.CodeDom.Compiler;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Threading;
	using Plugin_Camera.Configuration;
	using System.Drawing;
	using System.ComponentModel;

	public class CameraSetupDialog : Window, IComponentConnector
	{
		private CameraSetup _CameraSetup;
		public Rectangle ClosingPosition;
		internal CameraSetupEditor CameraEditor;
		private bool _contentLoaded;

		public CameraSetupDialog()
		{
			this.InitializeComponent();
		}

		private void Close_Clicked(object o, RoutedEventArgs x)
		{
			ClosingPosition.X = (int)Left;
			ClosingPosition.Y = (int)Top;
			ClosingPosition.Width = (int)Width;
			ClosingPosition.Height = (int)Height;

			DialogResult = true;
			Close();
		}

		private void CameraSetupDialog_Closing(object o, CancelEventArgs x)
		{
			if (CameraSetup != null)
			{
				if (CameraSetup.Thread != null)
				{
					CameraSetup.Thread.StopCamera();
					CameraSetup.Thread = null;
				}
			}
		}

		public void SetPosition(Rectangle rect)
		{
			Left = rect.X;
			Top = rect.Y;
			Width = rect.Width;
			Height = rect.Height;
		}

		public CameraSetup CameraSetup
		{
			get { return _CameraSetup; }
			set
			{
				_CameraSetup = value;

				if (CameraEditor != null)
					CameraEditor.Setup = value;
			}
		}

		private void CameraEditor_Loaded(object o, RoutedEventArgs x)
		{
			CameraEditor.OnCameraSetup();
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/Valrotia;component/064_plugincamera/src/cameracaptureview.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal Delegate CreateHandlerDelegate(Type o, string x)
		{
			return Delegate.CreateDelegate(o, this, x);
		}

		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((CameraSetupDialog)target).Closing += this.CameraSetupDialog_Closing;
				return;
			case 2:
				this.CameraEditor = (CameraSetupEditor)target;
				this.CameraEditor.Loaded += this.CameraEditor_Loaded;
				return;
			case 3:
				((Button)target).Click += this.Close_Clicked;
				return;
			default:
				_contentLoaded = true;
				return;
			}
		}

	}
}
