/*
 * Sends text messages through Twilio's REST Messages endpoint. Initialize registers the account
 * and service settings, and Deliver reads them back on each call to build an authenticated form
 * POST. The virtual TwilioPrefix picks the channel: it is empty here for plain SMS, and a subclass
 * can override it to prefix both phone numbers. Copy builds a new instance and copies its state
 * through the base class.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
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
      /// Empty means both numbers go out without a prefix.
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

         // Registered after base initialization, ordered 1–5 within the Account and Service
         // groups.
         this.Settings.AddString("AccountSid", _("Account SID"), _("Account"), 1, "");
         this.Settings.AddPassword("AuthToken", _("Auth Token"), _("Account"), 2, "");
         this.Settings.AddString("FromPhone", _("From Phone#"), _("Account"), 3, "");

         this.Settings.AddString("ServicePrefix", _("Service Prefix"), _("Service"), 4, "");
         // Cleared right after it is added; Deliver uses TwilioPrefix, not this setting.
         this.Settings.Set("ServicePrefix", "");
         this.Settings.AddString("ServiceUrl", _("Service URL"), _("Service"), 5, "https://api.twilio.com");
      }

      /// <summary>
      /// Posts the message to the service's Messages resource of the account, authenticated by
      /// the account SID and auth token. Both numbers carry the channel prefix ("whatsapp:") when
      /// there is one; an empty sender falls back to the configured From number.
      /// </summary>
      public override bool Deliver(MessageData message)
      {
         bool result = false;
         // A disabled notifier returns false without making any request.
         if (IsEnabled)
         {
            try
            {
               string accountSid = Settings.GetString("AccountSid");
               string authToken = Settings.GetPasswordString("AuthToken");
               string from = string.IsNullOrEmpty(message.Sender) ? Settings.GetString("FromPhone") : message.Sender;
               string prefix = string.IsNullOrEmpty(TwilioPrefix) ? "" : TwilioPrefix + ":";
               // TrimEnd lets ServiceUrl be entered with or without a trailing slash; the SID is
               // escaped because it forms a path segment.
               string url = Settings.GetString("ServiceUrl").TrimEnd('/') + "/2010-04-01/Accounts/" + Uri.EscapeDataString(accountSid) + "/Messages.json";

               WebClient wc = new WebClient();
               wc.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(accountSid + ":" + authToken));
               NameValueCollection form = new NameValueCollection
               {
                  { "To", prefix + message.Reciever },
                  { "From", prefix + from },
                  { "Body", message.Body },
               };
               // WebClient throws on network failures and on error HTTP statuses, so result stays
               // false and the error is logged.
               wc.UploadValues(url, "POST", form);
               result = true;
            }
            catch (Exception ex)
            {
               Owner.Log(LogLevel.Error, "{0} message to notifier {1}: {2}", NotifierType, Name, ex.Message);
            }
         }
         return result;
      }

      #endregion
      #endregion
   }
}
