/*
 * Pairs a name with a value, both set by the constructor and writable afterwards with no checks on
 * either.
 */
namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Represents a variable
	/// </summary>
	public class ScriptVariable
	{
		private string _name;
		private object _value;

		public ScriptVariable(string name, object value)
		{
			_name = name;
			_value = value;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
	}
}
