/*
 * Wraps the DataHubConnector singleton in static calls for point lookup, point and variable
 * collections, change bindings, value writes, MD5 hashing and the default alarm domain. Most
 * accessors fetch the connector first and return null, 0 or false when there is none. addBinding
 * and removeBinding register a non-internal point on its first attachment and unregister it when
 * the last one is removed, raising events both times. setPoint coerces the new value through a
 * scratch point, then either writes through the connector or notifies locally for internal points.
 * The alarm domain is cached in a static field that getAlarmViewModel falls back to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Valrotia.ValrotiaAPI;
using System.Text;
using System.Security.Cryptography;

namespace Valrotia.DHWebViewNetAPI
{
    // Inside the namespace, so these names win over the plugin framework's Valrotia.DataPoint and kin.
    using Valrotia.DataHubAPI;

    /// <summary>
    /// Event arguments that carry a DataModelViewModel of DataHubPoint.
    /// </summary>
    public class ViewModelChangedArgs : EventArgs
    {
        public DataModelViewModel<DataHubPoint> Model { get; set; }

        public ViewModelChangedArgs(DataModelViewModel<DataHubPoint> model)
        {
            this.Model = model;
        }
    }

    /// <summary>
    /// A DataModel of DataHubPoint that also lists INotifyPropertyChanged; it adds no members of
    /// its own.
    /// </summary>
    public class DataHubDataSet : Valrotia.DataHubAPI.DataModel<DataHubPoint>, INotifyPropertyChanged
    {
        public DataHubDataSet()
        {
        }
    }

    public class DataHubAPI
    {
        /// <summary>
        /// Created once when the type is initialised and handed out by the DataSet property.
        /// </summary>
        private static DataHubDataSet _DataSetSingleton = new DataHubDataSet();//the internal SINGLETON data values, gets set anytime the data set is re-instantiated

        /// <summary>
        /// Both events are raised by addBinding and removeBinding with the connector as sender,
        /// just before the connector's own registration events fire.
        /// </summary>
        public static event EventHandler<PointRegistrationChangedEventArgs> PointRegistered;
        public static event EventHandler<PointRegistrationChangedEventArgs> PointUnregistered;

        public static DataHubConnector getConnector()
        {
            return DataHubConnector.Instance;
        }

        public static DataHubPoint getPoint(string pointname)
        {
            DataHubConnector connector = getConnector();
            DataHubPoint p = null;

            if (connector != null)
            {
                // The as-cast turns a lookup result that is not a DataHubPoint into null.
                p = connector.lookupPoint(pointname) as DataHubPoint;
            }
            return p;
        }

        /*
         * Looks up a point in the DataHub model and/or the internal variable cache,
         * without registering it or creating it.
         **/
        public static DataHubPoint findPoint(string pointname, bool includeDataHub, bool includeInternal)
        {
            DataHubConnector connector = getConnector();
            DataHubPoint p = null;

            // A null name or a missing connector yields null without any lookup.
            if (connector != null && pointname != null)
            {
                if (includeDataHub)
                {
                    p = connector.Model.LookupPoint(pointname);
                }
                // The internal variable cache is searched only when the DataHub model did not find
                // the name, so a model point hides an internal variable of the same name.
                if (p == null && includeInternal)
                {
                    Dictionary<string, DataHubPoint> vars = getVarList();
                    if (vars.ContainsKey(pointname))
                    {
                        p = vars[pointname];
                    }
                }
            }
            return p;
        }

        public static IEnumerable<DataHubPoint> getPointList()
        {
            DataHubConnector connector = getConnector();

            if (connector != null)
            {
                return connector.Model.Points;
            }
            else
            {
                return null;
            }
        }

        public static int getPointCount()
        {
            DataHubConnector connector = getConnector();

            if (connector != null)
            {
                // Count() walks the model's point sequence on each call.
                return connector.Model.Points.Count();
            }
            else
            {
                return 0;
            }
        }

        public static Dictionary<string, DataHubPoint> getVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getVarCache();
            }
            else
            {
                return null;
            }
        }

        public static ObservableCollection<DataPointViewModel> getRegisteredPointList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getRegisteredPointCollection();
            }
            else
            {
                return null;
            }
        }

        public static ObservableCollection<DataPointViewModel> getObservablePointList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservablePointCollection();
            }
            else
            {
                return null;
            }
        }

        public static ObservableCollection<DataPointViewModel> getObservableVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservableVarCollection();
            }
            else
            {
                return null;
            }
        }

        public static ObservableCollection<DataPointViewModel> getObservablePointAndVarList()
        {
            DataHubConnector connector = getConnector();
            if (connector != null)
            {
                return connector.getObservablePointAndVarCollection();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true whenever the point exists, whether or not the delegate was attached, and
        /// false when the name is unknown.
        /// </summary>
        public static bool removeBinding(string pointname, DataPoint.PointChangedDelegate ev)
        {
            DataHubPoint p = getPoint(pointname);


            if (p != null)
            {
                p.RemoveDelegate(ev);
                // Unregistration happens only when the last attachment is gone, and internal
                // points are never unregistered from the server.
                if (p.AttachmentCount == 0 && !p.IsInternal)
                {
                    DataHubConnector connector = getConnector();
                    if (connector != null)
                    {
                        connector.unregisterPoint(p.Name);
                        PointUnregistered?.Invoke(connector, new PointRegistrationChangedEventArgs(p, false));
                        DataHubConnector.Instance?.FireUnregisteredEvent(p);
                    }
                }
                return true;
            }
            return false;
        }

        public static void addBinding(string pointname, DataPoint.PointChangedDelegate ev, object userdata)
        {
            DataHubPoint p = getPoint(pointname);
            if (p != null)
            {
                p.AddDelegate(ev, userdata);
                // An attachment count of 1 means this is the point's first binding, so a
                // non-internal point is registered then and not on later bindings.
                if (p.AttachmentCount == 1 && !p.IsInternal)
                {
                    DataHubConnector connector = getConnector();
                    if (connector != null)
                    {
                        connector.registerPoint(p.Name, true);
                        PointRegistered?.Invoke(connector, new PointRegistrationChangedEventArgs(p, true));
                        DataHubConnector.Instance?.FireRegisteredEvent(p);
                    }
                }
            }
            else
            {
                // An unknown name is handed to the connector by name rather than being dropped.
                if (DataHubConnector.Instance != null)
                {
                    DataHubConnector.Instance.AddBinding(pointname, ev, userdata);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no connector.
        /// </summary>
        public static RegexBinding addRegexBinding(string regex, DataPoint.PointChangedDelegate ev, object userdata)
        {
            if (DataHubConnector.Instance != null)
            {
                return DataHubConnector.Instance.AddRegexBinding(regex, ev, userdata);
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when there is no connector.
        /// </summary>
        public static int removeRegexBinding(RegexBinding rb)
        {
            if (DataHubConnector.Instance != null)
            {
                return DataHubConnector.Instance.RemoveRegexBinding(rb);
            }
            return 0;
        }

        /// <summary>
        /// Returns null on success, including when nothing changed, and returns the error instead
        /// of throwing it when the point is null or read-only.
        /// </summary>
        public static Exception setPoint(DataHubPoint point, object value, object quality, object timestamp, bool force)
        {
            DataHubConnector connector = getConnector();
            PointQuality q = PointQuality.GOOD;
            Exception e = null;

            if (point != null)
            {
                // The write goes ahead when forced, when the point is writable, or when it lacks
                // the readable flag, so a point with neither flag still passes.
                if (force || point.HasFlag(PointFlags.DH_ITEM_WRITABLE) || !point.HasFlag(PointFlags.DH_ITEM_READABLE))
                {
                    DataHubPoint p;

                    // A scratch point is used only to convert the value and to carry the quality
                    // and timestamp, so the real point is not touched until a change is confirmed.
                    p = new DataHubPoint(point.Name, PointType.STRING, "", 100, PointQuality.BAD, 0, 0, 0, 0, 0);
                    p.IsInternal = point.IsInternal;

                    if (!p.IsInternal)
                    {
                        p.setValueFromObject(value);
                        // For a non-internal point the converted value replaces the caller's, so
                        // the comparison and assignment below use the converted form; internal
                        // points keep the raw object.
                        value = p.Value;
                    }

                    // Only a PointQuality or a boxed int is taken as the quality; null or any
                    // other type leaves it GOOD.
                    if ((quality is PointQuality) || (quality is int))
                    {
                        q = (PointQuality)quality;
                    }

                    p.Quality = q;

                    //A PointViewModel can contain a null value.
                    if (((value == null) && (point.Value != null)) || ((value != null) && !value.Equals(point.Value)) || (p.Quality != point.Quality))
                    {
                        // The old value, quality and timestamp are captured before the point is
                        // overwritten, for RunOnChange below.
                        PointVQT oldvqt = new PointVQT(point.Name, point.Value, point.Quality, point.Timestamp);

                        if (timestamp is DateTime)
                        {
                            p.setTimeStamp((DateTime)timestamp);
                        }
                        else if ((timestamp is double) && ((double)timestamp != 0.0))
                        {
                            p.setTimeStamp(DateTime.FromOADate((double)timestamp));
                        }
                        else if (point.IsInternal)
                        {
                            p.setTimeStamp();
                        }
                        else
                        {
                            p.setTimeStamp(0, 0);
                        }

                        // The local point is updated before the write, so readers of the point see
                        // the new value even if the write is not sent.
                        point.Timestamp = p.Timestamp;
                        point.Quality = p.Quality;
                        point.Confidence = 100;
                        point.Value = value;
                        point.PointType = p.PointType;

                        if (!point.IsInternal && (connector != null))
                        {
                            // Non-internal points are sent to the server as the scratch point;
                            // when there is no connector the local point is still updated but
                            // nothing is written or notified.
                            connector.writePoint(p, true, true);
                        }
                        else if (point.IsInternal)
                        {
                            // Internal points have no server round trip, so change handlers and
                            // property notification are run here directly.
                            point.RunOnChange(oldvqt, (ChangeFlags)0);

                            point.NotifyPointChanged();
                        }
                    }
                }
                else
                {
                    e = new Exception("Point '" + point.Name + "' is read-only");
                }
            }
            else
            {
                e = new Exception("Point does not exist");
            }

            return e;
        }

        /// <summary>
        /// The returned error is discarded, so an unknown name or read-only point is silently
        /// ignored here.
        /// </summary>
        public static void setPoint(string pointname, object value, object quality, object timestamp, bool force)
        {
            DataHubPoint p = getPoint(pointname);
            setPoint(p, value, quality, timestamp, force);
        }

        public static string EncodePassword(string originalPassword)
        {
            // The password is stored or sent as its MD5 hex digest, not as the text itself.
            return ComputeMD5Hash(originalPassword);
        }

        public static string ComputeMD5Hash(string text)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] data = Encoding.UTF8.GetBytes(text);
            data = x.ComputeHash(data);
            // BitConverter gives dash-separated uppercase pairs such as 0A-1B, which become 0a1b,
            // so the digest is 32 lowercase hex characters.
            return BitConverter.ToString(data).Replace("-", "").ToLower();
        }

        #region Data Set Methods

        /// <summary>
        /// This is the call they would use to access the above singleton instance, they could bind to this object, 
        /// or to the viewmodel
        /// </summary>
        public static DataHubDataSet DataSet
        {
            get
            {
                return _DataSetSingleton;
            }
        }

        #endregion

        #region Alarm Support Methods

        /// <summary>
        /// Shared by setAlarmDomain and getAlarmViewModel; it starts null.
        /// </summary>
        private static string _AlarmDomainName;
        public static void setAlarmDomain(string domain)
        {
            if (!String.IsNullOrEmpty(domain))
            {
                // String CompareTo returns a positive value against null, so the first non-empty
                // domain is always forwarded, while repeating the current domain skips the
                // connector call.
                if (domain.CompareTo(_AlarmDomainName) != 0)//if they are not the same
                {
                    getConnector().SetDefaultAlarmDomain(domain);
                }
            }
            else
            {
                // Null or empty clears the connector's default domain, and this happens on every
                // such call, even if it is already cleared.
                getConnector().SetDefaultAlarmDomain(null);
            }
            // Stored as given, so an empty string is kept as empty rather than null.
            _AlarmDomainName = domain;
        }

        /// <summary>
        /// Call this method to get a pointer to the AlarmViewModel that is managing all of the data. Then you can call Commands and 
        /// access the NotifyPointCollection Properties. 
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static AlarmViewModel getAlarmViewModel(string domain)
        {
            if (domain == null)
            {
                // Only null falls back to the stored domain; an empty string is passed through
                // unchanged.
                domain = _AlarmDomainName;
            }
            return getConnector().GetAlarmViewModel(domain);
        }

        #endregion

    }
}
