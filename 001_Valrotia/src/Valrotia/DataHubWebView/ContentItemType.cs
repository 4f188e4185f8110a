/*
 * Kinds of content item, with Unknown as zero so an unset field defaults to it.
 */
namespace Valrotia.DataHubWebView
{
    public enum ContentItemType
    {
        Unknown = 0,
        Any = 1,
        Page = 2,
        Control = 3,
        Image = 4,
        Media = 5,
        Symbol = 6,
        SymbolMap = 7,
        ControlAssembly = 8,
        Script = 9,
        LanguageSupport = 10
    }
}
