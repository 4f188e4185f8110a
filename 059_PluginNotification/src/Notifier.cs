/*
 * Serves as the base for notifiers: it holds their name, enabled flag and settings, and raises
 * change events for data binding. Send queues a MessageData when enabled. A background thread
 * drains the queue and passes each message to Deliver, logging the outcome through the owning
 * NotificationThread. The owner is set by Initialize or SetOwner, and delivery only starts while
 * that owner is not terminated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valrotia;
using System.Xml.Serialization;
using System.ComponentModel;
using Plugin_Notification.Notifiers;
using System.Threading;

namespace Plugin_Notification {
	public partial class Notifier : INotifier, INotifyPropertyChanged, IEquatable<Notifier> {
		public event PropertyChangedEventHandler PropertyChanged;

		SettingsList _Settings;
		string _Name;
		bool _IsEnabled;
		string _NotifierType;
		NotificationThread _Owner;

		public SettingsList Settings {
			get { return _Settings; }
			set {
				if (Equals(_Settings, value))
					return;
				_Settings = value;
				OnPropertyChanged("Settings");
			}
		}

		public string Name {
			get { return _Name; }
			set {
				if (string.Equals(_Name, value, StringComparison.Ordinal))
					return;
				_Name = value;
				OnPropertyChanged("Name");
			}
		}

		public bool IsEnabled {
			get { return _IsEnabled; }
			set {
				if (_IsEnabled == value)
					return;
				_IsEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Delivery depends on this value. Both starting the thread and delivering each message
		/// check it.
		/// </summary>
		bool IsRunning {
			get {
				return Owner != null && !Owner.IsTerminated;
			}
		}

		[XmlIgnore]
		public string NotifierType {
			get { return _NotifierType; }
		    private set 
			{
				if (string.Equals(_NotifierType, value, StringComparison.Ordinal))
					return;
				_NotifierType = value;
				OnPropertyChanged("NotifierType");
			}
		}

		[XmlIgnore]
		public NotificationThread Owner {
			get { return _Owner; }
			protected set {
				if (Equals(_Owner, value))
					return;
				_Owner = value;
				// IsRunning is derived from Owner, so a change of owner also announces IsRunning.
				OnPropertyChanged("IsRunning");
				OnPropertyChanged("Owner");
			}
		}

		public Notifier() {
			// Default initialization
			Settings = new SettingsList();
			IsEnabled = true;

			// The notifier type is the Id of the first NotifierAttribute on the concrete subclass.
			// Without such an attribute it stays null.
			NotifierAttribute[] NotifiersList = GetType().GetCustomAttributes(typeof(NotifierAttribute), false).Cast<NotifierAttribute>().ToArray();
			if (NotifiersList != null && NotifiersList.Length > 0) {
				NotifierType = NotifiersList[0].Id;
			}
		}

		/// <summary>
		/// Initialize the notifier, i.e. register callbacks etc. for correct operation at runtime
		/// </summary>
		public virtual void Initialize(NotificationThread owner) {
			SetOwner(owner);
		}

		/// <summary>
		/// Set the owner of the notifier (NotificationThread)
		/// </summary>
		public void SetOwner(NotificationThread owner) {
			Owner = owner;
			if (owner != null) {
				// Each call adds another handler, so calling SetOwner twice with the same owner
				// subscribes twice.
				owner.IsTerminating += Owner_IsTerminating;
			}
		}

		/// <summary>
		/// Callback for when the owner is terminating
		/// </summary>
		protected virtual void Owner_IsTerminating(ThreadClass sender) {
		}

		/// <summary>
		/// Translate a string using the current culture translations
		/// </summary>
		public virtual string _(string text) {
			if (Owner != null)
				return Owner._(text);
			// Without an owner, translation falls back to the plugin's global translation domain.
			return NotificationMain.Current._(NotificationMain.Current.m_TranslationDomain, text);
		}

		/// <summary>
		/// Copy the settings from another notifier
		/// </summary>
		public virtual void CopyFrom(INotifier other) {
			Notifier o = other as Notifier;
			Owner = o.Owner;
			Name = o.Name;
			IsEnabled = o.IsEnabled;
			Settings.CopyFrom(o.Settings);
		}

		public bool Equals(Notifier other) {
			// Equality ignores Owner and NotifierType, so two notifiers with the same name, flag
			// and settings are equal.
			return Name == other.Name && IsEnabled == other.IsEnabled && Settings.Equals(other.Settings);
		}

		public override bool Equals(object obj) {
			if (obj is Notifier)
				return Equals(obj as Notifier);
			return base.Equals(obj);
		}

		public override int GetHashCode() {
			// Every instance returns the same hash. Hashed collections therefore keep all
			// notifiers in one bucket and rely on Equals to tell them apart.
			return 0;
		}

		Thread _DeliveryThread;
		Thread DeliveryThread {
			get { return _DeliveryThread; }
			set {
				if (Equals(_DeliveryThread, value))
					return;
				_DeliveryThread = value;
				OnPropertyChanged("DeliveryThread");
			}
		}

		void StartDeliveryThread() {
			// At most one delivery thread runs at a time. It is not started while the owner is
			// missing or terminated.
			if (DeliveryThread == null && IsRunning) {
				DeliveryThread = new Thread(DeliveryThreadFunction);
				DeliveryThread.Start(this);
			}
		}

		List<MessageData> QueuedMessages = new List<MessageData>();

		public bool EnqueueMessage(MessageData message ) {
			bool result = false;
			// Adding the message and checking for a running thread happen under the same lock that
			// the delivery loop uses to drain the queue.
			lock (QueuedMessages) {
				QueuedMessages.Add(message);
				StartDeliveryThread();
				result = true;
			}
			return result;
		}

		void DeliveryThreadFunction(object state) {
			// Counts consecutive empty polls. Each poll sleeps one second, so the thread exits
			// after about five seconds without messages.
			int idle = 0;
			List<MessageData> msgs;

			do {
				lock(QueuedMessages) {
					// The queue is copied and cleared under the lock so that Deliver runs outside
					// it and Send is not blocked during delivery.
					msgs = new List<MessageData>(QueuedMessages);
					QueuedMessages.Clear();
				}

				if (msgs.Count > 0) {
					foreach (MessageData message in msgs) {
						// Messages drained while the notifier is disabled or the owner has stopped
						// are dropped without logging.
						if (IsRunning && IsEnabled) {
							try	{
								if (!Deliver(message)) {
									Owner.Log(LogLevel.Warning, "Could not deliver message using notifier {0}: Delivery failed", Name);
								}
								else {
									Owner.Log(LogLevel.Diagnostic, "Message sent using notifier {0} to {1}: {2}", Name, message.Reciever, message.Subject ?? message.Body);
								}
								// Any delivery attempt that completes without an exception resets
								// the idle countdown.
								idle = 0;
							}
							catch (Exception x) {
								if (IsRunning)
									Owner.Log(LogLevel.Warning, "Could not deliver message using notifier {0}: {1}", Name, x.Message);
							}
						}
					}
				}
				else {
					idle++;
					Thread.Sleep(1000);
				}
			} while (msgs.Count > 0 || idle < 5);

			// A message queued after the last drain but before this line would see the old thread
			// still set and not start a new one. The recheck below starts a new thread through the
			// owner in that case.
			DeliveryThread = null;
			lock (QueuedMessages) {
				if (QueuedMessages.Count > 0 && IsRunning)
					Owner.RunInThreadAsync(() => StartDeliveryThread() );
			}
		}

		/// <summary>
		/// Send a message 
		/// </summary>
		public virtual bool Send(string sender, string receiver, string subject, string body) {
			bool success = false; 
			// A disabled notifier queues nothing and returns false.
			if (IsEnabled) {
				success = EnqueueMessage(new MessageData(sender, receiver, subject, body));
			}
			return success;
		}

		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
