/*
 * Converts between gauge values, angles in degrees and screen points for an elliptical gauge set
 * up by Initialize. Values map linearly to the ellipse's parametric angle, where x = rx·cos and y
 * = ry·sin; the RadialAngle methods convert that angle to the point's true direction. Screen Y
 * grows downward, so every point conversion subtracts the sine term. ValueFromPoint passes
 * RadialAngleFromPoint into ValueFromAngle, and the limited variant clamps the result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// The base returns 0 from both point-to-value methods until a derived class overrides them.
    /// </summary>
    public class GaugeTransforms
    {
        /// <summary>
        /// Value span, with X at the start of the sweep and Y at its end; Y may be below X.
        /// </summary>
        protected Point m_ValueRange;

        protected Point m_Origin;

        public virtual double ValueFromPoint( Point p )
        => 0;
        
        public virtual double ValueFromPointLimited( Point p )
        => 0;

        public bool ApproxEqual( double a, double b )
        {
            if ( a == b )
                return true;
            // Judged relative to the span: with span 0 to 100, 50 and 50.005 differ by 0.00005 of
            // it and count as equal.
            var range = Math.Abs( ( a - b ) / ( m_ValueRange.Y - m_ValueRange.X ) ) < 0.0001;
            return range;
        }
    }

    public class CircularGaugeTransforms: GaugeTransforms
    {
        /// <summary>
        /// X is the start and Y the end angle in degrees; after Initialize Y is never below X.
        /// </summary>
        private Point m_AngleRange; //XY from OK on 0-360 scale
        private Point m_Radius; //XYradius of circular guage

        public void Initialize( Point anglerange, Point valuerange, Point origin, Point radius )
        {
            m_ValueRange = valuerange;
            m_AngleRange = anglerange;
            m_Origin = origin;
            m_Radius = radius;

            // Keeps the sweep positive: (300, 60) becomes (300, 420), a 120-degree sweep through
            // zero.
            while ( m_AngleRange.Y < m_AngleRange.X )
            {
                m_AngleRange.Y += 360.0; //deal with once around zero
            }
        }

        /// <summary>
        /// -30 gives 330 and 725 gives 5, while exactly 360 stays 360.
        /// </summary>
        public double Normalize( double angle )
        {
            while ( angle < 0.0 )
            {
                angle += 360.0; //deal with once around zero
            }
            while ( angle > 360.0 )
            {
                angle -= 360.0; //if mutiple value ranges
            }
            return angle;
        }

        public Point PointFromRadialAngle( double angle, Point radius )
        {
            double radians = ( angle / 180.0 ) * Math.PI; 
            double X = radius.X * Math.Cos( radians ) + m_Origin.X; 
            // Minus because screen Y grows downward: angle 90, radius (50,50), origin (100,100)
            // gives (100,50).
            double Y =  m_Origin.Y - radius.Y * Math.Sin( radians );
            var p = new Point( X, Y );
            return p;
        }

        /// <summary>
        /// Takes the ellipse point at this parametric angle and moves it lengthadjust further along
        /// the line from the origin, inward when negative.
        /// </summary>
        public Point PointFromRadialAngle( double angle, double lengthadjust )
        {
            double x, y;
            double radians;
            double t;

            radians = ( angle / 180.0 ) * Math.PI;
            x = m_Radius.X * Math.Cos( radians );
            y = m_Radius.Y * Math.Sin( radians );

            // t is the point's true direction, which equals angle only when the radii match.
            t = Math.Atan2( y, x );
            x = m_Origin.X + ( x + lengthadjust * Math.Cos( t ) );
            y = m_Origin.Y - ( y + lengthadjust * Math.Sin( t ) );

            var p = new Point( x, y );
            return p;
        }
        public Point PointFromRadialAngle( double angle )
        {
            return PointFromRadialAngle( angle, m_Radius );
        }

        public double ValueFromAngle( double angle )
        {
            var startangle = Normalize( m_AngleRange.X );
            // End is shifted by the same amount as the start, keeping the sweep length.
            var endangle = m_AngleRange.Y + ( startangle - m_AngleRange.X ); //shifted along with the start
            var gapangle = 360.0 - ( endangle - startangle ); //part of the circle outside the range

            double value = 0;

            // The gap is split in the middle: for sweep (300,420) the gap is 240 and the threshold
            // 180, so 30 becomes 390 and gives 0.75 of the span, 200 clamps to the start value and
            // 170 becomes 530 and clamps to the end value.
            while ( angle < startangle - gapangle / 2.0 )
                angle += 360.0; //wrapped round zero

            if ( angle >= startangle )
            {
                if ( angle <= endangle ) //inside the range
                {
                    value = ( angle - startangle ) /
                            ( endangle - startangle ) *
                            ( m_ValueRange.Y - m_ValueRange.X ) +
                            m_ValueRange.X;
                    return value;
                }
            }

            if ( angle < startangle )
                value = m_ValueRange.X; //before start
            else
                value = m_ValueRange.Y; //after end

            return value;
        }

        //converts guage value to angle for Arc element
        public double AngleFromValue( double value )
        {
            // Unclamped and not normalised: span 0 to 100 over (300,420) maps 75 to 390 and 150 to
            // 480.
            return ( value - m_ValueRange.X ) /
             ( m_ValueRange.Y - m_ValueRange.X ) *
             ( m_AngleRange.Y - m_AngleRange.X ) +
             m_AngleRange.X;
        }

        //returns radial angle from angle 
        public double RadialAngleFromAngle( double angle )
        {
            // Result is in -180 to 180; radii (100,50) turn 45 into about 26.57.
            var radians = ( angle / 180.0 ) * Math.PI;

            var y = Math.Sin( radians ) * m_Radius.Y;
            var x = Math.Cos( radians ) * m_Radius.X;

            var value = Math.Atan2( y, x ) / ( Math.PI ) * 180;
            return value;
        }

        //gets Radial angle from guage value
        public double RadialAngleFromValue( double value )
        {
            var angle = AngleFromValue( value );
            double radialangle = RadialAngleFromAngle( angle );
            return radialangle;
        }

        //gets radial angle from a point in guage field
        public double RadialAngleFromPoint( Point p )
        {
            double diffx = p.X - m_Origin.X;
            double diffy = m_Origin.Y - p.Y;

            // Dividing by the radii undoes the ellipse stretch, so the result is the parametric
            // angle ValueFromAngle expects.
            diffx /= m_Radius.X;
            double value = Math.Atan2( diffy / m_Radius.Y, diffx ) * 180 / Math.PI;
            return value;
        }

        //gets angle from a point in guage field
        public double AngleFromPoint( Point p )
        {
            // Ignores the radii, giving the plain direction from the origin.
            double diffx = p.X - m_Origin.X;
            double diffy = m_Origin.Y - p.Y;

            double value = Math.Atan2( diffy, diffx ) * 180 / Math.PI;
            return value;
        }

        public bool IsLargeArc()
        {
            double start = m_AngleRange.X;
            // Needs Initialize to have made Y at least X; (300,420) gives 120, so false.
            bool islarge = ( m_AngleRange.Y - start ) > 180;
            return islarge;
        }

        public override double ValueFromPoint( Point p )
        {
            var angle = RadialAngleFromPoint( p );
            double value = ValueFromAngle( angle ); 
            return value;
        }

        public override double ValueFromPointLimited( Point p )
        {
            double newvalue;
            double value = ValueFromPoint( p );
            // Min and max let the clamp work for ascending and descending spans.
            double minval = Math.Min(m_ValueRange.X, m_ValueRange.Y);
            double maxval = Math.Max(m_ValueRange.X, m_ValueRange.Y);

            if ( value < minval )
                newvalue = minval;
            else
                if ( value > maxval )
                newvalue = maxval;
            else
                newvalue = value;
                
            
            return newvalue;
        }

        /// <summary>
        /// Takes radians, unlike the methods above. Under the row-vector convention of the WPF
        /// Matrix it maps (1,0) to (cos, -sin), turning counterclockwise on a Y-down screen.
        /// </summary>
        public Matrix RotationMatrix(double angle)
        {
            var sin = Math.Sin(angle);
            var cos = Math.Cos(angle);
            return new Matrix
            {
                M11 = cos,
                M12 = -sin,
                M21 = sin,
                M22 = cos
            };
        }

        public Matrix ScaleMatrix(double x, double y)
        {
            return new Matrix
            {
                M11 = x,
                M22 = y
            };
        }

        /// <summary>
        /// Row-vector product: mapping a point through the result equals mapping it through A, then
        /// through B.
        /// </summary>
        public Matrix MatMult(Matrix A, Matrix B)
        {
            return new Matrix
            {
                M11 = A.M11 * B.M11 + A.M12 * B.M21,
                M12 = A.M11 * B.M12 + A.M12 * B.M22,
                M21 = A.M21 * B.M11 + A.M22 * B.M21,
                M22 = A.M21 * B.M12 + A.M22 * B.M22,

                OffsetX = B.M11 * A.OffsetX + B.M21 * A.OffsetY + B.OffsetX,
                OffsetY = B.M12 * A.OffsetX + B.M22 * A.OffsetY + B.OffsetY
            };
        }
    }
}
