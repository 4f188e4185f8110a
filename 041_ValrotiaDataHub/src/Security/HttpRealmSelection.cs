/*
 * Holds a realm name together with a flag saying whether that realm is selected.
 */
namespace Valrotia.DataHub.Security
{
   public class HttpRealmSelection
   {
      public string Realm { get; set; }
      public bool IsSelected { get; set; }
      public HttpRealmSelection(string name, bool selected)
      {
         Realm = name;
         IsSelected = selected;
      }
   }
}
