using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.ComponentModel;

namespace Plugin_Camera
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Markup;

	public class ViewWindow : Window, IComponentConnector
	{
		internal Image ViewImage;
		private bool _contentLoaded;

		public ViewWindow()
		{
			InitializeComponent();
		}

		private void ViewWindow_Closing(object o, CancelEventArgs x)
		{
			ViewImage.Source = null;
		}

		public void SetImage(BitmapImage image)
		{
			ViewImage.Source = image;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/Valrotia;component/064_plugincamera/src/viewwindow.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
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
				((ViewWindow)target).Closing += this.ViewWindow_Closing;
				return;
			case 2:
				this.ViewImage = (Image)target;
				return;
			default:
				_contentLoaded = true;
				return;
			}
		}
	}
}
