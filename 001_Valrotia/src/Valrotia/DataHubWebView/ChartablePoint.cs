/*
 * Wraps one named data point as an observable chart entry, built either as a plain DataHub point
 * or as a "Pachube:"-prefixed feed whose settings and numbers come from sibling points named after
 * the feed's base name. Create is the only way to get an instance. It fills the identity fields
 * and binds Value one-way to a DataPoint kept in a private field; for feeds it may also bind
 * Minimum, Maximum, Latitude and Longitude. Each dependency property's change callback raises
 * PropertyChanged, so both WPF bindings and plain INotifyPropertyChanged listeners see updates. A
 * tab-and-newline text format saves the user-chosen settings: name, label, color, active flag and
 * sort index. Decoding and Clone rebuild each point through Create and then overwrite those
 * settings.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using System.Windows.Media;

#endregion

namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

    [XamlWriterClassAttribute(true)]
	public class ChartablePoint
        : DependencyObject, IChartablePoint, INotifyPropertyChanged
	{
		#region Constructors

        /// <summary>
        /// Private so that instances come only from Create, which sets the identity fields and
        /// makes the data bindings; an instance made any other way would have no backing DataPoint,
        /// so every Vqt property would return null.
        /// </summary>
        private ChartablePoint()
		{
		}

		#endregion


        #region Factory Methods

		/// <summary>
		/// Factory method to create a new ChartablePoint using the specified point attributes (Label, Color, etc) 
        /// from the specified point name.
		/// </summary>
        public static ChartablePoint Create(string pointName)
		{
			// The name must not be null, because the StartsWith call on it would throw
			// NullReferenceException. The result is null only when a feed name has no '.'; any
			// other input, including an empty string, gives a DataHub point.
			ChartablePoint chartablePoint = null;

			// Feed names split at the first '.'. For "Pachube:F1.Temp", basePointName is
			// "Pachube:F1" and holds the per-feed settings (.Url, .FeedId, .DataStreamId,
			// .DataHubLabel, .Latitude, .Longitude). The full name is the value point, with its
			// own .Min and .Max siblings.
			if (pointName.StartsWith("Pachube:"))
			{
				var index = pointName.IndexOf('.');
				if (index < 0)
                {
                    Trace.TraceWarning(String.Format("Unable to create ChartablePoint for '{0}' - Feed is not identifiable.", pointName), true);
					return null;
                }
				var basePointName = pointName.Substring(0, index);
				// feedId keeps the prefix and only Id strips it, so the example gives Id "F1.Temp"
				// while the value bindings below use "Pachube:F1.Temp".
				var feedId = pointName;

				chartablePoint = new ChartablePoint()
				    {
				        OriginalPointName = pointName,
				        Id = feedId.Substring("Pachube:".Length),
				        DataSourceType = DataSourceType.Pachube
				    };

				// Each optional sibling is used only after DataHubAPI.getPoint reports that it
				// exists. These four string settings are read once from Value here and are not
				// bound, so later changes to the sibling points do not reach this object; a null
				// Value leaves the property null.
				if (DataHubAPI.getPoint(basePointName + ".Url") != null)
				{
					DataPoint DataSourceUrlDataPoint = new DataPoint() { PointName = basePointName + ".Url" };
					chartablePoint.DataSourceUrl = DataSourceUrlDataPoint.Value == null ? null : DataSourceUrlDataPoint.Value.ToString();
				}

                if (DataHubAPI.getPoint(basePointName + ".FeedId") != null)
                {
                    DataPoint DataSourceDataPoint = new DataPoint() { PointName = basePointName + ".FeedId" };
                    chartablePoint.DataSourceId = DataSourceDataPoint.Value == null ? null : DataSourceDataPoint.Value.ToString();
                }

                if (DataHubAPI.getPoint(basePointName + ".DataStreamId") != null)
				{
                    DataPoint DataSourceMemberDataPoint = new DataPoint() { PointName = basePointName + ".DataStreamId" };
                    chartablePoint.DataSourceMember = DataSourceMemberDataPoint.Value == null ? null : DataSourceMemberDataPoint.Value.ToString();
				}


                if (DataHubAPI.getPoint(basePointName + ".DataHubLabel") != null)
                {
                    DataPoint DataHubLabelDataPoint = new DataPoint() { PointName = basePointName + ".DataHubLabel" };
                    chartablePoint.Label = DataHubLabelDataPoint.Value == null ? null : DataHubLabelDataPoint.Value.ToString();
                }

                // Numeric siblings are bound rather than copied, and their DataPoint is kept in a
                // field so the matching Vqt property can return it. When a sibling is absent, the
                // field stays null, the Vqt property returns null and the double property keeps
                // its default of 0.
                if (DataHubAPI.getPoint(feedId ?? "") != null)
                {
                    chartablePoint.m_ValueDataPoint = new DataPoint();
                    chartablePoint.m_ValueDataPoint.PointName = feedId ?? "";
                    CreateChartablePointBinding(chartablePoint.m_ValueDataPoint, chartablePoint, ValueProperty);
                }
                
                if (DataHubAPI.getPoint(feedId + ".Min") != null)
                {
                    chartablePoint.m_MinimumDataPoint = new DataPoint();
                    chartablePoint.m_MinimumDataPoint.PointName = feedId + ".Min";
                    CreateChartablePointBinding(chartablePoint.m_MinimumDataPoint, chartablePoint, MinimumProperty);
                }

                if (DataHubAPI.getPoint(feedId + ".Max") != null)
                {
                    chartablePoint.m_MaximumDataPoint = new DataPoint();
                    chartablePoint.m_MaximumDataPoint.PointName = feedId + ".Max";
                    CreateChartablePointBinding(chartablePoint.m_MaximumDataPoint, chartablePoint, MaximumProperty);
                }

                // Position is read from the base name rather than the full name, so every stream
                // of the same feed binds to the same .Latitude and .Longitude points.
                if (DataHubAPI.getPoint(basePointName + ".Latitude") != null)
			    {
                    chartablePoint.m_LatitudeDataPoint = new DataPoint();
                    chartablePoint.m_LatitudeDataPoint.PointName = basePointName + ".Latitude";
                    CreateChartablePointBinding(chartablePoint.m_LatitudeDataPoint, chartablePoint, LatitudeProperty);
				}

                if (DataHubAPI.getPoint(basePointName + ".Longitude") != null)
                {
                    chartablePoint.m_LongitudeDataPoint = new DataPoint();
                    chartablePoint.m_LongitudeDataPoint.PointName = basePointName + ".Longitude";
                    CreateChartablePointBinding(chartablePoint.m_LongitudeDataPoint, chartablePoint, LongitudeProperty);
                }
			}
			else
			{
			    // Any non-feed name is used as both Id and DataSourceId. Its value binding is
			    // tried without the getPoint existence check that the feed branch makes, so
			    // whether it binds depends only on the numeric test in
			    // CreateChartablePointBinding.
			    chartablePoint = new ChartablePoint()
			        {
			            OriginalPointName = pointName,
			            Id = pointName,
			            DataSourceType = DataSourceType.DataHub,
			            DataSourceId = pointName,
			            DataSourceMember = null,
			            Label = null,
			        };

                chartablePoint.m_ValueDataPoint = new DataPoint();
                chartablePoint.m_ValueDataPoint.PointName = pointName;
                CreateChartablePointBinding(chartablePoint.m_ValueDataPoint, chartablePoint, ValueProperty);
			}

            return (chartablePoint);
		}
        #endregion

        #region Serialization
        /// <summary>
        /// Produces one tab-separated record: original name, label, color, active flag and sort
        /// index. A null Label formats as an empty field. Only these user settings are saved; Id,
        /// the data source fields and the live values are rebuilt by Create when decoding.
        /// </summary>
        public string ToEncodedString()
		{
            return (String.Format("{0}\t{1}\t{2}\t{3}\t{4}", OriginalPointName, Label, Color, IsActive, SortIndex));
		}

		public static ChartablePoint FromEncodedString(string encodedString)
		{
		    string originalPointName;
		    string label;
            int sortIndex;
		    bool isActive;
		    Color color;

			// Split always returns at least one element, so the first check always passes and the
			// name is at worst the whole input or empty. Missing trailing fields fall back to an
			// empty label, DefaultColor, active and sort index 0. Example:
			// "Pachube:F1.Temp\tTemp\t<color>\tFalse\t3" gives label "Temp", inactive, sort index
			// 3.
			var encodedStringParts = encodedString.Split(new string[] { "\t" }, StringSplitOptions.None);

 
		    if ((encodedStringParts.Length > 0))
                originalPointName = encodedStringParts[0];
            else
                originalPointName = string.Empty;

			if (encodedStringParts.Length > 1)
                label = encodedStringParts[1];
			else
                label = string.Empty;

            if (encodedStringParts.Length > 2)
                color = ColorHelper.GetColorDetail(encodedStringParts[2]).Color;
            else
                color = ChartablePoint.DefaultColor;

            // When a field is present but cannot be parsed, TryParse sets its out value to the
            // type default, so bad text gives false here and 0 below, whereas a missing active
            // field gives true.
            if (encodedStringParts.Length > 3)
                Boolean.TryParse(encodedStringParts[3], out isActive);
            else
                isActive = true;

			if (encodedStringParts.Length > 4)
                Int32.TryParse(encodedStringParts[4], out sortIndex);
			else
                sortIndex = 0;
		    
		    // Rebuilding through Create rebinds the live values. The decoded label then replaces
		    // any label Create read from a .DataHubLabel point, even when the decoded label is
		    // empty. A null from Create is returned as is, for the caller to drop.
		    var chartablePoint = Create(originalPointName);
		    if (chartablePoint != null)
		    {
		        chartablePoint.Label = label;
                chartablePoint.Color = color;
                chartablePoint.IsActive = isActive;
                chartablePoint.SortIndex = sortIndex;
		    }

            return (chartablePoint);
		}

        /// <summary>
        /// Puts "\n" only between records, so there is no trailing newline, and a null or empty
        /// collection gives an empty string. Each element's own ToEncodedString supplies its
        /// record.
        /// </summary>
        public static string EncodeChartablePoints(ICollection<IChartablePoint> chartablePoints)
        {
            var encodedString = new StringBuilder();
            if (chartablePoints != null)
            {
                foreach (var chartablePoint in chartablePoints)
                {
                    if (encodedString.Length > 0)
                    {
                        encodedString.Append("\n");
                    }
                    encodedString.Append(chartablePoint.ToEncodedString());
                }
            }

            return (encodedString.ToString());
        }

        /// <summary>
        /// Reverses EncodeChartablePoints. Null or empty input gives an empty collection; otherwise
        /// each "\n"-separated line goes through FromEncodedString. Lines for which Create returned
        /// null (feed names without '.') are dropped, and the rest keep their order. Lines are not
        /// trimmed, and an empty line is not skipped: it becomes a DataHub point with an empty
        /// name.
        /// </summary>
        public static ObservableCollection<IChartablePoint> DecodeChartablePoints(string encodedString)
        {
            var chartablePoints = new ObservableCollection<IChartablePoint>();

            if (!String.IsNullOrEmpty(encodedString))
            {
                foreach (var ep in encodedString.Split(new string[] { "\n" }, StringSplitOptions.None))
                {
                    var chartablePoint = ChartablePoint.FromEncodedString(ep);
                    if (chartablePoint != null)
                    {
                        chartablePoints.Add(chartablePoint);
                    }
                }
            }

            return (chartablePoints);
        }

        #endregion

		#region IChartablePoint Properties
        /// <summary>
        /// Every property below follows one pattern: a registered dependency property, a CLR
        /// wrapper over GetValue/SetValue, and a static change callback that raises PropertyChanged
        /// with the same name. Each property is registered with ChartablePoint as owner, so the
        /// sender cast with 'as' in the callbacks is an instance of this class.
        /// </summary>
        public static readonly DependencyProperty OriginalPointNameProperty = DependencyProperty.Register(
            "OriginalPointName",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(String.Empty, OriginalPointName_Changed));
        public String OriginalPointName
        {
            get { return (String)GetValue(OriginalPointNameProperty); }
            set { SetValue(OriginalPointNameProperty, value); }
        }
        private static void OriginalPointName_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("OriginalPointName");
        }


        public static readonly DependencyProperty IdProperty = DependencyProperty.Register(
            "Id",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(String.Empty, Id_Changed));
        public String Id
        {
            get { return (String)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
        private static void Id_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Id");
        }


        /// <summary>
        /// Defaults to DataHub, and Create sets it explicitly in both branches.
        /// </summary>
        public static readonly DependencyProperty DataSourceTypeProperty = DependencyProperty.Register(
            "DataSourceType",
            typeof(DataSourceType),
            typeof(ChartablePoint),
            new PropertyMetadata(DataSourceType.DataHub, DataSourceType_Changed));
        public DataSourceType DataSourceType
        {
            get { return (DataSourceType)GetValue(DataSourceTypeProperty); }
            set { SetValue(DataSourceTypeProperty, value); }
        }
        private static void DataSourceType_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            (sender as ChartablePoint).OnPropertyChanged("DataSourceType");
        }

        /// <summary>
        /// Set only in the feed branch of Create, and only when a .Url point exists; otherwise it
        /// stays String.Empty.
        /// </summary>
        public static readonly DependencyProperty DataSourceUrlProperty = DependencyProperty.Register(
            "DataSourceUrl",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(String.Empty, DataSourceUrl_Changed));
        public String DataSourceUrl
        {
            get { return (String)GetValue(DataSourceUrlProperty); }
            set
            {
                SetValue(DataSourceUrlProperty, value);
            }
        }

        private static void DataSourceUrl_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("DataSourceUrl");
        }
                
        

        /// <summary>
        /// For DataHub points this equals the point name; for feeds it comes from the .FeedId point
        /// or stays String.Empty.
        /// </summary>
        public static readonly DependencyProperty DataSourceIdProperty = DependencyProperty.Register(
            "DataSourceId",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(String.Empty, DataSourceId_Changed));
        public String DataSourceId
        {
            get { return (String)GetValue(DataSourceIdProperty); }
            set { SetValue(DataSourceIdProperty, value); }
        }
        private static void DataSourceId_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("DataSourceId");
        }



        /// <summary>
        /// Defaults to null rather than String.Empty; for feeds it is filled from .DataStreamId
        /// when that point exists.
        /// </summary>
        public static readonly DependencyProperty DataSourceMemberProperty = DependencyProperty.Register(
            "DataSourceMember",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(null, DataSourceMember_Changed));
        public String DataSourceMember
        {
            get { return (String)GetValue(DataSourceMemberProperty); }
            set
            {
                SetValue(DataSourceMemberProperty, value);
            }
        }
        private static void DataSourceMember_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            (sender as ChartablePoint).OnPropertyChanged("DataSourceMember");
        }



        /// <summary>
        /// Normally driven by the one-way binding made in Create. The default and the binding
        /// fallback are both 0, so a 0 can mean an unbound, unresolved or truly zero value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(ChartablePoint),
            new PropertyMetadata(0d, Value_Changed));
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Also announces ValueVqt, whose getter reads the value DataPoint's Vqt and has no
        /// dependency property of its own, so listeners on ValueVqt learn of changes only through
        /// this callback.
        /// </summary>
        private static void Value_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Value");
            (sender as ChartablePoint).OnPropertyChanged("ValueVqt");
        }



        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum",
            typeof(double),
            typeof(ChartablePoint),
            new PropertyMetadata(0d, Minimum_Changed));


        /// <summary>
        /// These fields are assigned only inside Create and serve as the binding sources. A null
        /// field means the matching sibling was absent for a feed; DataHub points set only
        /// m_ValueDataPoint.
        /// </summary>
        private DataPoint m_ValueDataPoint = null;
        private DataPoint m_MinimumDataPoint = null;
        private DataPoint m_MaximumDataPoint = null;
        private DataPoint m_LatitudeDataPoint = null;
        private DataPoint m_LongitudeDataPoint = null;
        /// <summary>
        /// Each Vqt getter returns the backing DataPoint's Vqt, or null when that point was never
        /// created. Only ValueVqt gets a PropertyChanged notification, raised from Value_Changed.
        /// </summary>
        public IVqt ValueVqt
        {
            get
            {
                return m_ValueDataPoint != null ? m_ValueDataPoint.Vqt : null;
            }

        }
        public IVqt MinimumVqt
        {
            get
            {
                return m_MinimumDataPoint != null ? m_MinimumDataPoint.Vqt : null;
            }
        }
        public IVqt MaximumVqt
        {
            get
            {
                return m_MaximumDataPoint != null ? m_MaximumDataPoint.Vqt : null;
            }
        }
        public IVqt LatitudeVqt
        {
            get
            {
                return m_LatitudeDataPoint != null ? m_LatitudeDataPoint.Vqt : null;
            }
        }
        public IVqt LongitudeVqt
        {
            get
            {
                return m_LongitudeDataPoint != null ? m_LongitudeDataPoint.Vqt : null;
            }
        }   


        /// <summary>
        /// Bound from the feed's ".Min" point when it exists and was numeric at creation; DataHub
        /// points never bind it, so it stays 0.
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        private static void Minimum_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Minimum");
        }
    

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(double),
            typeof(ChartablePoint),
            new PropertyMetadata(0d, Maximum_Changed));
        /// <summary>
        /// Same rules as Minimum, using the feed's ".Max" point.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set
            {
                SetValue(MaximumProperty, value);
                

            }
        }
        private static void Maximum_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Maximum");
        }



        public static readonly DependencyProperty LatitudeProperty = DependencyProperty.Register(
            "Latitude",
            typeof(double),
            typeof(ChartablePoint),
            new PropertyMetadata(0d, Latitude_Changed));
        /// <summary>
        /// Bound from the base name's .Latitude point; like Longitude, it stays 0 for DataHub
        /// points.
        /// </summary>
        public double Latitude
        {
            get { return (double)GetValue(LatitudeProperty); }
            set { SetValue(LatitudeProperty, value); }
        }
        private static void Latitude_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Latitude");
        }


        public static readonly DependencyProperty LongitudeProperty = DependencyProperty.Register(
            "Longitude",
            typeof(double),
            typeof(ChartablePoint),
            new PropertyMetadata(0d, Longitude_Changed));
        public double Longitude
        {
            get { return (double)GetValue(LongitudeProperty); }
            set { SetValue(LongitudeProperty, value); }
        }
        private static void Longitude_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Longitude");
        }


        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label",
            typeof(String),
            typeof(ChartablePoint),
            new PropertyMetadata(null, Label_Changed));
        /// <summary>
        /// Null by default. Feeds may take it from .DataHubLabel, and decoding or Clone overwrite
        /// it afterwards.
        /// </summary>
        public String Label
        {
            get { return (String)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        private static void Label_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Label");
        }



        /// <summary>
        /// DefaultColor is used only when a decoded record has no color field; a new point from
        /// Create keeps the registered default, Colors.Red, until something sets Color.
        /// </summary>
        public static readonly Color DefaultColor = Color.FromArgb(255, 229, 105, 16);
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color",
            typeof(Color),
            typeof(ChartablePoint),
            new PropertyMetadata(Colors.Red, Color_Changed));
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        private static void Color_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("Color");
        }


        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive",
            typeof(bool),
            typeof(ChartablePoint),
            new PropertyMetadata(true, IsActive_Changed));
        /// <summary>
        /// Defaults to true, the same value the decoder uses when the field is missing.
        /// </summary>
        public bool IsActive
        {
            get { return (bool)(GetValue(IsActiveProperty)); }
            set { SetValue(IsActiveProperty, value); }
        }
        private static void IsActive_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("IsActive");
        }

        /// <summary>
        /// Binds targetProperty one-way to dataPoint.Value through NumericTypeConverter, but only
        /// if the data point's Value passes IsNumeric at the moment of the call. Otherwise no
        /// binding is made, null is returned and the target keeps its current value. The test is
        /// never repeated, so a point that is non-numeric at creation stays unbound for this
        /// object. Callers in this class ignore the returned expression.
        /// </summary>
        private static BindingExpressionBase CreateChartablePointBinding(DataPoint dataPoint,
                                                                         ChartablePoint targetObject,
                                                                         DependencyProperty targetProperty)
        {
            if ((dataPoint != null) && (dataPoint.Value.IsNumeric()))
            {
                Binding binding = new Binding();
                    binding.Source = dataPoint;
                    binding.Path = new PropertyPath("Value"); // Always Value
                    binding.Mode = BindingMode.OneWay;
                    binding.BindsDirectlyToSource = true;
                    // UpdateSourceTrigger governs only writes back to the source, which a OneWay
                    // binding never makes; FallbackValue 0 is used when the binding cannot produce
                    // a value.
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                    binding.FallbackValue = 0d;
                    binding.NotifyOnValidationError = true;
                    binding.ValidatesOnDataErrors = true;
                    binding.ValidatesOnNotifyDataErrors = true;
                    binding.ValidatesOnExceptions = true;
                    binding.Converter = new NumericTypeConverter();
                
                return (BindingOperations.SetBinding(targetObject,
                                                     targetProperty,
                                                     binding));

            }
            
            return (null);
       
        }


        /// <summary>
        /// Stored and encoded but not used for ordering here; the decoder keeps line order and
        /// copies this value as it is.
        /// </summary>
        public static readonly DependencyProperty SortIndexProperty = DependencyProperty.Register(
            "SortIndex",
            typeof(int),
            typeof(ChartablePoint),
            new PropertyMetadata(0, SortIndex_Changed));
        public int SortIndex
        {
            get { return (int)(GetValue(SortIndexProperty)); }
            set { SetValue(SortIndexProperty, value); }
        }
        private static void SortIndex_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ChartablePoint).OnPropertyChanged("SortIndex");
        }

		#endregion

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there is a subscriber and the name is non-empty; every
        /// change callback above calls it.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null) && (!string.IsNullOrEmpty(propertyName)))
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }

        #endregion

        #region

        /// <summary>
        /// Builds a fresh point through Create, so it gets its own DataPoint bindings instead of
        /// sharing this object's, then copies the four user settings. Live values come from the new
        /// bindings, not from this instance.
        /// </summary>
        public IChartablePoint Clone()
        {
            var chartablePoint = ChartablePoint.Create(this.OriginalPointName);
            chartablePoint.Label = this.Label;
            chartablePoint.Color = this.Color;
            chartablePoint.IsActive = this.IsActive;
            chartablePoint.SortIndex = this.SortIndex;

            return (chartablePoint);
        }
        #endregion

        #region

        /// <summary>
        /// Debug text. The doubled braces print a literal '{' and '}', so latitude and longitude
        /// appear as {lat,lon} after the [min,max] range. For example, an unlabelled DataHub point
        /// "X" with value 2.5 starts "X (X): 2.5 [0,0] {0,0} ''".
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                "{0} ({1}): {2} [{3},{4}] {{{5},{6}}} '{7}' {8} {9} {10}",
                OriginalPointName, 
                Id,
                Value,
                Minimum, Maximum,
                Latitude, Longitude, Label, 
                Color,
                IsActive, SortIndex);
        }
        #endregion
    }
}
