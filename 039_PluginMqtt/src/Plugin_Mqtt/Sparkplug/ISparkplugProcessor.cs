/*
 * Defines the operations that turn Sparkplug nodes and changed data points into MQTT application
 * messages, send them, and handle incoming Sparkplug messages from a client. The builders return
 * message sequences that SendMqttMessages accepts. Birth, death, last-will and start/stop messages
 * each have their own builder. Pending data changes are queued with AddPendingDataChange and
 * cleared with ClearPendingDataChanges.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using MQTTnet;
using Valrotia.Sparkplug;
using Valrotia;

namespace Plugin_Mqtt.Sparkplug
{
	public interface ISparkplugProcessor: IDisposable
	{
		IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical = false);
		IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, bool isHistorical = false);
		IEnumerable<MqttApplicationMessage> BuildNodeDeathMessages(IEnumerable<SparkplugNode> nodes);
		IEnumerable<MqttApplicationMessage> BuildEonNodeDeathMessages(IEnumerable<SparkplugNode> nodes);
		IEnumerable<MqttApplicationMessage> BuildBirthMessages(IEnumerable<SparkplugNode> nodes);
		IEnumerable<MqttApplicationMessage> BuildBirthMessages();
		bool SendBirthMessage();
		MqttApplicationMessage BuildLastWillMessage(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes);
		/// <summary>
		/// Because nodes defaults to null, callers may omit it.
		/// </summary>
		IEnumerable<MqttApplicationMessage> BuildStartStopMessages(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes = null);
		void SendMqttMessages(IEnumerable<MqttApplicationMessage> messages);
		void ProcessSparkplugMessage(IMqttSparkplugClient source, MqttApplicationMessage appMessage);
		void DropAllNodePoints(IEnumerable<SparkplugNode> nodes);
		void DropAllNodePoints();
		IEnumerable<string> GetSubscriptionTopics(IEnumerable<SparkplugNode> nodes);
		/// <summary>
		/// Returns nodes keyed by string, built from the model together with the registrar.
		/// </summary>
		Dictionary<string, SparkplugNode> GetNodesFromModel(DataModel<DataPoint> model, PointRegistrar registrar);
		SparkplugNode MySparkplugNode { get; }
		void AddPendingDataChange(DataPoint vqt);
		void ClearPendingDataChanges();
	}
}
