/*
 * Holds one map pushpin: an id, a latitude/longitude/altitude position, and display settings such
 * as color, tooltip, image, and selection and visibility flags. Every constructor chains down to
 * the ten-argument one, filling in defaults (altitude 0, DefaultColor, selected and visible true,
 * no image). Each item serializes to one tab-separated line, and a list serializes to
 * newline-separated lines. Decoding tolerates missing trailing fields and drops lines that fail to
 * parse.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text;


using Valrotia.DataHubWebView;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Controls
{
    [Scripting.SSharp.Runtime.Promote(true)]
    public partial class PushpinItem
    {
        /// <summary>
        /// Fully opaque color used when a constructor is given none and when an encoded line has no
        /// color field.
        /// </summary>
        public static readonly Color DefaultColor = Color.FromArgb(0xFF, 0xE5, 0x69, 0x10);

        public string Id 
        { 
            get; 
            set; 
        }
        
        public double Latitude 
        { 
            get; 
            set; 
        }
        
        public double Longitude 
        { 
            get; 
            set; 
        }
        
        public double Altitude 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gives a null id at position 0,0 with the default color, selected and visible.
        /// </summary>
        public PushpinItem() : this(null, 0, 0)
        {}

        public PushpinItem(string id, double latitude, double longitude) : this(id, latitude, longitude, DefaultColor)
        { }

        public PushpinItem(string id, double latitude, double longitude, Color color) : this(id, latitude, longitude, 0.0, null, color, true, true)
        { }

        public PushpinItem(string id, double latitude, double longitude, string tooltip, Color color) : this(id, latitude, longitude, 0.0, tooltip, color, true, true)
        { }

        public PushpinItem(string id, double latitude, double longitude, string tooltip, Color color, string imageSource, bool embedImageInPushpin = false) : this(id, latitude, longitude, 0.0, tooltip, color, true, true, imageSource, embedImageInPushpin)
        { }

        public PushpinItem(string id, double latitude, double longitude, double altitude, string tooltip, Color color, bool selected, bool visible)
            : this(id, latitude, longitude, altitude, tooltip, color, selected, visible, null, false)
        {
        }

        /// <summary>
        /// Writes Id, the point in braces, ToolTip, Color, Selected and Visible separated by tabs,
        /// e.g. "p1\t{47.5,8.25,0}\tHome\t...\tTrue\tTrue"; ImageSource, EmbedImageInPushpin and
        /// Owner are not written. Numbers are formatted in the current culture, which Double.Parse
        /// also uses when reading them back.
        /// </summary>
        public string ToEncodedString()
        {
            return String.Format("{0}\t{{{1},{2},{3}}}\t{4}\t{5}\t{6}\t{7}",
                       Id, Latitude, Longitude, Altitude, ToolTip, Color, Selected, Visible); 
        }

        public static PushpinItem FromEncodedString(string encodedString)
        {
            try
            {
                string id = null;
                double latitude = 0.0;
                double longitude = 0.0;
                double altitude = 0.0;
                string tooltip = String.Empty;
                Color color = DefaultColor;
                bool selected = true;
                bool visible = true;

                // Splitting keeps empty fields so that field positions stay fixed; a line with
                // fewer fields leaves the later values at the defaults set above.
                string[] args = encodedString.Split(new string[] { "\t" }, StringSplitOptions.None);
                if (args.Length > 0)
                id = args[0];
                if (args.Length > 1)
                {
                    // Braces are stripped, then the point is split on commas into latitude,
                    // longitude and altitude; an empty or non-numeric part makes Double.Parse
                    // throw, and the catch then returns null.
                    string[] point = args[1].Replace("{", String.Empty).Replace("}", String.Empty).Split(new string[] { "," }, StringSplitOptions.None);
                    if (point.Length > 0)
                        latitude = Double.Parse(point[0]);
                    if (point.Length > 1)
                        longitude = Double.Parse(point[1]);
                    if (point.Length > 2)
                        altitude = Double.Parse(point[2]);
                }
                if (args.Length > 2)
                    tooltip = args[2];
                if (args.Length > 3)
                    color = Valrotia.DataHubWebView.ColorHelper.GetColorDetail(args[3]).Color;
                // TryParse writes false when it fails, so a field such as "yes" clears the flag
                // instead of keeping the default true.
                if (args.Length > 4)
                    Boolean.TryParse(args[4], out selected);
                if (args.Length > 5)
                    Boolean.TryParse(args[5], out visible);

                return new PushpinItem(id, latitude, longitude, altitude, tooltip, color, selected, visible); 
            }
            catch
            {
                // Any failure, including a null input or an exception from ColorHelper, yields
                // null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Joins the encoded items with "\n" and adds no trailing newline; an empty collection
        /// gives an empty string.
        /// </summary>
        public static string EncodePushpins(Collection<PushpinItem> pushpins)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PushpinItem pushpin in pushpins)
            {
                if (sb.Length > 0)
                    sb.Append("\n");
                sb.Append(pushpin.ToEncodedString());
            }
            return sb.ToString();
        }

        public static ObservableCollection<PushpinItem> DecodePushpins(string encodedString)
        {
            ObservableCollection<PushpinItem> result = new ObservableCollection<PushpinItem>();
            if (!string.IsNullOrEmpty(encodedString))
            {
                // Blank lines are skipped, and lines that FromEncodedString rejects are left out,
                // so the result can hold fewer items than the text has lines; null or empty input
                // gives an empty collection.
                foreach (string encodedPushpin in encodedString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    PushpinItem pushpin = FromEncodedString(encodedPushpin);
                    if (pushpin != null)
                        result.Add(pushpin);
                }
            }
            return result;
        }

        public bool Visible 
        { 
            get; 
            set; 
        }
        
        public bool Selected 
        { 
            get; 
            set; 
        }
        
        public Color Color 
        { 
            get; 
            set; 
        }

        public string ToolTip 
        { 
            get; 
            set; 
        }
        
        public string ImageSource 
        { 
            get; 
            set; 
        }
        
        public bool EmbedImageInPushpin 
        { 
            get; 
            set; 
        }
        
        public object Owner 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Copies only the eight encoded values; the clone gets a null ImageSource,
        /// EmbedImageInPushpin set to false and a null Owner.
        /// </summary>
        public PushpinItem Clone()
        {
            return new PushpinItem(Id, Latitude, Longitude, Altitude, ToolTip, Color, Selected, Visible);
        }

        /// <summary>
        /// Shorter than ToEncodedString, with no color or flags and the tooltip in quotes, e.g. "p1
        /// {47.5,8.25,0} 'Home'".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {{{1},{2},{3}}} '{4}'", Id, Latitude, Longitude, Altitude, ToolTip);
        }

        public PushpinItem(string id, double latitude, double longitude, double altitude,string tooltip, Color color, bool selected, bool visible, string imageSource, bool embedImageInPushpin = false)
        {
            Id = id;
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            ToolTip = tooltip;
            Color = color;
            Visible = visible;
            Selected = selected;
            ImageSource = imageSource;
            EmbedImageInPushpin = embedImageInPushpin;
        }
    }
}
