/*
 * Registers two Nancy GET routes for checking that the module answers. /test returns a fixed
 * string directly, and /test/async runs AsyncTestFunction on a pool task and awaits it.
 */
using System;
using System.Threading.Tasks;
using Nancy;
using Nancy.Authentication.Basic;
using Nancy.Security;
using IO.Swagger.Api;
using IO.Swagger.Client;
using IO.Swagger.config.Models;

namespace Plugin_Nancy.Modules
{
    public class TestModule : NancyModule {
        public TestModule() {
            Get["/test"] = _ => {
                return "Test module is operational";
            };
            // The true index argument registers an asynchronous route, so the handler receives a
            // cancellation token and returns a task.
            Get["/test/async", true] = async (_, cancellationToken) =>
            {
                return await Task.Run(() =>
                {
                    return AsyncTestFunction();
                });
            };

        }
        private string AsyncTestFunction() {
            return "Async test succeeded";
        }
    }
}
