using WpfScriptDocItem = Valrotia.Wpf.ScriptDocItem;

namespace RemoteConfig.Extras.Extensions
{
    /// <summary>
    /// The script help trees that the REST API sends (Valrotia.NancyApi.Model.ScriptDocItem) as the
    /// script editor shows them (Valrotia.Wpf.ScriptDocItem).
    /// </summary>
    public static class ScriptDocItemExtensions
    {
        /// <summary>
        /// A copy of the item and all its children; null stays null.
        /// </summary>
        public static WpfScriptDocItem ToWpf(this Valrotia.NancyApi.Model.ScriptDocItem item)
        {
            if (item == null)
            {
                return null;
            }
            var result = new WpfScriptDocItem(item.Name, item.Body, item.Description);
            if (item.Children != null)
            {
                foreach (var child in item.Children)
                {
                    result.Add(child.ToWpf());
                }
            }
            return result;
        }
    }
}
