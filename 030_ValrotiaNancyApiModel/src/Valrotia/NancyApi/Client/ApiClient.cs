using System;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// Returns, rather than throws, an exception built from a response, so callers decide whether
    /// to throw.
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    /// <summary>
    /// Every API interface here extends this.
    /// </summary>
    public interface IApiAccessor
    {
        Configuration Configuration { get; set; }
        String GetBasePath();
        ExceptionFactory ExceptionFactory
        {
            get;
            set;
        }
    }
}
