/*
 * Replaces the trace listener named Default with itself and passes each message on to that
 * listener, unless the message contains NGettext in any letter case, in which case it is dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace Valrotia
{
	class TranslationFreeLogger : TraceListener
	{
		private TraceListener DefaultListener;

		public TranslationFreeLogger()
		{
			// The removed listener is kept so that unfiltered output still reaches it.
			DefaultListener = Trace.Listeners["Default"];
			Trace.Listeners.Remove("Default");
			Trace.Listeners.Add(this);
		}

		public override void Write(string message)
		{
			if (message.IndexOf("NGettext", StringComparison.InvariantCultureIgnoreCase) < 0)
			{
				DefaultListener.Write(message);
			}
		}

		public override void WriteLine(string message)
		{
			if (message.IndexOf("NGettext", StringComparison.InvariantCultureIgnoreCase) < 0)
			{
				DefaultListener.WriteLine(message);
			}
		}

	}
}
