using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Valrotia;
using Valrotia.Historian;

namespace Plugin_Mqtt
{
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

		public override System.Collections.ObjectModel.ObservableCollection<DataDomain> GetDataPointModel()
		{
			var model = base.GetDataPointModel();
			// Marks each configured point that the model can find as checked before the model is
			// returned. Names with no match are skipped.
			foreach (var pointName in ConnectionConfig.SelectedPoints)
			{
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
