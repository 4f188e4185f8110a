using System;
using System.ComponentModel;

namespace RemoteConfig.Extras
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubAPI;

    public class QualityOptions : ObservableCollection<QualityOption>
    {
        public QualityOptions ( )
        {
            Add ( new QualityOption ( "Bad", PointQuality.Bad ) );
            Add ( new QualityOption ( "Comm Failure", PointQuality.CommFailure ) );
            Add ( new QualityOption ( "Config Error", PointQuality.ConfigError ) );
            Add ( new QualityOption ( "Device Failure", PointQuality.DeviceFailure ) );
            Add ( new QualityOption ( "EGU Exceeded", PointQuality.EguExceeded ) );
            Add ( new QualityOption ( "Good", PointQuality.Good ) );
            Add ( new QualityOption ( "Initializing", PointQuality.Initializing ) );
            Add ( new QualityOption ( "Last Known", PointQuality.LastKnown ) );
            Add ( new QualityOption ( "Last Usable", PointQuality.LastUsable ) );
            Add ( new QualityOption ( "Local Override", PointQuality.LocalOverride ) );
            Add ( new QualityOption ( "Not Connected", PointQuality.NotConnected ) );
            Add ( new QualityOption ( "Out of Service", PointQuality.OutOfService ) );
            Add ( new QualityOption ( "Sensor Calibration", PointQuality.SensorCal ) );
            Add ( new QualityOption ( "Sensor Failure", PointQuality.SensorFailure ) );
            Add ( new QualityOption ( "Sub Normal", PointQuality.SubNormal ) );
            Add ( new QualityOption ( "Uncertain", PointQuality.Uncertain ) );
        }

        public void MoveToTop ( PointQuality quality )
        {
            var pq = this.FirstOrDefault ( qo => qo.Quality == (int)quality );
            if ( pq != null ) {
                Remove ( pq );
                Insert ( 0, pq );
            }
        }
    }

    public class QualityOption : INotifyPropertyChanged
    {
        private string name;
        private int quality;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return name; }
            set
            {
                if ( !string.Equals ( name, value, StringComparison.Ordinal ) ) {
                    name = value;
                    OnPropertyChanged ( "Name" );
                }
            }
        }

        public int Quality
        {
            get { return quality; }
            set
            {
                if ( quality != value ) {
                    quality = value;
                    OnPropertyChanged ( "Quality" );
                }
            }
        }

        public QualityOption ( string name, PointQuality quality )
        {
            Name = name;
            Quality = (int)quality;
        }

        public virtual void OnPropertyChanged ( string propertyName )
        {
            var handler = PropertyChanged;
            if ( handler != null ) {
                handler ( this, new PropertyChangedEventArgs ( propertyName ) );
            }
        }
    }
}
