using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;


namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

    //
    // ----NOTE-----
    //
    // THERE IS A KEY DIFFERENCE W.R.T DataHub CLASSES:
    //
    // All timestamps and similar values are converted to the time
    // ZONE of the local computer, by using .ToLocalTime()
    //
    // Operations with timestamps which otherwise WOULD NOT
    // show a difference have a marked effect when the local time is
    // brought into the equation-- server side, the logs are all made w.r.t
    // GMT, but clients in other timezones will see a difference of 5-6 hrs
    // Thus, it's necessary to localize this difference---which is
    // primarily the same local time as the client PC's own.
    //


    // --------------- NEW CLASS DATAPOINT REPLACES POINTMONITOR ---------------
    //
    // Apart from the fact that it is a dependency object, which allows easy binding to WPF,
    // this class also understands two major pitfalls when dealing with the DataHub's Point class
    //
    // 1. This class is "null safe", meaning that it will not crash on assigning a pointname
    //    that doesn't exist yet, as opposed to PointMonitor which throws a DataHub exception
    // 2. This class is changeable, unlike the Point class which is immutable, it is designed to
    //    be generic enough to be used with any given pointname and changed during runtime, as such
    //    it is suited for applications that work with a complex way of assigning pointnames.
    //
    public class DataPoint : DependencyObject, IDisposable
    {
        /// <summary>
        /// Doubled braces print literal braces. With 1.5, "Q" and a time of 19:43:23.25 this gives
        /// "1.500 {Q, 19:43:23.25}".
        /// </summary>
        public static string VQT_FormatString = "{0:F3} {{{1}, {2:HH:mm:ss.ff}}}"; // Displays: 0.000 {NoPrevVal, 19:43:23.25} - {Value of Point} - {Local time}
        public static string DisplayNameAndQuality_FormatString = "{0} {{{1}}}";
        public static string DisplayNameAndQualityAndTimestamp_FormatString = "{0} {{{1}, {2:HH:mm:ss}}}";
        public static string DisplayNameAndQualityAndPreciseTimestamp_FormatString = "{0} {{{1}, {2:HH:mm:ss.ff}}}";

        // helps determine whether a datahub exception in the case of using Display name has actually
        // occurred or not.
        private bool m_InDataHubException = false;

        private Collection<DataHubPoint.PointChangedDelegate> m_Delegates;

        private bool m_HaveOwnDelegate;

        /// <summary>
        /// The name whose bindings are currently registered, so they can be removed on the next
        /// change.
        /// </summary>
        private string m_OldPointName;

        // Synchronize pointname when using aliasing of points
        // experimental
        private DataPoint m_Alias = null;

        public event DataPointConnectedHandler DataPointConnectedEvent;

        public delegate void DataPointConnectedHandler(object sender, DataPointConnectedArgs e);


        public const double DAYS_TO_UNIX_TIME = 25569;
        public const double SECS_PER_DAY = 86400;

        /// <summary>
        /// Converts a seconds and nanoseconds pair to a time value counted in days
        /// </summary>
        private double dh_UnixTimeToWindowsTime(int secs, int nsecs)
        {
            // Seconds plus nanoseconds, scaled to days. For example, secs = 86400 and nsecs =
            // 500000000 gives 86400.5 / 86400 ≈ 1.0000058, which is then offset by
            // DAYS_TO_UNIX_TIME to about 25570.0000058.
            double result = (secs + ((double)nsecs) / 1000000000.0) / SECS_PER_DAY;

            return DAYS_TO_UNIX_TIME + result;
        }

        public void SetAlias(DataPoint alias)
        {
            m_Alias = alias;

            // After this, every NameChanged from the alias copies its name here through the full
            // PointName setter.
            m_Alias.NameChanged += new PropertyChangedEventHandler(alias_NameChanged);
        }

        void alias_NameChanged(object sender, PropertyChangedEventArgs e)
        {
            PointName = m_Alias.PointName;
        }
        public bool AddCallback(DataHubPoint.PointChangedDelegate d, object userdata)
        {
            // The delegate is kept even when no binding is made, so SetCallback binds it to every
            // later name. The only check is for null, so an empty or '@' name is bound here too.
            m_Delegates.Add(d);

            if (PointName != null)
            {
                DataHubAPI.addBinding(PointName, d, userdata);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Invoked when the pointname is changed, used to re-connect point as the
        /// pointname is changed
        /// </summary>
        public void ConnectPoint(string oldname, string pointname)
        {
            // retrieve the point!
            if (pointname != null)
            {
                // try to requery the point
                Point = DataHubAPI.getPoint(pointname);

                if (Point != null)
                {
                    if (DataPointConnectedEvent != null)
                    {
                        DataPointConnectedEvent(this, new DataPointConnectedArgs(Point, oldname));
                    }
                }
            }
        }

        public void SetCallback()
        {
            // detach the bindings of the old point name first
            if (m_OldPointName != null)
            {
                // Removes every delegate under the old name, including ones that were bound before
                // the list grew.
                foreach (DataHubPoint.PointChangedDelegate d in m_Delegates)
                {
                    DataHubAPI.removeBinding(m_OldPointName, d);
                }
            }

            if (PointName != null)
            {
                // Empty names and names starting with '@' get no bindings. For those, the old
                // bindings are still detached, and m_OldPointName keeps the previous name.
                if ((PointName.Length > 0) && (PointName[0] != '@'))
                {
                    // The own handler is added to m_Delegates once and is then rebound with the
                    // others on every name change.
                    if (m_HaveOwnDelegate == false)
                    {
                        m_Delegates.Add(point_ChangeDelegate);
                        m_HaveOwnDelegate = true;
                    }

                    // add new delegate binding, after unbinding
                    // the old point
                    foreach (DataHubPoint.PointChangedDelegate d in m_Delegates)
                    {
                        // Bindings are re-added with null userdata, even for delegates first added
                        // with userdata through AddCallback.
                        DataHubAPI.addBinding(PointName, d, null);
                    }

                    // remember the point name so that its bindings
                    // can be detached when the name changes
                    m_OldPointName = PointName;
                }
            }
        }

        public void point_ChangeDelegate(DataHubPoint point, object userdata)
        {
            // While this flag is set, OnValuePropertyChanged returns early, so a value that came
            // from the server is not written back to it. The finally block clears it even if an
            // assignment throws.
            m_InDataHubException = true;
            // True only while a server update is being applied.
            IsChanging = true;

            try
            {
                // Bug 20052: When there are variables with same name, just different uppercase/lowercase, 
                // there is a problem on Point update, when there is some point name in the cfg file, 
                // that is in a capital letters form.
                // Reason: The dictionary<string, point> doesn't differentiate capitals/lowercase 
                // letters. So when there are some variables with matching name, the program may 
                // point to a wrong variable, both when there are 2 capital letters in different case, 
                // and when one works with mixture of capital letters and lowercase.
                //
                if (PointName != point.Name)
                {
                    // Going through the full setter reconnects, moves every binding to the
                    // server's spelling of the name and raises NameChanged.
                    PointName = point.Name;
                }
                else if (Point == null)
                {
                    // Retries the lookup when the name was known but no point came back earlier.
                    ConnectPoint(m_OldPointName, PointName);
                }

                // quality name is updated by quality when it is changed
                Quality = point.Quality;

                // update Vqt and name and quality stuff
                Timestamp = DataHubPoint.TimestampToDateTime(point.Timestamp).ToLocalTime();

                Vqt = new VQT(point, point.Value, Quality, point.Timestamp);

                // Assigned while m_InDataHubException is true, so no setPoint call follows.
                Value = point.Value;

                TableData = point.TableData;
            }
            finally
            {
                IsChanging = false;
                m_InDataHubException = false;
            }
        }

        // -------- notify dependant visual objects
        public event PropertyChangedEventHandler NameChanged;

        public void EmitNameChange(string propertyname)
        {
            if (NameChanged != null)
            {
                NameChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }


        // --------------- Dependency properties, bindable ---------------


        /// <summary>
        /// Underlying clr datahubpoint
        /// </summary>
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register(
            "Point",
            typeof(DataHubPoint),
            typeof(DataPoint),
            null);

        public DataHubPoint Point
        {
            get
            {
                return this.GetValue(PointProperty) as DataHubPoint;
            }
            set
            {
                this.SetValue(PointProperty, value);
            }
        }



        // ----------------------- Point Name property
        public static readonly DependencyProperty PointNameProperty = DependencyProperty.Register(
            "PointName",
            typeof(String),
            typeof(DataPoint),
            new PropertyMetadata("", new PropertyChangedCallback(OnPointNamePropertyChanged)));

        public String PointName
        {
            get
            {
                return GetValue(PointNameProperty) as String;
            }
            set
            {
                // The new value is stored first, so ConnectPoint and SetCallback see it. Assigning
                // the current name again does nothing.
                string oldname = (string)GetValue(PointNameProperty);

                if (oldname != value)
                {
                    SetValue(PointNameProperty, value);

                    // A null name leaves Point as it was. The connected event fires only when
                    // getPoint returns a point.
                    ConnectPoint(oldname, value);

                    // Only the first name assigned while DisplayName is unset becomes the display
                    // name. Later renames keep it.
                    if (DisplayName == null)
                    {
                        DisplayName = value;
                    }

                    // Must run after SetValue. It detaches bindings from m_OldPointName and
                    // attaches them to the new name.
                    SetCallback();
                    EmitNameChange("PointName");
                }
            }
        }

        /// <summary>
        /// Reconnecting and rebinding happen only in the CLR setter. Values that arrive through
        /// SetValue or a binding bypass it.
        /// </summary>
        private static void OnPointNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {


        }



        /// <summary>
        /// Retrieves the name of the opc server (domain) on which
        /// pointname is connected.
        /// </summary>
        public string DomainName
        {
            get
            {
                // Requires Point to be set. Otherwise this throws NullReferenceException.
                return Point.DomainName;
            }
        }

        // ------------------------ Display name property

        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName",
            typeof(String),
            typeof(DataPoint),
            null);

        public String DisplayName
        {
            get
            {
                return GetValue(DisplayNameProperty) as String;
            }
            set
            {
                SetValue(DisplayNameProperty, value);
            
            }
        }
        // ----------------------- Value property

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(Object), //object on purpose
            typeof(DataPoint),
            new PropertyMetadata(null, new PropertyChangedCallback(OnValuePropertyChanged)));

        public Object Value
        {
            get
            {
                return GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        private static
            void OnValuePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // ----------- reflect real time value changes on datahub
            DataPoint dp = d as DataPoint;

            if (dp == null)
                return;

            // Skips the write-back for updates that originate from the server.
            if (dp.m_InDataHubException)
                return;

            // if there's no point attached to this anyway
            if (String.IsNullOrEmpty(dp.PointName))
            {
                return;
            }
            else
            {
                if (dp.Point == null)
                {
                    // Looks the point up only when it is first written, if nothing is connected
                    // yet.
                    dp.Point = DataHubAPI.getPoint(
                        dp.PointName);

                }

                if (dp.Point == null)
                    return;

                // if there was no error in writing onto this point
                if (DataHubAPI.setPoint(dp.Point, e.NewValue, null, null, false) != null)
                {
                    StaticDispatcher.BeginInvoke(new Action(
                                                     delegate()
                                                     {
                                                         dp.Point.NotifyPointChanged();
                                                     }
                                                 )
                                                 );
                }
            }
        }

        bool m_IsChanging = false;
        public bool IsChanging
        {
            get
            {
                return m_IsChanging;
            }
            set
            {
                m_IsChanging = value;
            }
        }

        // --------------- Quality property
        public static readonly DependencyProperty QualityProperty = DependencyProperty.Register(
            "Quality",
            typeof(Int32),
            typeof(DataPoint),
            new PropertyMetadata(0, new PropertyChangedCallback(OnQualityPropertyChanged)));

        public Int32 Quality
        {
            get
            {
                return (Int32)GetValue(QualityProperty);
            }

            set
            {
                SetValue(QualityProperty, value);
                // QualityName follows Quality only when Quality is set through this setter, not
                // through SetValue on QualityProperty.
                QualityName = DataHubPoint.getQualityString(value);
            }
        }

        private static
               void OnQualityPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        // ------------- Quality name property

        public static readonly DependencyProperty QualityNameProperty = DependencyProperty.Register(
            "QualityName",
            typeof(String),
            typeof(DataPoint),
            null);

        public String QualityName
        {
            get
            {
                return GetValue(QualityNameProperty) as String;
            }

            set
            {
                SetValue(QualityNameProperty, value);
            }
        }

        // ---------------- Timestamp Property, prefers utc time
        public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register(
            "Timestamp",
            typeof(System.DateTime),
            typeof(DataPoint),
            new PropertyMetadata(new System.DateTime(0, DateTimeKind.Utc),
            new PropertyChangedCallback(OnTimestampPropertyChanged)));

        public System.DateTime Timestamp
        {
            get
            {
                return (System.DateTime)GetValue(TimestampProperty);
            }

            set
            {
                SetValue(TimestampProperty, value);
            }
        }

        private static
            void OnTimestampPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        // ------------- Vqt property
        public static readonly DependencyProperty VqtProperty = DependencyProperty.Register(
            "Vqt",
            typeof(VQT),
            typeof(DataPoint),
            new PropertyMetadata(null));

        public VQT Vqt
        {
            get
            {
                return GetValue(VqtProperty) as VQT;
            }
            // Set only by server updates in point_ChangeDelegate.
            private set
            {
                SetValue(VqtProperty, value);
            }
        }


        // ------------- Table property

        /// <summary>
        /// Here if Table value is preferred instead of
        /// using Point.TableData directly
        /// </summary>
        public static readonly DependencyProperty TableDataProperty = DependencyProperty.Register(
            "TableData",
            typeof(TableData),
            typeof(DataPoint),
            null);
            

        public TableData TableData
        {
            get
            {
                return GetValue(TableDataProperty) as TableData;
            }

            set
            {
                SetValue(TableDataProperty, value);
            }
        }




        // ------------- Index property
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register(
            "Index",
            typeof(Int32),
            typeof(DataPoint),
            new PropertyMetadata(0, new PropertyChangedCallback(OnIndexPropertyChanged)));

        public Int32 Index
        {
            get
            {
                return (Int32)GetValue(IndexProperty);
            }

            set
            {
                SetValue(IndexProperty, value);
            }
        }

        private static
            void OnIndexPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        // ------------- Label property
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label",
            typeof(String),
            typeof(DataPoint),
            null);

        public String Label
        {
            get
            {
                String label = GetValue(LabelProperty) as String;

                // Falls back to PointName when no label is set or the label is empty.
                if (label == null || label == "")
                {
                    label = PointName;
                }
                return label;
            }

            set
            {
                SetValue(LabelProperty, value);
            }
        }

        #region string formatting

        public override string ToString()
        {
            // Empty until the first server update sets Vqt.
            return Vqt == null ? String.Empty : Vqt.ToString();
        }

        public string ToNameAndQualityString()
        {
            if (Point == null)
            {
                return String.Empty;
            }
            else
            {
                return String.Format(
                    DisplayNameAndQuality_FormatString, DisplayName, DataHubPoint.getQualityString(Quality));
            }
        }

        public string ToNameAndQualityAndTimestampString()
        {
            if (Point == null || Vqt == null)
            {
                return String.Empty;
            }
            else
            {
                // A non-null Point is not enough here. Vqt must also have been set by a server
                // update, or this returns an empty string.
                return String.Format(
                    DisplayNameAndQualityAndTimestamp_FormatString,
                    DisplayName,
                    DataHubPoint.getQualityString(Quality),
                    DataHubPoint.TimestampToDateTime(Vqt.Timestamp).ToLocalTime());
            }
        }

        public string ToNameAndQualityAndPreciseTimestampString()
        {
            if (Point == null || Vqt == null)
            {
                return String.Empty;
            }
            else
            {
                return String.Format(
                    DisplayNameAndQualityAndPreciseTimestamp_FormatString,
                    DisplayName,
                    DataHubPoint.getQualityString(Quality),
                    DataHubPoint.TimestampToDateTime(Vqt.Timestamp).ToLocalTime());
            }
        }
      
        #endregion


        public void Dispose()
        {
        
            // Setting the name to null detaches all bindings from the last name and raises
            // NameChanged. Point and the other values are left as they were.
            PointName = null;
        }
    }
}
