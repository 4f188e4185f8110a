/*
 * Supplies the list of point-quality choices shown to the user, each pairing a display name with
 * the integer value of a PointQuality. QualityOptions fills itself with a fixed set of sixteen
 * entries in alphabetical order. MoveToTop lets a caller put one chosen quality first.
 * QualityOption raises PropertyChanged only when a value actually changes, so bound views refresh
 * only on real edits.
 */
using System;
using System.ComponentModel;

namespace RemoteConfig.Extras
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubAPI;

    /// <summary>
    /// Each new instance holds its own fresh set of option objects, so instances never share
    /// entries.
    /// </summary>
    public class QualityOptions : ObservableCollection<QualityOption>
    {
        public QualityOptions ( )
        {
            Add ( new QualityOption ( "Bad", PointQuality.BAD ) );
            Add ( new QualityOption ( "Comm Failure", PointQuality.COMM_FAILURE ) );
            Add ( new QualityOption ( "Config Error", PointQuality.CONFIG_ERROR ) );
            Add ( new QualityOption ( "Device Failure", PointQuality.DEVICE_FAILURE ) );
            Add ( new QualityOption ( "EGU Exceeded", PointQuality.EGU_EXCEEDED ) );
            Add ( new QualityOption ( "Good", PointQuality.GOOD ) );
            Add ( new QualityOption ( "Initializing", PointQuality.INITIALIZING ) );
            Add ( new QualityOption ( "Last Known", PointQuality.LAST_KNOWN ) );
            Add ( new QualityOption ( "Last Usable", PointQuality.LAST_USABLE ) );
            Add ( new QualityOption ( "Local Override", PointQuality.LOCAL_OVERRIDE ) );
            Add ( new QualityOption ( "Not Connected", PointQuality.NOT_CONNECTED ) );
            Add ( new QualityOption ( "Out of Service", PointQuality.OUT_OF_SERVICE ) );
            Add ( new QualityOption ( "Sensor Calibration", PointQuality.SENSOR_CAL ) );
            Add ( new QualityOption ( "Sensor Failure", PointQuality.SENSOR_FAILURE ) );
            Add ( new QualityOption ( "Sub Normal", PointQuality.SUB_NORMAL ) );
            Add ( new QualityOption ( "Uncertain", PointQuality.UNCERTAIN ) );
        }

        /// <summary>
        /// Matching compares the stored int with the cast enum value. A quality that is not in the
        /// list leaves the order unchanged. Moving an entry raises a Remove notice and then an Add
        /// notice, not a single Move.
        /// </summary>
        public void MoveToTop ( PointQuality quality )
        {
            var pq = this.FirstOrDefault ( qo => qo.Quality == (int)quality );
            if ( pq != null ) {
                Remove ( pq );
                Insert ( 0, pq );
            }
        }
    }

    /// <summary>
    /// Stores the quality as an int, so it compares directly with casts of PointQuality.
    /// </summary>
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
                // An ordinal comparison means a change in letter case alone still counts as a
                // change and raises the event.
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

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        public virtual void OnPropertyChanged ( string propertyName )
        {
            var handler = PropertyChanged;
            if ( handler != null ) {
                handler ( this, new PropertyChangedEventArgs ( propertyName ) );
            }
        }
    }
}
