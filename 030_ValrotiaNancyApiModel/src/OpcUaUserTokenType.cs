/*
 * Names user token kinds; Json.NET maps each one to and from its member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaUserTokenType
    {
        Unknown, Anonymous, UserName, Certificate, IssuedToken
    }
}
