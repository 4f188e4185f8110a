/*
 * XML-serializable settings records: a named connection configuration built on ConfigurationBase,
 * plus key/value records for window settings, splitter positions and grid column states.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig
{
    [XmlRoot()]
    public class ConnectionConfiguration : ConfigurationBase
    {

        public ConnectionConfiguration( ) : base( )
        {
            SetDefaults();

            IsHost = true;
            
        }

        /// <summary>
        /// When other is given, every field is copied through CopyFrom and the copy is then marked
        /// as host; with a null other, only the name is set and IsHost is not touched here.
        /// </summary>
        public ConnectionConfiguration( string name, ConfigurationBase other ) : base( )
        {
            if( other != null )
            {
                CopyFrom( other );

            IsHost = true;
                
            }
            Name = name;
        }

        /// <summary>
        /// Clears only the password; all other settings are kept.
        /// </summary>
        public void Reset( )
        {
            Password = "";
        }

        public override ConfigurationBase SetDefaults()
        {
 	        base.SetDefaults();

            // Returns this so calls can be chained.
            return this;
        }

        public override ConfigurationBase Copy()
        {
            // The default constructor first applies defaults and IsHost; CopyFrom then overwrites
            // them from this instance.
            ConnectionConfiguration c = new ConnectionConfiguration( );

            c.CopyFrom( this );

            return c;
        }
    }

    [XmlRoot()]
    public class WindowSetting
    {
        [XmlElement()]
        public string Key       { get; set; }

        [XmlElement()]
        public string Value     { get; set; }

    }

    [XmlRoot()]
    public class SplitterSetting
    {
        [XmlElement()]
        public string Key       { get; set; }

        [XmlElement()]
        public double Position  { get; set; }

    }

    [XmlRoot()]
    public class GridColumnSetting
    {
        [XmlElement()]
        public string Key       { get; set; }

        [XmlElement()]
        public Extras.GridColumnState State { get; set; }

    }

}
