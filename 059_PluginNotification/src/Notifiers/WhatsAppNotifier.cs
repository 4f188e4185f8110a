/*
 * Twilio notifier whose "whatsapp" prefix makes Deliver send both numbers as "whatsapp:…".
 * Initialize stores the same prefix in the ServicePrefix setting, and Copy is overridden so that
 * clones stay WhatsApp notifiers.
 */
using Valrotia;
using Valrotia.Historian;

namespace Plugin_Notification.Notifiers
{
   [Notifier(Id = "Twilio-WhatsApp", Name = "Twilio-WhatsApp", LicenseKey = "NOT")]
   public class WhatsAppNotifier : TwilioNotifier 
   {
		public override string TwilioPrefix => "whatsapp";

		#region Constructors
		public WhatsAppNotifier() : base()
        {
        }
        #endregion

        #region Public Methods
        public override void Initialize(NotificationThread owner)
        {
            base.Initialize(owner);
            this.Settings.Set("ServicePrefix", "whatsapp");
        }

      public override INotifier Copy()
      {
         var clone = new WhatsAppNotifier();
         clone.CopyFrom(this);

         return clone;
      }
      #endregion
   }
}
