/*
 * Implements the script function that writes a point value. It takes two to four arguments and
 * reads the point as a DataPoint or as a name string. Quality and timestamp come from the optional
 * arguments or from defaults. The write goes to the owner thread of the environment stored under
 * "__env", which ScriptExpression.Evaluate sets as a local variable before each run.
 */
using System;
using Scripting.SSharp.Runtime;

using TalmeNix = Valrotia;

namespace Valrotia
{
	/* Usage: writepoint(point object or name, value, quality, timestamp) */

	public class PointWriter : IInvokable
	{
		public bool CanInvoke()
		{
			return true;
		}

		public object Invoke(IScriptContext context, object[] args)
		{
			// The scope text only labels the error; fewer than two or more than four arguments
			// throw before anything is read.
			ScriptEnvironment.CheckMinimumArguments(context.Scope.ToString(), args, 2, "Point name and value required");
			ScriptEnvironment.CheckMaximumArguments(context.Scope.ToString(), args, 4, null);

			ScriptEnvironment env = context.GetItemAs<ScriptEnvironment>("__env", true);

			object result = null;
			// Without an environment nothing is written and the call returns null.
			if (env != null)
			{
				// An argument that is neither a string nor a DataPoint leaves both null and ends
				// in the "Point is not valid" exception below.
				string pointName = args[0] is string ? args[0] as string : null;
				DataPoint point = args[0] is DataPoint ? args[0] as DataPoint : null;
				object value = args[1];

				TalmeNix.PointQuality quality = TalmeNix.PointQuality.GOOD;
				// The default timestamp is the current UTC time as an OLE Automation date, counted
				// in days.
				double timestamp = DateTime.Now.ToUniversalTime().ToOADate();
				if (args.Length > 2)
				{
					object argQuality = args[2];
					// Quality may be the enum itself, an int cast to it, or a string holding an
					// enum name or integer text; any other type throws.
					if (argQuality is TalmeNix.PointQuality)
						quality = (TalmeNix.PointQuality)argQuality;
					else if (argQuality is int)
						quality = (TalmeNix.PointQuality)(int)argQuality;
					else if (argQuality is string)
					{
						if (Enum.TryParse((string)argQuality, out quality) == false)
						{
							int qvalue;
							if (int.TryParse((string)argQuality, out qvalue))
								quality = (TalmeNix.PointQuality)qvalue;
						}
					}
					else throw new ArgumentException(String.Format("Invalid point quality: {0}", argQuality));
				}
				if (args.Length > 3)
				{
					object argTimestamp = args[3];
					// A DateTime is converted to UTC and a double is taken as an OLE date that is
					// already final; strings are parsed below.
					if (argTimestamp is DateTime)
						timestamp = ((DateTime)argTimestamp).ToUniversalTime().ToOADate();
					else if (argTimestamp is double)
						timestamp = (double)argTimestamp;
					else if (argTimestamp is string)
					{
						DateTime date;
						if (DateTime.TryParse((string)argTimestamp, out date))
						{
							// A parsed string is always treated as local time before conversion,
							// so "2:00" written from a UTC+1 machine stores 1:00 UTC.
							date = DateTime.SpecifyKind(date, DateTimeKind.Local);
							timestamp = date.ToUniversalTime().ToOADate();
						}
						else throw new ArgumentException(String.Format("Invalid timestamp: {0}", argTimestamp));
					}
					else throw new ArgumentException(String.Format("Invalid timemstamp: {0}", argTimestamp));
				}

				// Checked after parsing, so malformed arguments throw their own errors first.
				if (env.OwnerThread == null)
					throw new ArgumentException("OwnerThread is required to write a point value", "OwnerThread");

				// A point object or a point name writes with the given quality and timestamp,
				// which default to good quality and the current time.
				if (point != null)
					env.OwnerThread.WritePoint(point.Name, value, quality, timestamp);
				else
					if (string.IsNullOrEmpty(pointName) == false)
					env.OwnerThread.WritePoint(pointName, value, quality, timestamp);
				else
					throw new ArgumentException("Point is not valid: point or non-empty string required", "point");

			}

			// Always null; the function is called only for its write.
			return result;
		}
	}
}
