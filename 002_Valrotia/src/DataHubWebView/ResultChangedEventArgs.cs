using System;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Contains the arguments used in the ResultChanged EventRule.
	/// </summary>
	public class ResultChangedEventArgs : System.EventArgs
	{
		private object _result;

		public ResultChangedEventArgs(object result)
		{
			Result = result;
		}

		/// <summary>
		/// Only settable inside this class, so handlers can read the result but not replace it.
		/// </summary>
		public object Result
		{
			get
			{
				return _result;
			}
			private set
			{
				_result = value;
			}
		}
	}
}
