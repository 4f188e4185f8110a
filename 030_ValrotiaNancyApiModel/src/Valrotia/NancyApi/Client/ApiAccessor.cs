using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// What the API classes share: their configuration and exception factory, and the call of one
    /// operation (synchronous or not) that throws the factory's exception for a failed answer and
    /// otherwise reads the body as T.
    /// </summary>
    public abstract class ApiAccessor : IApiAccessor
    {
        protected ApiAccessor(Configuration configuration)
        {
            Configuration = configuration ?? Configuration.Default;
            ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        protected ApiAccessor(string basePath) : this(new Configuration(new ApiClient(basePath)))
        {
        }

        public Configuration Configuration { get; set; }

        public ExceptionFactory ExceptionFactory { get; set; }

        public string GetBasePath()
        {
            return Configuration.ApiClient.RestClient.BaseUrl.ToString();
        }

        protected ApiResponse<T> Call<T>(string operation, Method method, string path, object body = null, params KeyValuePair<string, object>[] query)
        {
            return Answer<T>(operation, Configuration.ApiClient.CallApi(Configuration, method, path, body, query));
        }

        protected async Task<ApiResponse<T>> CallAsync<T>(string operation, Method method, string path, object body = null, params KeyValuePair<string, object>[] query)
        {
            return Answer<T>(operation, await Configuration.ApiClient.CallApiAsync(Configuration, method, path, body, query));
        }

        protected static KeyValuePair<string, object> Query(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }

        ApiResponse<T> Answer<T>(string operation, IRestResponse response)
        {
            Exception exception = ExceptionFactory?.Invoke(operation, response);
            if (exception != null) {
                throw exception;
            }
            var headers = new Dictionary<string, string>();
            foreach (var header in response.Headers) {
                headers[header.Name] = Convert.ToString(header.Value);
            }
            return new ApiResponse<T>((int)response.StatusCode, headers, (T)Configuration.ApiClient.Deserialize(response, typeof(T)));
        }
    }
}
