/*
 * Models alarm-and-event data: attributes, categories with their attributes and conditions,
 * subconditions, and events. An AEEvent is filled by parsing a Lisp-style point value in which the
 * area paths, source, category and attributes are resolved through a DataHubAlarmModel. The
 * two-argument constructor throws, so parsing is reached through CreateEvent, which returns null
 * when the text is not an event. Events order by time and then by several further keys, and
 * Timestamp and AttributeValues produce display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// The constructor sets only Name, so Id and Vartype stay 0 and Value stays null until SetState
	/// assigns all three together.
	/// </summary>
	public class AEAttribute
	{
		private string name;

		private int id;

		private int vartype;

		private object val;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public int Vartype
		{
			get
			{
				return vartype;
			}
			set
			{
				vartype = value;
			}
		}

		public object Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
			}
		}

		public AEAttribute(string name)
		{
			Name = name;
		}

		public void SetState(int id, int vartype, object value)
		{
			Id = id;
			Vartype = vartype;
			Value = value;
		}
	}
	/// <summary>
	/// The constructor creates empty Attributes and Conditions lists, so they are non-null unless a
	/// setter replaces them.
	/// </summary>
	public class AECategory
	{
		private string name;

		private int type;

		private List<AEAttribute> attributes;

		private List<AECondition> conditions;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public List<AEAttribute> Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
			}
		}

		public List<AECondition> Conditions
		{
			get
			{
				return conditions;
			}
			set
			{
				conditions = value;
			}
		}
		public AECategory(string name)
		{
			Name = name;
			Attributes = new List<AEAttribute>();
			Conditions = new List<AECondition>();
		}
	}
	/// <summary>
	/// Holds state, text fields, severity, last-active time and the owning category, with no logic
	/// of its own.
	/// </summary>
	public class AESubCondition
	{
		private int state;

		private string name;

		private string desc;

		private string definition;

		private string expression;

		private int severity;

		private FileTime timelastactive;

		private AECategory category;

		public int State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Description
		{
			get
			{
				return desc;
			}
			set
			{
				desc = value;
			}
		}

		public string Definition
		{
			get
			{
				return definition;
			}
			set
			{
				definition = value;
			}
		}

		public string Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value;
			}
		}

		public int Severity
		{
			get
			{
				return severity;
			}
			set
			{
				severity = value;
			}
		}

		public FileTime TimeLastActive
		{
			get
			{
				return timelastactive;
			}
			set
			{
				timelastactive = value;
			}
		}

		public AECategory Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
			}
		}

		public AESubCondition()
		{
		}
	}
	public partial class AEEvent : IComparable
	{
		/// <summary>
		/// Assigned during parsing and used for the area, source, category and attribute lookups.
		/// </summary>
		private DataHubAlarmModel model;

		private string name;

		private AECategory category;

		private List<AEArea> areas;

		private AESource source;

		private FileTime timeevent;

		private string message;

		private AEEventType evtype;

		private int categoryid;

		private int severity;

		private List<AEAttribute> attributes;

		private DataHubAlarmModel Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public AECategory Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
			}
		}

		public List<AEArea> Areas
		{
			get
			{
				return areas;
			}
			set
			{
				areas = value;
			}
		}

		public AESource Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;
			}
		}

		public FileTime TimeEvent
		{
			get
			{
				return timeevent;
			}
			set
			{
				timeevent = value;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		public AEEventType EventType
		{
			get
			{
				return evtype;
			}
			set
			{
				evtype = value;
			}
		}

		public int CategoryId
		{
			get
			{
				return categoryid;
			}
			set
			{
				categoryid = value;
			}
		}

		public int Severity
		{
			get
			{
				return severity;
			}
			set
			{
				severity = value;
			}
		}

		public List<AEAttribute> Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
			}
		}

		/// <summary>
		/// Converts the FileTime to a UTC DateTime, shifts it to local time and formats it with the
		/// default DateTime.ToString format.
		/// </summary>
		public string Timestamp
		{
			get
			{
				DateTime dateTime = TimeEvent.ToDateTimeUtc().ToLocalTime();
				return dateTime.ToString();
			}
		}

		/// <summary>
		/// Joins attributes as name=value pairs separated by ", ". For example, attributes a=1 and
		/// b=2 give "a=1, b=2", and an empty list gives an empty string.
		/// </summary>
		public string AttributeValues
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				using (List<AEAttribute>.Enumerator enumerator = Attributes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						AEAttribute current = enumerator.Current;
						if (stringBuilder.Length != 0)
						{
							stringBuilder.Append(", ");
						}
						stringBuilder.AppendFormat("{0}={1}", current.Name, current.Value);
					}
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Prefixes the source name with the path of the source's first area. An area path
		/// "Plant.Line1" and source "Pump" give "Plant.Line1.Pump", and with no areas the result is
		/// just the source name.
		/// </summary>
		public string SourcePath
		{
			get
			{
				if (Source.Areas.Count > 0)
				{
					return Source.Areas[0].Path + "." + Source.Name;
				}
				return Source.Name;
			}
		}

		/// <summary>
		/// Starts with an empty attribute list so AttributeValues works before any parse.
		/// </summary>
		public AEEvent()
		{
			Attributes = new List<AEAttribute>();
		}

		/// <summary>
		/// Always throws after the default constructor runs; callers must use CreateEvent.
		/// </summary>
		public AEEvent(DataHubAlarmModel model, string pointval)
			: this()
		{
			throw new Exception("Do not instantiate AEEvent directly.  Use AEEvent.CreateEvent instead.");
		}

		/// <summary>
		/// Only the first expression of the string is examined. It must have at least 9 elements
		/// headed by "event", or the method returns false. A non-numeric type or severity makes
		/// int.Parse throw instead of returning false.
		/// </summary>
		private bool ParseToEvent(DataHubAlarmModel model, string pointval)
		{
			LispString lispString = new LispString(pointval);
			string[] nextExpression;
			bool result = false;
			while (true)
			{
				nextExpression = lispString.GetNextExpression();
				if (nextExpression != null)
				{
					while (true)
					{
						// Model must be set before the lookups below, which go through this
						// property.
						Model = model;
						if (nextExpression.Length >= 9 && nextExpression[0].Equals("event"))
						{
							while (true)
							{
								// Fields are read positionally: type, area paths, source, message,
								// time, category, severity, then attributes. Name is left empty.
								EventType = (AEEventType)int.Parse(nextExpression[1]);
								Areas = Model.ParseAreaPaths(nextExpression[2]);
								Source = Model.LookupOrCreateSource(Areas, nextExpression[3]);
								Message = nextExpression[4];
								TimeEvent = new FileTime(nextExpression[5]);
								Category = Model.LookupOrCreateCategory(nextExpression[6]);
								Severity = int.Parse(nextExpression[7]);
								Attributes = Model.ParseAttributes(nextExpression[8]);
								Name = string.Empty;
								if (Source != null)
								{
									while (true)
									{
										// Records this event's areas on the looked-up source.
										Source.AddArea(Areas.AsEnumerable());
										return true;
									}
								}
								return true;
							}
						}
						return result;
					}
				}
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns a fully parsed event, or null when the first expression is missing or is not a
		/// well-formed event.
		/// </summary>
		public static AEEvent CreateEvent(DataHubAlarmModel model, string pointval)
		{
			AEEvent aEEvent = new AEEvent();
			if (aEEvent.ParseToEvent(model, pointval))
			{
				return aEEvent;
			}
			return null;
		}

		/// <summary>
		/// Any non-AEEvent argument compares as -1. Otherwise the keys are tried in order: time,
		/// severity, event type, source path, name, category name, message, then attribute text.
		/// </summary>
		public int CompareTo(object obj)
		{
			int num = -1;
			AEEvent aEEvent;
			if (!(obj is AEEvent))
			{
				return num;
			}
			aEEvent = (obj as AEEvent);
			if ((num = TimeEvent.CompareTo(aEEvent.TimeEvent)) != 0)
			{
				return num;
			}
			// Uses the difference of severities. For equal times, 500 against 200 gives 300, so
			// the higher severity sorts after.
			if ((num = Severity - aEEvent.Severity) != 0)
			{
				return num;
			}
			if ((num = (int)EventType - (int)aEEvent.EventType) != 0)
			{
				return num;
			}
			if ((num = SourcePath.CompareTo(aEEvent.SourcePath)) != 0)
			{
				return num;
			}
			if ((num = Name.CompareTo(aEEvent.Name)) != 0)
			{
				return num;
			}
			if ((num = Category.Name.CompareTo(aEEvent.Category.Name)) != 0)
			{
				return num;
			}
			if ((num = Message.CompareTo(aEEvent.Message)) != 0)
			{
				return num;
			}
			if ((num = AttributeValues.CompareTo(aEEvent.AttributeValues)) == 0)
			{
				return 0;
			}
			return num;
		}
	}
}
