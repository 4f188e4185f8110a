/*
 * Script-callable function that writes one data point value through the script environment's owner
 * thread. It takes a point or point name and a value, plus an optional quality and timestamp. It
 * converts the optional arguments from several accepted types and passes all four values to
 * WritePoint. The environment is found in the script scope under a fixed key; when it is absent,
 * nothing is written.
 */
using Scripting.SSharp.Runtime;
using System;

namespace Valrotia
{
    public class PointWriter : IInvokable
    {
        public bool CanInvoke()
        {
            return true;
        }

        /// <summary>
        /// Returns null in every case; failures surface as exceptions rather than through the
        /// result.
        /// </summary>
        public object Invoke(IScriptContext context, object[] args)
        {
            // Accepts two to four arguments: name or point, value, quality, timestamp.
            ScriptEnvironment.CheckMinimumArguments(context.Scope.ToString(), args, 2, "Point name and value required");
            ScriptEnvironment.CheckMaximumArguments(context.Scope.ToString(), args, 4);
            ScriptEnvironment environment = ScopeServices.GetItemAs<ScriptEnvironment>(context, "__env");

            object result = null;

            if (environment != null)
            {
                // evaluate args
                string name = args[0] as string;
                // At most one of name and point is non-null, depending on the first argument's
                // type; any other type leaves both null and leads to the exception at the end.
                DataPoint point = args[0] as DataPoint;
                object value = args[1];
                PointQuality quality = PointQuality.QUALITY_MASK;
                // The current UTC time as an OLE Automation date, used when no timestamp argument
                // is given.
                double timestamp = DateTimeHelper.ToOADatePrecise(DateTime.Now.ToUniversalTime()); // default

                // optional quality
                if (args.Length > 2)
                {
                    object q = args[2];

                    if (q is PointQuality)
                    {
                        quality = (PointQuality)q;
                    }
                    else if (q is int)
                    {
                        quality = (PointQuality)((int)q);
                    }
                    else if (q is string)
                    {
                        // A string is tried first with Enum.TryParse, which accepts member names
                        // and numeric text, then as an integer; if both fail, the default quality
                        // is kept without an error.
                        if (!Enum.TryParse((string)q, out quality))
                        {
                            int iq;
                            if (int.TryParse((string)q, out iq))
                            {
                                quality = (PointQuality)iq;
                            }
                        }
                    }
                    else
                    {
                        throw new ArgumentException($"Invalid point quality: {q}");
                    }
                }

                // optional timestamp
                if (args.Length > 3)
                {
                    object ts = args[3];

                    if (ts is DateTime)
                    {
                        // A DateTime is converted to UTC first; ToUniversalTime treats an
                        // unspecified kind as local.
                        timestamp = DateTimeHelper.ToOADatePrecise(((DateTime)ts).ToUniversalTime());
                    }
                    else if (ts is double)
                    {
                        // A double is used as is, with no time zone conversion.
                        timestamp = (double)ts;
                    }
                    else if (ts is string)
                    {
                        DateTime dt;

                        if (DateTime.TryParse((string)ts, out dt))
                        {
                            // A parsed string is always treated as local time and then converted
                            // to UTC.
                            dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);

                            timestamp = DateTimeHelper.ToOADatePrecise(dt.ToUniversalTime());
                        }
                        else
                        {
                            throw new ArgumentException($"Invalid timestamp: {ts}");
                        }
                    }
                    else
                    {
                        throw new ArgumentException($"Invalid timemstamp: {ts}");
                    }
                }

                // write point
                if (environment.OwnerThread == null)
                {
                    throw new ArgumentException("OwnerThread is required to write a point value", "OwnerThread");
                }

                // A DataPoint or a plain name writes with the given quality and timestamp, which
                // default to good quality and the current time.
                if (point != null)
                {
                    // A DataPoint is written by its Name.
                    environment.OwnerThread.WritePoint(point.Name, value, quality, timestamp);
                }
                else if (!string.IsNullOrEmpty(name))
                {
                    environment.OwnerThread.WritePoint(name, value, quality, timestamp);
                }
                else
                {
                    throw new ArgumentException("Point is not valid: point or non-empty string required", "point");
                }
            }

            return result;
        }
    }
}
