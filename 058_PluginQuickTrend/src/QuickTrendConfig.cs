/*
 * XML-serialized settings made up of the list of trend configurations plus the stored panel sizes
 * and window rectangle. CreateUniqueName hands out names QuickTrend1, QuickTrend2 and onward,
 * skipping any already in the list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace Plugin_QuickTrend
{
    //Config class for xml(de)serialization
    [XmlRootAttribute( "QuickTrendConfig" )]
    public class QuickTrendConfig
    {
        /// <summary>
        /// Counter for CreateUniqueName; it starts at 1 in every new instance, deserialized ones
        /// included, and only grows.
        /// </summary>
        [XmlIgnore]
        int uniqueId = 1;
        List<TrendConfiguration> _TrendConfigurations;
        double _LeftPanelWidth, _BottomPanelHeight;

        Rectangle _WindowSize;

        public QuickTrendConfig()
        {
            // A fresh config starts with an empty list rather than null.
            TrendConfigurations = new List<TrendConfiguration> ();
        }

        [XmlElement( "TrendConfigurations" )]
        public List<TrendConfiguration> TrendConfigurations
        {
            get { return _TrendConfigurations; }
            set { _TrendConfigurations = value; }
        }

        [XmlElement( "LeftPanelWidth" )]
        public double LeftPanelWidth
        {
            get { return _LeftPanelWidth; }
            set { _LeftPanelWidth = value; }
        }

        [XmlElement( "BottomPanelHeight" )]
        public double BottomPanelHeight
        {
            get { return _BottomPanelHeight; }
            set { _BottomPanelHeight = value; }
        }

        [XmlElement( "WindowRect" )]
        public Rectangle WindowSize
        {
            get { return _WindowSize; }
            set { _WindowSize = value; }
        }

        public string CreateUniqueName ()
        {
            string target;
            do
            {
                // For example, with QuickTrend1 already present, the first try fails and the next
                // returns QuickTrend2, leaving uniqueId at 3.
                target = "QuickTrend" + uniqueId;
                ++uniqueId;
            } while ( FindConfigurationName( target ) != null );
            return target;
        }

        public TrendConfiguration FindConfigurationName( string name )
        {
            // Exact, case-sensitive match; List.Find returns null when nothing matches.
            return TrendConfigurations.Find( conf=> conf.Name == name );
        }
    }
}
