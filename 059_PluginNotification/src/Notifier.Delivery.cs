namespace Plugin_Notification {
	public partial class Notifier {
		/// <summary>
		/// A copy of the same kind with the same settings; each notifier type returns its own.
		/// </summary>
		public virtual INotifier Copy() {
			Notifier copy = new Notifier();
			copy.CopyFrom(this);
			return copy;
		}

		/// <summary>
		/// Sends one queued message over the notifier's channel and tells whether it went out. The
		/// delivery thread calls it; each notifier type with a channel overrides it, and a notifier
		/// without one delivers nothing.
		/// </summary>
		public virtual bool Deliver(MessageData message) {
			return false;
		}
	}
}
