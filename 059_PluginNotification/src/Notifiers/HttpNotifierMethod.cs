/*
 * Two HTTP request methods, Get and Post, as enum values.
 */
namespace Plugin_Notification.Notifiers
{
   public enum HttpNotifierMethod
   {
      Get,
      Post,
   }
}
