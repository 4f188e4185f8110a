// WebViewConfiguration.cs and WebViewDomain.cs import this namespace; nothing of it is used, and it
// holds no types.
namespace Valrotia.RestSharp
{
}
