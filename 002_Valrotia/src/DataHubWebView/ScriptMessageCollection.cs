using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A message of the script debug log: the script it came from, its kind and its content.
    /// </summary>
    public class ScriptMessage
    {
        public ScriptExpression Expression { get; private set; }

        public ScriptMessageType Type { get; private set; }

        public object Message { get; private set; }

        public ScriptMessage(ScriptExpression expression, ScriptMessageType type, object message)
        {
            Expression = expression;
            Type = type;
            Message = message;
        }
    }

    /// <summary>
    /// The script debug log, in the order the messages came.
    /// </summary>
    public class ScriptMessageCollection : ObservableCollection<ScriptMessage>
    {
        public void Add(ScriptExpression expression, ScriptMessageType type, object message)
        {
            Add(new ScriptMessage(expression, type, message));
        }
    }
}
