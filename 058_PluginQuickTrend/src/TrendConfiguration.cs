using System.Xml.Serialization;
using System.Collections.Generic;
using Valrotia;
using System.Drawing;

namespace Plugin_QuickTrend
{    
    /// <summary>
    /// Configuration class that represents a pen on the chart
    /// </summary>
    [XmlRoot("Point")]
    public class PointConfig
    {
        /// <summary>
        /// Reference to the point
        /// </summary>
        [XmlIgnore]
        public MyPoint Point
        {
            // Not saved to XML. A deserialized PointConfig has a null Point until the caller
            // assigns one.
            get
            {
                return this.point;
            }
            set
            {
                this.point = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PointConfig()
            : base()
        {
            // Backing fields are set before the property setters below so that Scale and
            // BufferSize see 1 and 1000 as their old values rather than 0.
            this.scale = 1;
            this.bufferSize = 1000;
            this.pointColor = System.Drawing.Color.Transparent;
            // Point is still null here, so these setters only store values and raise no curve
            // changes. No handlers can be attached yet either.
            this.Scale = 1;
            this.BufferSize = 1000;
            // Goes through ColorConverter, so the name must be one it recognises. The Transparent
            // value set above is replaced immediately.
            this.ColorName = "LawnGreen";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="point">The point to represent</param>
        public PointConfig(MyPoint point)
            : this()
        {
            this.Name = point.Name;
            // Point is assigned after Name and the defaults, so the constructor's setters never
            // touch this point's curve.
            Point = point;
        }

        /// <summary>
        /// Name of the point
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Label override for the pen
        /// </summary>
        [XmlAttribute("Label")]
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
                // Handlers receive the new label, not the previous one. The event fires even when
                // the value is unchanged.
                if (this.LabelChanged != null)
                    LabelChanged(this.point, label);
            }
        }
        [XmlIgnore]
        private MyPoint point;
        private string label;

        /// <summary>
        /// Whether to use the square path for drawing
        /// </summary>
        [XmlAttribute("IsSquare")]
        public bool IsSquare
        {
            get
            {
                return this.isSquare;
            }
            set
            {
                // The handler receives the previous flag. It fires on every assignment, including
                // one that does not change the value.
                bool c = this.isSquare;
                this.isSquare = value;
                if (this.SquareChanged != null)
                    SquareChanged(this.point, c);
            }
        }
        private bool isSquare;

        /// <summary>
        /// Whether to extend the last plotted value
        /// </summary>
        [XmlAttribute("IsExtend")]
        public bool IsExtend
        {
            get
            {
                return this.isExtend;
            }
            set
            {
                // The handler receives the previous flag. It fires on every assignment, including
                // one that does not change the value.
                bool c = this.isExtend;
                this.isExtend = value;
                if (this.ExtendChanged != null)
                    ExtendChanged(this.point, c);
            }
        }
        private bool isExtend;

        /// <summary>
        /// The color of the pen
        /// </summary>
        [XmlAttribute("Color")]
        public string ColorName
        {
            // This is the XML form of PointColor. Named colours round-trip by name, such as
            // "LawnGreen". Other colours are written in the converter's component form.
            get
            {
                System.Drawing.ColorConverter converter = new ColorConverter();
                return converter.ConvertToString(this.PointColor);
            }
            set
            {
                System.Drawing.ColorConverter converter = new ColorConverter();
                // A missing attribute (null) becomes Black. Any other string is parsed by
                // ColorConverter, and the result goes through PointColor so that ColorChanged
                // fires.
                this.PointColor = (value == null ? System.Drawing.Color.Black : (Color)converter.ConvertFromString(value));
            }
        }

        /// <summary>
        /// Whether this point config item is currently selected
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Only a real change raises SelectChanged, unlike the other flags. Setting true
                // twice notifies once.
                if (this.isSelected != value)
                {
                    bool c = this.isSelected;
                    this.isSelected = value;
                    if (this.SelectChanged != null)
                        SelectChanged(this.point, c);
                }
            }
        }
        private bool isSelected;

        /// <summary>
        /// Occurs when the selected state changes
        /// </summary>
        public event OnSelectChange SelectChanged;

