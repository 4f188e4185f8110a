/*
 * Sends a notification message as email through an SMTP account whose host, port, credentials and
 * default sender are settings registered in Initialize. Deliver reads those settings on every call
 * and builds a single-recipient MailMessage. It sends over SSL and reports success as a bool. Any
 * exception while building or sending is logged with the notifier's name and makes Deliver return
 * false rather than propagate.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using Valrotia;

namespace Plugin_Notification.Notifiers
{
    [Notifier(Id = "Email", Name = "Email", LicenseKey="NOT")]
    public class EmailNotifier : Notifier, INotifier, INotifyPropertyChanged
    {
        public EmailNotifier()
        {
        }
        
        public override void Initialize(NotificationThread owner)
        {
            base.Initialize(owner);
            Settings.AddString("SmtpHost", _("SMTP Host"), _("Account"), 1, "");
            // The port defaults to 587, a common SMTP submission port.
            Settings.AddInteger("SmtpPort", _("SMTP Port"), _("Account"), 2, 587);
            Settings.AddString("SmtpUser", _("SMTP User Name"), _("Account"), 3, "");
            Settings.AddPassword("SmtpPassword", _("SMTP Password"), _("Account"), 4, "");
            Settings.AddString("FromEmail", _("From Email"), _("Account"), 5, "");
        }

        public override INotifier Copy()
        {
            EmailNotifier copy = new EmailNotifier();
            copy.CopyFrom(this);
            return copy;
        }

        public override void CopyFrom(INotifier other)
        {
            base.CopyFrom(other);            
        }

        public override bool Deliver(MessageData message)
        {
            bool result = false;
            if(IsEnabled)
            {
                string sender = message.Sender;
                // The MessageData property is spelled Reciever and is used as it stands.
                string receiver = message.Reciever;
                string subject = message.Subject;
                string body = message.Body;
                try
                {
                    string smtpHost = Settings.GetString("SmtpHost");
                    string smtpUser = Settings.GetString("SmtpUser");
                    string smtpPassword = Settings.GetPasswordString("SmtpPassword");
                    string senderEmail = sender;
                    int smtpPort = (int)Settings.GetInt("SmtpPort");

                    // If the message carries no sender, the configured FromEmail address is used
                    // instead.
                    if(String.IsNullOrEmpty(senderEmail))
                    {
                        senderEmail = Settings.GetString("FromEmail");
                    }
                    SmtpClient smtpClient = new SmtpClient(smtpHost);

                    smtpClient.Port = smtpPort;
                    // SSL is always requested, whatever port is configured.
                    smtpClient.EnableSsl = true;

                    smtpClient.Credentials = new NetworkCredential(smtpUser, smtpPassword);

                    // MailAddress throws on an empty or malformed address; the catch below turns
                    // that into a logged error and a false result.
                    MailAddress fromAddress = new MailAddress(senderEmail);

                    MailMessage mailMessage = new MailMessage()
                    {
                        From = fromAddress,
 
                        Body = body,
                        Subject = subject,
                        Sender = fromAddress
                    };
                    // MailAddressCollection.Add(string) accepts a comma-separated list, so one
                    // receiver string can name several recipients.
                    mailMessage.To.Add(receiver);

                    smtpClient.Send(mailMessage);
                    // result becomes true only after Send returns without throwing.
                    result = true;
                }
                catch (Exception ex)
                {
                    Owner.Log(LogLevel.Error, this.Name + ": " + ex.Message);
                }                
            }
            return result;
        }
    }
}
