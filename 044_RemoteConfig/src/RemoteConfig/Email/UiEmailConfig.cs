/*
 * Holds the email feature's UI configuration over EmailConfiguration and adds nothing to its base.
 */
using System.ComponentModel;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Email
{
   public class UiEmailConfig : UiFeatureConfig<EmailConfiguration>, INotifyPropertyChanged
   {
   }
}
