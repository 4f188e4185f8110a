namespace Valrotia.DataHub.Security
{
	using System;
    using Plugin_AspHost;

	/// <summary>
	/// Request handler for the "/Session" URI prefix: the session methods (create a session with
	/// credentials, check, transition or terminate it) as /Security serves them, and its own
	/// action, which applies an optional session timeout taken from the query string.
	/// </summary>
	public class SessionRequestThread : SecurityRequestThread
	{
		string m_SessionTimeout;

		static SessionRequestThread()
		{
            MapMethodFieldInfo(typeof(Literals.UriMapping.Methods.Security.Session));
		}

		protected override string RootUriPrefix { get { return "/Session"; } }

		protected override void Process(AspHostRequest request)
		{
			ExtractMethodFromRequest(request);
			if (m_Method.Equals(Literals.UriMapping.Methods.Security.Session.SetSessionProperties, StringComparison.InvariantCultureIgnoreCase))
			{
				ExtractSecurityHeaders(request);
				ExtractCommonQueryParams(request);
				m_Session = SecurityManager.GetSession(m_SessionId.ParseAsGuid(Guid.Empty), m_ClientIpAddress);
				if (m_Session != null)
				{
					SetSessionProperties();
					return;
				}
			}
			// Anything else, and a session property change without a valid session, goes the way
			// of the session methods.
			base.Process(request);
		}

		protected override void ExtractCommonQueryParams(AspHostRequest request)
        {
            base.ExtractCommonQueryParams(request);
            if (request.QueryParams.ContainsKey("timeout"))
            {
                this.m_SessionTimeout = request.QueryParams["timeout"];
            }
        }

		void SetSessionProperties()
		{
			// A missing, empty or non-integer "timeout" leaves the session timeout unchanged, yet
			// the reply is still "(success)".
			if (!string.IsNullOrEmpty(m_SessionTimeout))
			{
				int timeout_int;
				if (Int32.TryParse(m_SessionTimeout, out timeout_int))
				{
					m_Session.Timeout = timeout_int;
				}
			}

            Send(HttpHead);
            Send("(success)");
		}

	};

}
