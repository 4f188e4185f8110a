/*
 * Runs the connection dialog on a thread of its own. Run builds the point model and edits a copy
 * of the chosen connection. On OK it writes the selected point names into the copy and hands the
 * copy back on the parent window's thread, either adding it to the base configuration or copying
 * it over the original. GetDataPointModel marks previously selected points so the selector shows
 * them checked.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Valrotia;
using Valrotia.Historian;

namespace Plugin_Mqtt
{
	/// <summary>
	/// Passed as the thread's Argument; IsNew chooses between adding the edited connection to
	/// BaseConfig and copying it over ConnectionConfig.
	/// </summary>
	internal class MqttServerConfigArgs
	{
		public MqttConfig BaseConfig;
		public MqttConfigWindow Parent;
		public MqttConnectionConfig ConnectionConfig;
		public bool IsNew;
	}

	public class MqttServerConfigThread : ServiceConnectorConfigWindowThread<DataPoint>
	{
		MqttConnectionConfig ConnectionConfig;
		MqttConfigWindow Parent;

		public MqttServerConfigThread()
		{
			base.WindowPositionRegistryName = "mqtt_server_dialog_pos";
		}

		public override void Run()
		{
			// WPF windows require a single-threaded apartment on the thread that creates them.
			System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);

			// Builds the point model that the dialog's point selector browses.
			base.Run();
			var args = Argument as MqttServerConfigArgs;
			Parent = args.Parent;
			// The dialog edits a copy; Cancel leaves the window's connection untouched.
			ConnectionConfig = new MqttConnectionConfig(args.ConnectionConfig);

			var dialog = new MqttServerConfigDialog(this);
			dialog.SetDataContext(ConnectionConfig);
			IntPtr parentHwnd = IntPtr.Zero;
			// The parent's handle is read on the parent's own thread, because WPF objects may only
			// be touched there.
			Parent.Dispatcher.Invoke(() => parentHwnd = (PresentationSource.FromVisual(Parent) as HwndSource).Handle);
			// Ownership across threads is set on the native windows, which keeps the dialog above
			// its parent.
			WindowWrapper.SetWindowOwner(new WindowInteropHelper(dialog).EnsureHandle(), parentHwnd);
			if (dialog.ShowDialog() == true)
			{
				var selectedPoints = dialog.GetSelectedPoints();
				// A null result leaves the copied selection as it was.
				if (selectedPoints != null)
					ConnectionConfig.SelectedPoints = new ObservableCollection<string>(selectedPoints.Select(x => x.Name));
				// The window's list is bound on the window's thread, so the connection goes back there.
				Parent.Dispatcher.Invoke(() =>
				{
					if (args.IsNew)
						args.BaseConfig.Connections.Add(ConnectionConfig);
					else
						args.ConnectionConfig.CopyFrom(ConnectionConfig);
				});
			}

			// Runs after either dialog result, ending this thread once the dialog is closed.
			SelfTerminate();
		}

		public override System.Collections.ObjectModel.ObservableCollection<DataDomain> GetDataPointModel()
		{
			var model = base.GetDataPointModel();
			foreach (var pointName in ConnectionConfig.SelectedPoints)
			{
				// Names that have no point in the model are skipped.
				var point = base.Model.LookupPoint(pointName);
				if (point != null)
				{
					point.IsChecked = true;
				}
			}
			return model;
		}
	}
}