        /// <summary>
        /// Occurs when the extend flag changes
        /// </summary>
        public event OnSelectChange ExtendChanged;

        /// <summary>
        /// Occurs when the square flag changes
        /// </summary>
        public event OnSelectChange SquareChanged;

        /// <summary>
        /// Occurs when the scale factor changes
        /// </summary>
        public event OnSelectChange ScaleChanged;

        /// <summary>
        /// Occurs when the offset factor changes
        /// </summary>
        public event OnSelectChange OffsetChanged;

        /// <summary>
        /// Occurs when the buffer size changes
        /// </summary>
        public event OnSelectChange BufferSizeChanged;

        /// <summary>
        /// Occurs when the label changes
        /// </summary>
        public event OnSelectChange LabelChanged;
        
        /// <summary>
        /// Occurs when the color changes
        /// </summary>
        public event OnSelectChange ColorChanged;

        /// <summary>
        /// A change in selected state change delegate
        /// </summary>
        /// <param name="item">The point configuration</param>
        /// <param name="old">The old value</param>
        public delegate void OnSelectChange(MyPoint item, object old);

        /// <summary>
        /// The offset value
        /// </summary>
        [XmlAttribute("Offset")]
        public double Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                // The curve is shifted from the old offset to the new one before the field is
                // updated. ShiftCurveOffset therefore gets both values, for example moving from 0
                // to 5 adds 5.
                double old = this.offset;
                // With no point attached, for example during XML load, only the stored value
                // changes.
                if (this.Point != null)
                    this.Point.ShiftCurveOffset(old, value);
                this.offset = value;
                if (this.OffsetChanged != null)
                    OffsetChanged(this.point, old);
            }
        }
        private double offset;

        /// <summary>
        /// The scale value
        /// </summary>
        [XmlAttribute("Scale")]
        public double Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                // Existing curve values are rescaled from the old factor to the new one before the
                // field changes. For example, going from 1 to 2 doubles the plotted values.
                double old = this.scale;
                if (this.Point != null)
                    this.Point.ScaleCurveValues(old, value);
                this.scale = value;
                if (this.ScaleChanged != null)
                    ScaleChanged(this.point, old);
            }
        }
        private double scale;

        /// <summary>
        /// The buffer size
        /// </summary>
        [XmlAttribute("BufferSize")]
        public int BufferSize
        {
            get
            {
                return this.bufferSize;
            }
            set
            {
                // Zero or negative sizes are silently ignored. The old size stays and no event is
                // raised.
                if (value > 0)
                {
                    int old = this.bufferSize;
                    this.bufferSize = value;
                    if (this.BufferSizeChanged != null)
                        BufferSizeChanged(this.point, old);
                }
            }
        }
        private int bufferSize;

        /// <summary>
        /// The pen color
        /// </summary>
        [XmlIgnore]
        public Color PointColor
        {
            get
            {
                return this.pointColor;
            }
            set
            {
                this.pointColor = value;
                // ColorChanged passes the new colour as its second argument.
                if (this.ColorChanged != null)
                    ColorChanged(this.point, this.pointColor);
            }
        }
        private System.Drawing.Color pointColor;

        /// <summary>
        /// The pen label
        /// </summary>
        [XmlIgnore]
        public string LabelName
        {
            get
            {
                // An explicit label takes precedence over the point's ShortName. This requires
                // Point to be set whenever no label is stored.
                if (this.label != null)
                    return this.label;
                return this.Point.ShortName;
            }
        }
    }

    /// <summary>
    /// Configuration for a trend chart
    /// </summary>
    [XmlRoot("TrendConfiguration")]
    public class TrendConfiguration
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TrendConfiguration()
            : base()
        {
            // Defaults: a 60 s window refreshed every 100 ms gives 600 updates per window. Major X
            // ticks every 10 s give 6 divisions, each split into 5 minor ticks of 2 s. The Y range
            // 0 to 100 with major 20 and minor 5 gives 5 major divisions.
            this.Points = new List<PointConfig>();
            this.Title = "Quick Trend";
            this.XLabel = "Time (s)";
            this.YLabel = "Value";
            this.TimeSpanSecs = 60;
            this.UpdateRateMs = 100;
            // The tick spacings are in seconds, in the same unit as TimeSpanSecs, while
            // UpdateRateMs is in milliseconds.
            this.XMajorTickSecs = 10;
            this.XMinorTickSecs = 2;
            this.YMajorTick = 20;
            this.YMinorTick = 5;
            this.YMin = 0;
            this.YMax = 100;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the configuration</param>
        public TrendConfiguration(string name)
            : this()
        {
            // Name is the only value this constructor changes. All other settings keep the
            // defaults from the parameterless constructor.
            this.Name = name;
        }

        /// <summary>
        /// The name of the configuration
        /// </summary>
        [XmlAttribute("Name")]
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
        private string name;

        /// <summary>
        /// Observed points and their pen configurations
        /// </summary>
        [XmlElement("Points")]
        public List<PointConfig> Points
        {
            get
            {
                return points;
            }
            set
            {
                // The list is replaced, not copied. A null assignment leaves Points null.
                points = value;
            }
        }
        private List<PointConfig> points;

        /// <summary>
        /// The Y-axis minimum value
        /// </summary>
        [XmlAttribute("YMin")]
        public double YMin
        {
            get
            {
                return this.yMin;
            }
            set
            {
                // No check keeps YMin below YMax. Both are stored as given.
                this.yMin = value;
            }
        }
        private double yMin;

        /// <summary>
        /// The Y-axis maximum value
        /// </summary>
        [XmlAttribute("YMax")]
        public double YMax
        {
            get
            {
                return this.yMax;
            }
            set
            {
                this.yMax = value;
            }
        }
        private double yMax;

        /// <summary>
        /// The number of seconds of time to show on the X-axis
        /// </summary>
        [XmlAttribute("TimeSpanSecs")]
        public double TimeSpanSecs
        {
            get
            {
                return this.timeSpanSecs;
            }
            set
            {
                this.timeSpanSecs = value;
            }
        }
        private double timeSpanSecs;

        /// <summary>
        /// The chart title
        /// </summary>
        [XmlElement("Title")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        private string title;

        /// <summary>
        /// The chart X label
        /// </summary>
        [XmlElement("XLabel")]
        public string XLabel
        {
            get
            {
                return this.xLabel;
            }
            set
            {
                this.xLabel = value;
            }
        }
        private string xLabel;

        /// <summary>
        /// The chart Y label
        /// </summary>
        [XmlElement("YLabel")]
        public string YLabel
        {
            get
            {
                return this.yLabel;
            }
            set
            {
                this.yLabel = value;
            }
        }
        private string yLabel;

        /// <summary>
        /// The update rate in ms
        /// </summary>
        [XmlAttribute("UpdateRateMs")]
        public double UpdateRateMs
        {
            get
            {
                return this.updateRateMs;
            }
            set
            {
                this.updateRateMs = value;
            }
        }
        private double updateRateMs;

        /// <summary>
        /// The Major X ticking value
        /// </summary>
        [XmlAttribute("XMajorTickSecs")]
        public double XMajorTickSecs
        {
            get
            {
                return this.xMajorTickSecs;
            }
            set
            {
                this.xMajorTickSecs = value;
            }
        }
        private double xMajorTickSecs;

        /// <summary>
        /// The Minor X ticking value
        /// </summary>
        [XmlAttribute("XMinorTickSecs")]
        public double XMinorTickSecs
        {
            get
            {
                return this.xMinorTickSecs;
            }
            set
            {
                this.xMinorTickSecs = value;
            }
        }
        private double xMinorTickSecs;

        /// <summary>
        /// The Major Y ticking value
        /// </summary>
        [XmlAttribute("YMajorTick")]
        public double YMajorTick
        {
            get
            {
                return this.yMajorTick;
            }
            set
            {
                this.yMajorTick = value;
            }
        }
        private double yMajorTick;

        /// <summary>
        /// The Minor Y ticking value
        /// </summary>
        [XmlAttribute("YMinorTick")]
        public double YMinorTick
        {
            get
            {
                return this.yMinorTick;
            }
            set
            {
                this.yMinorTick = value;
            }
        }
        private double yMinorTick;
    }
}
