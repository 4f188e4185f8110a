// C# SSharp Scripting API

using System;
using System.Windows;
using System.Collections.ObjectModel;

using Valrotia;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;

namespace Valrotia
{
	/// <summary>
	/// One bindable debug entry, timestamped when created; Count records how many further identical
	/// messages were merged into it.
	/// </summary>
	public class ScriptDebugMessage : DependencyObject
	{
		/* Adding a DependencyObect with specific flags will make the object bindable but not thread-safe */

		public ScriptDebugMessage(ScriptExpression expression, ScriptMessageType type, object message)
		{
			// The message is kept as text, so any object is stored through its ToString.
			Message = message == null ? null : message.ToString();
			MessageType = type;
			Expression = expression;
			Timestamp = DateTime.Now;
			Count = 0;
		}

		public ScriptMessageType MessageType { get; set; }
		public ScriptExpression Expression { get; set; }
		public string Message { get; set; }
		public ScriptMessageSeverity Severity { get; set; }
		public DateTime Timestamp { get; private set; }
		public int Count { get; set; }

		/// <summary>
		/// Two messages are equal when their text, expression and type all match, with null on both
		/// sides counting as a match; the expression is compared through its Equals, while
		/// severity, timestamp and count are ignored; other must be non-null.
		/// </summary>
		public bool Equals(ScriptDebugMessage other)
		{
			if (other.Message == null && Message != null || other.Message != null && Message == null)
				return false;
			if (other.Expression == null && Expression != null || other.Expression != null && Expression == null)
				return false;

			if (other.Message == null && Message == null || other.Message.Equals(Message))
				if (other.Expression == null && Expression == null || other.Expression.Equals(Expression))
					if (other.MessageType.Equals(MessageType))
						return true;

			return false;
		}
	}

	public class ScriptMessageCollection
	{
		public ObservableCollection<ScriptDebugMessage> Messages { get; set; }

		public int MaxDebugMessages { get; set; }

		public ScriptMessageCollection()
		{
			Messages = new ObservableCollection<ScriptDebugMessage>();
		}

		public void Add(ScriptDebugMessage item)
		{
			Messages.Add(item);

			// The oldest entries are trimmed from the front: with MaxDebugMessages 3, adding a
			// fourth removes the first. Left at its default of 0, every added item is removed at
			// once.
			while (Messages.Count > MaxDebugMessages)
				Messages.RemoveAt(0);
		}
		public void Add(ScriptExpression expression, ScriptMessageType type, object message)
		{
			ScriptDebugMessage item = new ScriptDebugMessage(expression, type, message);
			ScriptDebugMessage last = Messages.Count == 0 ? null : Messages[Messages.Count - 1];

			// A message equal to the last one only increments that entry's Count, so repeats
			// collapse into a single row and the newer timestamp is lost.
			if (last != null && last.Equals(item))
				last.Count++;
			else
				Add(item);
		}

		public void Clear()
		{
			Messages.Clear();
		}
	}
}
