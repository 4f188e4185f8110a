/*
 * Gives static entry points for reading, writing and subscribing to named data points through the
 * connector found in DataHubConnector.m_AllInstances, and holds one shared DataHubDataSet for
 * alarm views. Lookups, list getters and binding calls hand off to that connector and return null
 * or do nothing when it is absent. setPoint updates the cached point in place, then either sends a
 * copy out through the connector or, for internal points, raises the change notification locally.
 * Binding calls register a point with the connector on its first attachment and unregister it when
 * the last one is removed.
 */
namespace Valrotia.DHSilverlightAPI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows;
    public class DataHubAPI
    {
        /// <summary>
        /// Runs before any static member is used, so DataSet and getAlarmViewModel always find a
        /// data set.
        /// </summary>
        static DataHubAPI()
        {
            _DataSetSingleton = new DataHubDataSet();
        }

        public static DataHubConnector getConnector()
        {
            // May be null, which is why every caller below checks the result before use.
            return DataHubConnector.m_AllInstances;
        }

        public static DataHubPoint getPoint(string pointname)
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.lookupPoint(pointname);
            }
            return null;
        }

        /// <summary>
        /// The DataHub point cache is searched before the internal variable cache, so a name found
        /// in both resolves to the DataHub point. With both flags false, or a null name or
        /// connector, the result is null.
        /// </summary>
        public static DataHubPoint findPoint(string pointname, bool includeDataHub, bool includeInternal)
        {
            DataHubPoint point = null;
            if ((getConnector() != null) && (pointname != null))
            {
                if (includeDataHub)
                {
                    Dictionary<string, DataHubPoint> pointList = getPointList();
                    if (pointList.ContainsKey(pointname))
                    {
                        point = pointList[pointname];
                    }
                }
                if ((point == null) && includeInternal)
                {
                    Dictionary<string, DataHubPoint> varList = getVarList();
                    if (varList.ContainsKey(pointname))
                    {
                        point = varList[pointname];
                    }
                }
            }
            return point;
        }

        public static Dictionary<string, DataHubPoint> getPointList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getPointCache();
            }
            return null;
        }

        public static Dictionary<string, DataHubPoint> getVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getVarCache();
            }
            return null;
        }

        public static ObservableCollection<DataHubPoint> getObservablePointList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservablePointCollection();
            }
            return null;
        }

        public static ObservableCollection<DataHubPoint> getObservableVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservableVarCollection();
            }
            return null;
        }

        public static ObservableCollection<DataHubPoint> getObservablePointAndVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservablePointAndVarCollection();
            }
            return null;
        }

        /// <summary>
        /// Returns false only when the name is unknown. Once the last delegate is gone
        /// (AttachmentCount reaches 0), the point is unregistered and the unregistered event fires,
        /// but only if a connector exists.
        /// </summary>
        public static bool removeBinding(string pointname, DataHubPoint.PointChangedDelegate ev)
        {
            DataHubPoint point = getPoint(pointname);
            if (point == null)
            {
                return false;
            }
            point.RemoveDelegate(ev);
            if (point.AttachmentCount == 0)
            {
                DataHubConnector connector = getConnector();
                if (connector != null)
                {
                    connector.unregisterPoint(point.Name);
                    DataHubConnector.FireUnregisteredEvent(point);
                }
            }
            return true;
        }

        /// <summary>
        /// The first attachment (count becomes 1) registers the point with the connector and fires
        /// the registered event, and later attachments only add delegates. A name not yet in the
        /// cache is passed to DataHubConnector.AddBinding instead.
        /// </summary>
        public static void addBinding(string pointname, DataHubPoint.PointChangedDelegate ev, object userdata)
        {
            DataHubPoint point = getPoint(pointname);
            if (point != null)
            {
                point.AddDelegate(ev, userdata);
                if (point.AttachmentCount == 1)
                {
                    DataHubConnector connector = getConnector();
                    if (connector != null)
                    {
                        connector.registerPoint(point.Name, true);
                        DataHubConnector.FireRegisteredEvent(point);
                    }
                }
            }
            else
            {
                DataHubConnector.AddBinding(pointname, ev, userdata);
            }
        }

        public static RegexBinding addRegexBinding(string regex, DataHubPoint.PointChangedDelegate ev, object userdata)
        {
            return DataHubConnector.AddRegexBinding(regex, ev, userdata);
        }

        public static int removeRegexBinding(RegexBinding rb)
        {
            return DataHubConnector.RemoveRegexBinding(rb);
        }

        /// <summary>
        /// Failures come back as an Exception object rather than being thrown, and null means
        /// success or no change. The read-only test rejects only when not forced, not WRITABLE and
        /// READABLE, so a READABLE-only point fails, while one with neither flag passes.
        /// </summary>
        public static Exception setPoint(DataHubPoint point, object value, object quality, object timestamp, bool force)
        {
            DataHubConnector connector = getConnector();
            // Quality used when the caller passes anything other than an int.
            int num = 192;
            if (point == null)
            {
                return new Exception("Point does not exist");
            }
            if (!force && !point.Flags.HasFlag(PointFlags.WRITABLE) && point.Flags.HasFlag(PointFlags.READABLE))
            {
                return new Exception("Point '" + point.Name + "' is read-only");
            }
            // A scratch point carrying the original name, used to convert the value and build the
            // timestamp without touching the cached point until a change is confirmed.
            DataHubPoint point3 = new DataHubPoint(point.Name, 0, "", 100, 0, 0, 0, 0, 0, PointFlags.EMPTY);
            point3.IsInternal = point.IsInternal;
            if (!point3.IsInternal)
            {
                point3.setValueFromObject(value);
                // For non-internal points the converted value replaces the caller's, so the
                // comparison and the stored value both use the converted form.
                value = point3.Value;
            }
            if (quality is int)
            {
                num = (int)quality;
            }
            point3.Quality = num;
            // A null value counts as a change only if the cached value is non-null, and otherwise
            // Equals decides. Nothing is written or notified when both value and quality match.
            bool changed = (value == null) ? (point.Value != null) : !value.Equals(point.Value);
            if (changed || (point3.Quality != point.Quality))
            {
                // A DateTime is used as given, and a non-zero double is read as an OLE Automation
                // date. Anything else falls back to setTimeStamp() for internal points and
                // setTimeStamp(0, 0) for the rest.
                if (timestamp is DateTime)
                {
                    point3.setTimeStamp((DateTime)timestamp);
                }
                else if ((timestamp is double) && ((double)timestamp != 0.0))
                {
                    point3.setTimeStamp(DateTime.FromOADate((double)timestamp));
                }
                else if (point.IsInternal)
                {
                    point3.setTimeStamp();
                }
                else
                {
                    point3.setTimeStamp(0, 0);
                }
                point.Timestamp = point3.Timestamp;
                point.Quality = point3.Quality;
                point.Confidence = 100;
                point.Value = value;
                point.Type = point3.Type;
                if (!point.IsInternal && (connector != null))
                {
                    // Only non-internal points are written out. Without a connector, such a point
                    // is updated in the cache only, and no one is notified.
                    connector.writePoint(point3, true, true);
                }
                else if (point.IsInternal)
                {
                    point.NotifyPointChanged();
                }
            }
            return null;
        }

        public static void setPoint(string pointname, object value, object quality, object timestamp, bool force)
        {
            // The returned Exception is discarded, so failures are silent through this overload.
            setPoint(getPoint(pointname), value, quality, timestamp, force);
        }

        public static string EncodePassword(string originalPassword)
        {
            return ComputeMD5Hash(originalPassword);
        }

        public static string ComputeMD5Hash(string text)
        {
            MD5 managed = MD5.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // Gives 32 lowercase hex characters, because the dashes BitConverter puts between
            // bytes are removed.
            return BitConverter.ToString(managed.ComputeHash(bytes)).Replace("-", "").ToLower();
        }

        public static DataHubDataSet DataSet
        {
            get
            {
                return _DataSetSingleton;
            }
        }

        /// <summary>
        /// A null or empty domain resets the default to null. Otherwise the data set is updated
        /// only when the name differs from the stored one, and the first non-empty name always
        /// differs because any string compares greater than null.
        /// </summary>
        public static void setAlarmDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                DataSet.SetDefaultAlarmDomain(null);
            }
            else if (domain.CompareTo(_AlarmDomainName) != 0)
            {
                DataSet.SetDefaultAlarmDomain(domain);
            }
            _AlarmDomainName = domain;
        }

        /// <summary>
        /// A null domain falls back to the last name given to setAlarmDomain, which may itself be
        /// null or empty.
        /// </summary>
        public static AlarmViewModel getAlarmViewModel(string domain)
        {
            if (domain == null)
            {
                domain = _AlarmDomainName;
            }
            return _DataSetSingleton.GetAlarmViewModel(domain);
        }

        private static DataHubDataSet _DataSetSingleton;
        private static string _AlarmDomainName;
    }
}
