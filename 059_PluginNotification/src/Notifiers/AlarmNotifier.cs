/*
 * Writes an alarm event into the host as a Lisp-style list instead of delivering a message.
 * Initialize registers one AlarmDomain setting, and SendEvent reads it on each call. SendEvent
 * builds the event text from escaped strings, the current time and the severity, then hands it to
 * the owner thread as the value of a point under that domain.
 */
using System;
using System.Net.Mail;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Valrotia;

namespace Plugin_Notification.Notifiers
{
    public class AlarmNotifier : Notifier, INotifier
    {
        public AlarmNotifier(){}

        public override void Initialize(NotificationThread owner)
        {
            base.Initialize(owner);
            // An empty default means SendEvent falls back to the OPCAE domain.
            Settings.AddString("AlarmDomain", _("Alarm Domain"), _("Settings"), 1, "");
        }
        
        public override INotifier Copy()
        {
            AlarmNotifier copy = new AlarmNotifier();
            copy.CopyFrom(this);
            return copy;
        }

        public override void CopyFrom(INotifier other)
        {
            base.CopyFrom(other);
        }

        public override bool Send(string sender, string receiver, string subject, string body)
        {
            // Plain message delivery is not supported here; events have to go through SendEvent.
            throw new InvalidOperationException();
        }

        public bool SendEvent(string source, string message, string category, int severity)
        {
            bool result = false;
            if (IsEnabled)
            {
                // The null-conditional yields null when the setting is absent, and the empty check
                // below treats null and empty alike.
                string domains = Settings["AlarmDomain"]?.Value;

                if(source == null)
                {
                    source = "";
                }
                if(message == null)
                {
                    message = "";
                }

                if(String.IsNullOrEmpty(domains))
                {
                    domains = "OPCAE";
                }

                source = LispString.EscapedString(source, true, true);
                message = LispString.EscapedString(message, true, true);
                category = LispString.EscapedString(category, true, true);
                long ft = DateTime.Now.ToFileTimeUtc();
                // The UTC file time is split into two unsigned 32-bit words, e.g. ft =
                // 0x0000000100000005 gives lower 5 and higher 1.
                uint uiTicksLower = (uint)(ft & 0xFFFFFFFF);
                uint uiTicksHigher = (uint)((ft >> 32) & 0xFFFFFFFF);

                // The slots are source, message, the (lower higher) time pair, category and
                // severity.
                string alarmValue = string.Format("(event 1 () {0} {1} ({2} {3}) {4} {5} ())",
                    source, message, uiTicksLower, uiTicksHigher, category, severity);

                // With the fallback domain, the target point is OPCAE:EventHistory.LastEvent.
                string pointName = domains + ":EventHistory.LastEvent";
                Owner.WritePoint(pointName, alarmValue);
                result = true;
            }
            return result;
        }
    }   
}
