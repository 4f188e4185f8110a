/*
 * Answers a request by echoing its QUERY_BODY parameter after the HTTP head, as the bytes it
 * decodes to from Base64 or, when that decoding fails, as UTF-8 text.
 */
using System;
using System.Net.Sockets;
using DataHubPlugin;
using System.Text;

namespace Plugin_AspHost
{
    internal class EchoServerThread : AspHostThread
    {
        protected override void Process(AspHostRequest request)
        {
            // Echo back the query body.

            string query = string.Empty;
            byte[] bytes = null;

            if (request.QueryParams.ContainsKey(  @"QUERY_BODY"  ))
            {
                query = request.QueryParams[  @"QUERY_BODY"  ];

                // Text that isn't valid Base64, such as "hello!", throws here, lands in the catch
                // and is echoed back as its own UTF-8 bytes.
                try
                {
                    bytes = Convert.FromBase64String( query );
                }
                catch
                {
                    bytes = Encoding.UTF8.GetBytes( query );
                }
            }
            
            Send( HttpHead );
            Send( bytes );
        }
    }
}
