/*
 * Contract for notifiers: send or deliver messages, clone settings, report type id.
 */
namespace Plugin_Notification
{
   #region Notifier Interface

   public interface INotifier
   {
      bool Send(string sender, string receiver, string subject, string body);

      bool Deliver(MessageData message);

      INotifier Copy();
      void CopyFrom(INotifier other);

      string NotifierType { get; }
   }
   #endregion
}
