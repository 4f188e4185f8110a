using System.ComponentModel;
using System.Threading;
using System.Timers;

using Valrotia;
using Valrotia.Historian;

using DataHubPlugin;

using Newtonsoft.Json;

using Timer = System.Timers.Timer;

namespace Plugin_Notification.Notifiers
{
   [Notifier(Id = "TwilioSMS", Name = "Twilio-SMS", LicenseKey = "NOT")]
   public class TwilioNotifier : Notifier, INotifier, INotifyPropertyChanged
   {
      #region Public Properties
      /// <summary>
      /// Empty for plain SMS; subclasses return the channel prefix they send through.
      /// </summary>
      public virtual string TwilioPrefix => "";
      #endregion

      #region Constructors
      public TwilioNotifier() : base()
      {
      }
      #endregion

      #region Standard Methods

      #region Public Methods

      /// <summary>
      /// Each subclass must override this, or its copy comes back as a plain TwilioNotifier.
      /// </summary>
      public override INotifier Copy()
      {
         var clone = new TwilioNotifier();
         clone.CopyFrom(this);

         return clone;
      }

      public override void CopyFrom(INotifier other)
      {
         base.CopyFrom(other);
      }

      public override void Initialize(NotificationThread owner)
      {
         base.Initialize(owner);

         // The order numbers 1 to 4 fix the display order of the settings across the Account and
         // Service groups.
         this.Settings.AddString("AccountSid", _("Account SID"), _("Account"), 1, "");
         this.Settings.AddPassword("AuthToken", _("Auth Token"), _("Account"), 2, "");
         this.Settings.AddString("FromPhone", _("From Phone#"), _("Account"), 3, "");

         this.Settings.AddString("ServicePrefix", _("Service Prefix"), _("Service"), 4, "");
         // Forces the prefix to empty for SMS. WhatsAppNotifier overwrites it after calling this
         // method.
         this.Settings.Set("ServicePrefix", "");
      }

      #endregion
      #endregion
   }
}
