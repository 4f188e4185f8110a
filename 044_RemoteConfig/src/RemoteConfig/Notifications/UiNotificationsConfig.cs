/*
 * Binds the generic UI feature configuration wrapper to NotificationConfiguration, adding no
 * members.
 */
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Notifications
{
    public class UiNotificationsConfig : UiFeatureConfig<NotificationConfiguration>
    {
    }
}
