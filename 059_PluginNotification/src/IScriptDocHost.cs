/*
 * Contract for adding an action's documentation items under a root item.
 */
using Valrotia;
using Valrotia.Wpf;

namespace Plugin_Notification
{
   public interface IScriptDocHost
   {
      void AddDocItems(ActionDefinition action, ScriptDocItem rootItem);
   }
}
