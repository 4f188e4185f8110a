// Stand-in for Silverlight's System.Net.Browser.WebRequestCreator: its two HTTP stacks (the
// browser's and the plug-in's own). Outside a browser both are the .NET HTTP stack.
namespace System.Net.Browser
{
    public static class WebRequestCreator
    {
        public static IWebRequestCreate BrowserHttp { get; } = new HttpStack();

        public static IWebRequestCreate ClientHttp { get; } = new HttpStack();

        class HttpStack : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(uri);
            }
        }
    }
}
