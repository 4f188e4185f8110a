/*
 * Carries one outgoing notification between Notifier.Send and the background delivery loop.
 */
namespace Plugin_Notification
{
	public class MessageData {

		public string Sender { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public string Reciever { get; set; }
		public MessageData (string sender, string reciever, string subject, string body) {
			Sender = sender;
			Subject = subject;
			Body = body;
			Reciever = reciever;
		}
	}
}
