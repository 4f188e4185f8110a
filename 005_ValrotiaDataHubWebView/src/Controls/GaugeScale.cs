/*
 * Draws a round or arc-shaped gauge as children of one Canvas built on first load: a face outline,
 * a scale arc with major and minor ticks, value labels and a rotating needle. Gauge shapes are
 * described in a y-up viewport space, where angles in degrees map to points through OuterRadius
 * and TickRadius. One matrix on the face outline's geometry turns those points into pixels at
 * NominalSize, and every tick, label and needle transform is derived from it. After the build,
 * size changes rebuild nothing: the whole Canvas is scaled, and centered when KeepAspectRatio is
 * set, by a render transform. Position maps linearly from ValueRange into AngleRange to turn the
 * needle, and ValueAtPoint runs that mapping backwards from a pointer position for mouse editing.
 */
namespace Valrotia.DataHubWebView.Controls {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Valrotia.Helper;

    /// <summary>
    /// Derives from ContentControl but fills its Content itself on first load with a Canvas that
    /// holds every drawn part, so any Content set beforehand is replaced at that point.
    /// </summary>
    public class GaugeScale : ContentControl {
        /// <summary>
        /// Only wires events; nothing is drawn until Loaded fires.
        /// </summary>
        public GaugeScale()
        {
            // Loaded runs the single full build; SizeChanged only rescales what that build
            // produced and does nothing until it has run.
            Loaded += GaugeScale_Loaded;
            SizeChanged += GaugeScale_SizeChanged;
            LayoutUpdated += GaugeScale_LayoutUpdated;
        }

        private static int Ident=0;
        #region MajorTick
        public static readonly DependencyProperty MajorTickProperty =
            DependencyProperty.Register("MajorTick", typeof(GaugeTick), typeof(GaugeScale), null);
        public GaugeTick MajorTick {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeTick)GetValue(MajorTickProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(MajorTickProperty, value); }
        }
        #endregion MajorTick#
	#region MinorTick
        public static readonly DependencyProperty MinorTickProperty =
            DependencyProperty.Register("MinorTick", typeof(GaugeTick), typeof(GaugeScale), null);
        public GaugeTick MinorTick {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeTick)GetValue(MinorTickProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(MinorTickProperty, value); }
        }
        #endregion MinorTick
        #region Label
        /// <summary>
        /// Template for value labels: each label is a new GaugeLabel with this one's Style, and
        /// this instance is put in the Canvas collapsed only so that its template gets applied.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(GaugeLabel), typeof(GaugeScale), null);
        public GaugeLabel Label {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeLabel)GetValue(LabelProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(LabelProperty, value); }
        }
        #endregion Label
//More Label
        public static readonly DependencyProperty LabelOffsetProperty =
            DependencyProperty.Register("LabelOffset", typeof(double), typeof(GaugeScale), new PropertyMetadata(5.0));
        /// <summary>
        /// Gap in nominal pixels between the longest outward tick and a label placed Outside, or
        /// between the deepest inward tick and a label placed Inside; RecomputeTicks converts it to
        /// viewport units through NominalSize.Width and Viewport.Width, and applies it only when
        /// TickScaleLine is set.
        /// </summary>
        public double LabelOffset {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(LabelOffsetProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(LabelOffsetProperty, value); }
        }
        /// <summary>
        /// Format string passed to double.ToString for each label value; the default "0" shows a
        /// whole number, so 12.7 appears as 13.
        /// </summary>
        public static readonly DependencyProperty LabelFormatProperty =
            DependencyProperty.Register("LabelFormat", typeof(string), typeof(GaugeScale), new PropertyMetadata("0"));
        public string LabelFormat {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (string)GetValue(LabelFormatProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(LabelFormatProperty, value); }
        }
//More Label
//Needle
        public static readonly DependencyProperty NeedleProperty =
            DependencyProperty.Register("Needle", typeof(GaugeNeedle), typeof(GaugeScale), null);
        /// <summary>
        /// Element drawn as the pointer: its local origin is the pivot, placed on the viewport
        /// origin, and its local +x axis is turned toward the angle of Position.
        /// </summary>
        public GaugeNeedle Needle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeNeedle)GetValue(NeedleProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The old needle is read before SetValue so it can be taken out of the Canvas;
                // otherwise both needles would stay drawn.
                GaugeNeedle old = Needle;
                this.SetValue(NeedleProperty, value);
                // m_Outline is only non-null once the full build has run; before that the new
                // needle is just stored and the build picks it up.
                if (m_Outline != null) {
                    if (old != null) m_TopLevelPanel.Children.Remove(old);
                    RecomputeNeedle((PathGeometry)m_Outline.Data, false);
                    // The top plate stays above the needle, as after a full build.
                    if (TopPlate != null) { m_TopLevelPanel.Children.Remove(TopPlate); m_TopLevelPanel.Children.Add(TopPlate); }
                }
            }
        }
//More Needle
        public static readonly DependencyProperty GaugeTickCoverProperty =
            DependencyProperty.Register("GaugeTickCover", typeof(GaugeTickCover), typeof(GaugeScale), null);
        /// <summary>
        /// Layer added above the ticks and labels and below the needle; it is stretched to the
        /// Canvas size whenever the Canvas changes size.
        /// </summary>
        public GaugeTickCover TickCover {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeTickCover)GetValue(GaugeTickCoverProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(GaugeTickCoverProperty, value); }
        }
        /// <summary>
        /// Layer added right above the face outline and below the scale, stretched to the Canvas
        /// size like the other two layers.
        /// </summary>
        public static readonly DependencyProperty GaugeBackDropProperty =
            DependencyProperty.Register("GaugeBackDrop", typeof(GaugeBackdrop), typeof(GaugeScale), null);
        public GaugeBackdrop Backdrop {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeBackdrop)GetValue(GaugeBackDropProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(GaugeBackDropProperty, value); }
        }
        /// <summary>
        /// Layer added last, above the needle; the Needle setter re-adds it so it stays on top
        /// after a needle swap.
        /// </summary>
        public static readonly DependencyProperty GaugeTopPlateProperty =
            DependencyProperty.Register("GaugeTopPlate", typeof(GaugeTopPlate), typeof(GaugeScale), null);
        public GaugeTopPlate TopPlate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeTopPlate)GetValue(GaugeTopPlateProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(GaugeTopPlateProperty, value); }
        }
        #region Position
        /// <summary>
        /// Value shown by the needle, in ValueRange units; it is not clamped, so a value outside
        /// ValueRange turns the needle past the ends of AngleRange by the same linear rule.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(double), typeof(GaugeScale), new PropertyMetadata(0d, OnPositionChanged));
        public double Position {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(PositionProperty); }
            // Assigning stores the dependency value; OnPositionChanged then re-applies the needle rotation.
            // Bound changes move the needle through the same callback.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(PositionProperty, value); }
        }
        #endregion Position
        /// <summary>
        /// When true, the rescale uses the smaller of the two axis scale factors for both axes and
        /// centers the gauge along the other axis; when false the gauge stretches to fill.
        /// </summary>
        public static readonly DependencyProperty KeepAspectRatioProperty =
            DependencyProperty.Register("KeepAspectRatio", typeof(bool), typeof(GaugeScale), new PropertyMetadata(true));
        public bool KeepAspectRatio {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (bool)GetValue(KeepAspectRatioProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(KeepAspectRatioProperty, value); }
        }
        #region TickSpacing
        /// <summary>
        /// Value step between major ticks and labels; 0 leaves the scale arc drawn but no ticks or
        /// labels. Its sign is corrected to follow the direction of ValueRange, so a descending
        /// range works with a positive step.
        /// </summary>
        public static readonly DependencyProperty MajorTickSpacingProperty =
            DependencyProperty.Register("MajorTickSpacing", typeof(double), typeof(GaugeScale), new PropertyMetadata(0d));
        public double MajorTickSpacing {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(MajorTickSpacingProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(MajorTickSpacingProperty, value); }
        }
        /// <summary>
        /// Value step between minor tick lines, used only when ticks are drawn as lines from
        /// TickScaleLine; its angle step is forced to the same sign as the major one.
        /// </summary>
        public static readonly DependencyProperty MinorTickSpacingProperty =
            DependencyProperty.Register("MinorTickSpacing", typeof(double), typeof(GaugeScale), new PropertyMetadata(0d));
        public double MinorTickSpacing {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(MinorTickSpacingProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(MinorTickSpacingProperty, value); }
        }
        #endregion TickSpacing
        #region FaceBorderThickness
        /// <summary>
        /// Stroke thickness of the face outline, in nominal pixels before the Canvas is rescaled.
        /// </summary>
        public static readonly DependencyProperty FaceBorderThicknessProperty =
            DependencyProperty.Register("FaceBorderThickness", typeof(double), typeof(GaugeScale), new PropertyMetadata(0d));
        public double FaceBorderThickness {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(FaceBorderThicknessProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(FaceBorderThicknessProperty, value); }
        }
        #endregion DatumBorderThickness
        /// <summary>
        /// Value at the start (X) and end (Y) of the scale; Y may be below X for a descending
        /// scale.
        /// </summary>
        public static readonly DependencyProperty ValueRangeProperty =
            DependencyProperty.Register("ValueRange", typeof(Point), typeof(GaugeScale), new PropertyMetadata(new Point(0d, 100d)));
        public Point ValueRange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Point)GetValue(ValueRangeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(ValueRangeProperty, value); }
        }
        /// <summary>
        /// Angles in degrees, counter-clockwise from the positive x axis of the viewport, at which
        /// ValueRange.X and ValueRange.Y are drawn; ends that land on the same point, such as 0 and
        /// 360, make the scale a full circle.
        /// </summary>
        public static readonly DependencyProperty AngleRangeProperty =
            DependencyProperty.Register("AngleRange", typeof(Point), typeof(GaugeScale), new PropertyMetadata(new Point(0d, 100d)));
        public Point AngleRange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Point)GetValue(AngleRangeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Allow angles to be negative!
                while (value.Y < value.X)
                    value.Y += 360;
                // The wrap only happens in this CLR setter; a value set through SetValue, as a
                // binding does, is stored as given. Example: (200, -20) is stored as (200, 340), a
                // 140 degree span.
                this.SetValue(AngleRangeProperty, value);
            }
        }
        /// <summary>
        /// Angle span of the face outline, which may differ from the scale span; with X equal to Y
        /// the full build replaces it with AngleRange.
        /// </summary>
        public static readonly DependencyProperty BoundaryAngleRangeProperty =
            DependencyProperty.Register("BoundaryAngleRange", typeof(Point), typeof(GaugeScale), new PropertyMetadata(null));
        public Point BoundaryAngleRange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Point)GetValue(BoundaryAngleRangeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Allow angles to be negative!
                while (value.Y < value.X)
                    value.Y += 360;
                this.SetValue(BoundaryAngleRangeProperty, value);
            }
        }
        /// <summary>
        /// Horizontal (X) and vertical (Y) radii of the face outline in viewport units; unequal
        /// values give an ellipse.
        /// </summary>
        public static readonly DependencyProperty OuterRadiusProperty =
            DependencyProperty.Register("OuterRadius", typeof(Point), typeof(GaugeScale), new PropertyMetadata(new Point(50d, 50d)));
        public Point OuterRadius {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Point)GetValue(OuterRadiusProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(OuterRadiusProperty, value); }
        }
        /// <summary>
        /// Radii in viewport units of the scale arc and of the point where each tick starts; labels
        /// are placed outward or inward from this radius.
        /// </summary>
        public static readonly DependencyProperty TickRadiusProperty =
            DependencyProperty.Register("TickRadius", typeof(Point), typeof(GaugeScale), new PropertyMetadata(new Point(40d, 40d)));
        public Point TickRadius {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Point)GetValue(TickRadiusProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(TickRadiusProperty, value); }
        }
        /// <summary>
        /// Fill and stroke of the face outline are read only during the full build, so later
        /// changes are not drawn until another build.
        /// </summary>
        public static readonly DependencyProperty FaceFillProperty =
            DependencyProperty.Register("FaceFill", typeof(Brush), typeof(GaugeScale), null);
        public Brush FaceFill {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Brush)GetValue(FaceFillProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(FaceFillProperty, value); }
        }
        public static readonly DependencyProperty FaceStrokeProperty =
            DependencyProperty.Register("FaceStroke", typeof(Brush), typeof(GaugeScale), null);
        public Brush FaceStroke {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Brush)GetValue(FaceStrokeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(FaceStrokeProperty, value); }
        }
        /// <summary>
        /// Rectangle of gauge coordinates shown across the control, with y growing upward; the
        /// default puts the origin, which is the needle pivot and the wedge point, in the center.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register("Viewport", typeof(Rect), typeof(GaugeScale), new PropertyMetadata(new Rect(-50, -50, 100, 100)));
        public Rect Viewport {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Rect)GetValue(ViewportProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(ViewportProperty, value); }
        }
        /// <summary>
        /// Pixel size the gauge is built at; tick lengths, label sizes and LabelOffset are in these
        /// pixels, and the finished Canvas is then scaled from this size to the actual size.
        /// </summary>
        public static readonly DependencyProperty NominalSizeProperty =
            DependencyProperty.Register("NominalSize", typeof(Size), typeof(GaugeScale), new PropertyMetadata(new Size(100, 100)));
        public Size NominalSize {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (Size)GetValue(NominalSizeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(NominalSizeProperty, value); }
        }

        /// <summary>
        /// BaseIn, BaseOut, LeftIn and LeftOut turn each label with its tick angle; Horizontal
        /// keeps labels upright and only shifts them off the radius.
        /// </summary>
        public enum ETextOrientation {Horizontal=0, BaseIn, BaseOut, LeftIn, LeftOut };
        public enum ETextPosition { Inside=0, Outside };
        /// <summary>
        /// Which end label and major tick to leave out, matched by value against ValueRange.X for
        /// First and ValueRange.Y for Last.
        /// </summary>
        public enum ETickHide { First=0, Last, Both, None };
        /// <summary>
        /// Circle draws the whole outline ellipse, Chord closes the arc with a straight line
        /// between its ends, Wedge closes it through the viewport origin.
        /// </summary>
        public enum EClosure { Circle=0, Chord, Wedge };
        public static readonly DependencyProperty TextOrientationProperty =
            DependencyProperty.Register("TextOrientation", typeof(ETextOrientation), typeof(GaugeScale), new PropertyMetadata(ETextOrientation.Horizontal));
        public ETextOrientation TextOrientation {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (ETextOrientation)GetValue(TextOrientationProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(TextOrientationProperty, value); }
        }
        /// <summary>
        /// Outside puts labels beyond the ticks, Inside on the center side of the scale.
        /// </summary>
        public static readonly DependencyProperty TextPositionProperty =
            DependencyProperty.Register("TextPosition", typeof(ETextPosition), typeof(GaugeScale), new PropertyMetadata(ETextPosition.Outside));
        public ETextPosition TextPosition {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (ETextPosition)GetValue(TextPositionProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(TextPositionProperty, value); }
        }
        public static readonly DependencyProperty TickHideProperty =
            DependencyProperty.Register("TickHide", typeof(ETickHide), typeof(GaugeScale), new PropertyMetadata(ETickHide.None));
        public ETickHide TickHide {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (ETickHide)GetValue(TickHideProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(TickHideProperty, value); }
        }
        /// <summary>
        /// The full build writes Chord here when it draws a full circle, so reading this back after
        /// load can return Chord instead of Circle.
        /// </summary>
        public static readonly DependencyProperty ClosureProperty =
            DependencyProperty.Register("Closure", typeof(EClosure), typeof(GaugeScale), new PropertyMetadata(EClosure.Chord));
        public EClosure Closure {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (EClosure)GetValue(ClosureProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(ClosureProperty, value); }
        }
        /// <summary>
        /// Before the gauge is built UpdateNeedle does nothing, and the build then sets the needle
        /// from the stored Position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            GaugeScale obj = (GaugeScale)d;
            double newval = (double)e.NewValue;
            // Every Position change runs UpdateNeedle, including changes from bindings
            // and animations.
            obj.UpdateNeedle();
        }
        /// <summary>
        /// Supplies the stroke settings for the scale arc and for tick lines, plus MajorTickLength
        /// and MinorTickLength in nominal pixels; a negative length draws the tick toward the
        /// center.
        /// </summary>
        public static readonly DependencyProperty TickScaleLineProperty =
            DependencyProperty.Register("TickScaleLine", typeof(GaugeTickLine), typeof(GaugeScale), null);
        public GaugeTickLine TickScaleLine {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (GaugeTickLine)GetValue(TickScaleLineProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(TickScaleLineProperty, value); }
        }
        /// <summary>
        /// Gates mouse editing: without it a left button press neither captures the mouse nor reads
        /// a value.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(GaugeScale), new PropertyMetadata(false));
        public bool IsEditable {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (bool)GetValue(IsEditableProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(IsEditableProperty, value); }
        }
        /// <summary>
        /// Step an edited value is rounded to; registered without metadata, its default is 0, which
        /// turns rounding off.
        /// </summary>
        public static readonly DependencyProperty EditSnapToProperty =
            DependencyProperty.Register("EditSnapTo", typeof(double), typeof(GaugeScale), null);
        public double EditSnapTo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return (double)GetValue(EditSnapToProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { this.SetValue(EditSnapToProperty, value); }
        }

        //Helper Methods

        const double PI = Math.PI;
        /// <summary>
        /// Canvas created on first load and set as Content; every drawn part is its child, and its
        /// RenderTransform does all scaling after the build.
        /// </summary>
        Panel m_TopLevelPanel;
        /// <summary>
        /// Face outline path; its geometry's MatrixTransform is the viewport-to-pixel matrix the
        /// other parts read, and non-null means the full build has run.
        /// </summary>
        Path m_Outline;
        /// <summary>
        /// NominalSize at the last full build, the reference size the rescale divides the actual
        /// size by.
        /// </summary>
        Size m_OriginalSize;
        int m_Ident;
        /// <summary>
        /// True only while a press on an editable gauge holds mouse capture.
        /// </summary>
        bool m_Captured;

        #region MouseCaputre
        /// <summary>
        /// The press point is converted only when CaptureMouse succeeds, so moves and the release
        /// are then routed here even while the pointer is outside the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GaugeScale_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (IsEditable) {
                m_Captured = CaptureMouse();
                if(m_Captured) WriteValue(ValueAtPoint(e.GetPosition(this)));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteValue(double value) {
	}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteValue(string value) {
	}

        /// <summary>
        /// The flag is cleared before releasing so later moves stop producing values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public void GaugeScale_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (m_Captured) {
                m_Captured = false;
                this.ReleaseMouseCapture();
            }
        }
        /// <summary>
        /// Each move while captured computes the value from scratch; ValueAtPoint clamps positions
        /// off the scale to the nearer end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GaugeScale_MouseMove(object sender, MouseEventArgs e) {
            if (m_Captured) {
                WriteValue(ValueAtPoint(e.GetPosition(this)));
            }
        }
        #endregion MouseCaputre
        #region AngleCalculations
        /// <summary>
        /// Brings an angle into -180..180 by whole turns: 270 becomes -90 and -190 becomes 170,
        /// while exactly 180 and -180 are left as they are.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double NormalizeAngle(double angle) {
            while (angle > 180) angle -= 360;
            while (angle < -180) angle += 360;
            return angle;
        }
        #endregion AngleCalculations

        /// <summary>
        /// Maps a point in control coordinates to a scale value by undoing the Canvas render
        /// transform, the viewport mapping and the value-to-angle mapping, then snaps to EditSnapTo
        /// when set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double ValueAtPoint(Point p)
        {
            // The Canvas render transform holds the current scale factors in M11 and M22 and the
            // centering shift in its offsets.
            var thematrix = m_TopLevelPanel.GetValue(RenderTransformProperty) as MatrixTransform;
            // x and y are the on-screen pixel width and height of the nominal area after scaling.
            double x = NominalSize.Width * thematrix.Matrix.M11;
            double y = NominalSize.Height * thematrix.Matrix.M22;
            bool clamped = false;
            // Assume Control is at 0,0 (so Mouse coord is relative to Control)
            // Mouse Coordinates within control
            double mx = (p.X-thematrix.Matrix.OffsetX) / x * Viewport.Width + Viewport.X;
            // Pixel rows grow downward while viewport y grows upward, hence 1 minus the fraction.
            // Example with the default viewport drawn 200 by 200 with no offset: point (150, 50)
            // gives mx = 150/200*100 - 50 = 25 and my = (1 - 0.25)*100 - 50 = 25.
            double my = (1 - (p.Y-thematrix.Matrix.OffsetY) / y) * Viewport.Height + Viewport.Y;
            // Angle of the point around the viewport origin in degrees, in -180..180; the example
            // point gives 45.
            double a2 = Math.Atan2(my, mx) * 180 / PI;
	    // Both ends go into -180..180 and the end is raised by whole turns until it is not below
	    // the start, so a1..a3 is one ascending interval in the same frame as a2. Example:
	    // AngleRange (-45, 225) gives a1 = -45 and a3 = -135, then 225.
	    var a1 = NormalizeAngle(AngleRange.X);
            double a3 = NormalizeAngle(AngleRange.Y);
            while (a3 < a1) a3 += 360;
            // A point just below a1 may still be on the scale one turn later: with a1 = -45 and a3
            // = 225, a point at -150 becomes 210 and lies inside.
            if (a2 < a1 && a2 + 360 < a3) a2 += 360;
            // Off-scale points go to the closer end and skip snapping; d1 and d3 are the distances
            // to each end, folded to the short way round the circle.
            if (a2 < a1 || a2 > a3) {
                // Outside the scale: take the nearer end
                double d1 = Math.Abs(a1 - a2);
                double d3 = Math.Abs(a3 - a2);
                if (d1 > 180) d1 = 360 - d1;
                if (d3 > 180) d3 = 360 - d3;
                a2 = d1 < d3 ? a1 : a3;
                clamped = true;
            }
            // Linear map from the angle back into ValueRange. Continuing the example with
            // ValueRange (0, 100): a2 = 45 gives 100/270*90 = 33.33.
            var result = ((ValueRange.Y-ValueRange.X)/(a3-a1)*(a2 - a1)) + ValueRange.X;
            // Clamped results, a zero step and results already on a multiple of EditSnapTo are
            // returned unchanged.
            if (clamped || EditSnapTo == 0 || result % EditSnapTo == 0) return(result);
            // Adding half a step and truncating with the int cast rounds to the nearest multiple
            // for non-negative results: with step 5, 33.33 becomes 35.83, then 7 * 5 = 35, and
            // 37.6 becomes 40.1, then 40.
            result += EditSnapTo / 2;
            result = (int)(result / EditSnapTo) * EditSnapTo;
            // Snapping can carry a value past either end, so it is pulled back; comparing signs
            // with the range direction makes this hold for descending ranges too. With range
            // 0..100 a snapped -5 becomes 0 and 105 becomes 100.
            if (Math.Sign(ValueRange.X - result) == Math.Sign(ValueRange.Y - ValueRange.X)) {
                result = ValueRange.X;
            } else if (Math.Sign(result - ValueRange.Y) == Math.Sign(ValueRange.Y - ValueRange.X)) {
                result = ValueRange.Y;
            }
            return(result);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        // Create a matrix to rotate to a specific angle
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Matrix RotationMatrix(double angle) {
            double S = Math.Sin(angle);
            double C = Math.Cos(angle);
            // The angle is in radians here; WPF applies matrices to row vectors, so (1, 0) maps to
            // (cos, -sin), which with y growing downward is a counter-clockwise turn for a
            // positive angle.
            return new Matrix(C, -S, S, C, 0, 0);
        }
        // Create a matrix to scale in two independent directions
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Matrix ScaleMatrix(double x, double y) {
            return new Matrix(x, 0, 0, y, 0, 0);
        }
        // Create a matrix as the product of two other matrices
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Matrix MatMult(Matrix A, Matrix B) {
            // Same product as WPF's A * B: the result applies A first and then B, with A's offset
            // passed through B before B's offset is added.
            return new Matrix(A.M11 * B.M11 + A.M12 * B.M21, A.M11 * B.M12 + A.M12 * B.M22,
               A.M21 * B.M11 + A.M22 * B.M21, A.M21 * B.M12 + A.M22 * B.M22,
               B.M11 * A.OffsetX + B.M21 * A.OffsetY + B.OffsetX,
               B.M12 * A.OffsetX + B.M22 * A.OffsetY + B.OffsetY);
        }
        // Convert an angle (in degrees) to a point
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Point Angle2Point(double angle, Point radius) {
            // Works in viewport space, where y grows upward, so 90 degrees gives (0, radius.Y),
            // the top of the gauge once the y-flipping coordinate matrix is applied.
            angle = angle / 180 * PI;
            return new Point(Math.Cos(angle) * radius.X, Math.Sin(angle) * radius.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private void GaugeScale_LayoutUpdated(object sender, EventArgs e) {
            }

        /// <summary>
        /// A size change of the control only rescales: RecomputeAll(true) rewrites the Canvas
        /// render transform and leaves every child as built.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GaugeScale_SizeChanged(object sender, RoutedEventArgs e) {
            if (m_Outline != null) {
                // UpdateLayout runs first so ActualWidth and ActualHeight hold the new size when
                // the scale factors are computed.
                UpdateLayout();
                RecomputeAll(true);
            }
        }

        /// <summary>
        /// Besides rescaling, stretches Backdrop, TickCover and TopPlate to the Canvas's own size,
        /// which the render transform then scales together with everything else.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TopLevelPanel_SizeChanged(object sender, RoutedEventArgs e) {
            if (m_Outline != null) {
                UpdateLayout();
                RecomputeAll(true);
                if (Backdrop != null) {
                    Backdrop.Width = m_TopLevelPanel.ActualWidth;
                    Backdrop.Height = m_TopLevelPanel.ActualHeight;
                }
                if (TickCover != null) {
                    TickCover.Width = m_TopLevelPanel.ActualWidth;
                    TickCover.Height = m_TopLevelPanel.ActualHeight;
                }
                if (TopPlate != null) {
                    TopPlate.Width = m_TopLevelPanel.ActualWidth;
                    TopPlate.Height = m_TopLevelPanel.ActualHeight;
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private GradientStop newGradientStop(double Offset, Color color) {
            GradientStop result = new GradientStop();
            result.Offset = Offset; result.Color = color;
            return (result);
        }
        /// <summary>
        /// Builds a two-stop linear gradient brush; angle is in degrees, as LinearGradientBrush
        /// takes it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private LinearGradientBrush newLinearGradient(double offset1, Color color1, double offset2, Color color2, double angle) {
            GradientStopCollection stops = new GradientStopCollection();
            stops.Add(newGradientStop(offset1, color1));
            stops.Add(newGradientStop(offset2, color2));
            return new LinearGradientBrush(stops, angle);
        }
        /// <summary>
        /// Straight path segment to (x, y) in the outline's viewport coordinates, used to close the
        /// face outline.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private LineSegment newSegment(double x, double y) {
            LineSegment ls = new LineSegment();
            ls.Point = new Point(x, y);
            return (ls);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private LineSegment newSegment(Point p) {
            return newSegment(p.X, p.Y);
        }
        /// <summary>
        /// Pixel position of the viewport origin at the last RecomputeSizes.
        /// </summary>
        Point m_PixelOffset;
        /// <summary>
        /// Writes the viewport-to-pixel matrix into the outline geometry's transform, so
        /// m_Outline.Data must already hold a PathGeometry with a MatrixTransform, as RecomputeAll
        /// sets up just before calling it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecomputeSizes() {
            PathGeometry g = (PathGeometry)m_Outline.Data;
            MatrixTransform thematrix = (MatrixTransform)g.Transform;
            // Example with the default viewport (-50, -50, 100, 100) at 100 by 100: the scale is 1
            // and the origin lands at pixel (50, 50); Bottom is 50 because Rect grows in +y, so
            // viewport y = 50 maps to pixel row 0.
            m_PixelOffset.X = ActualWidth / Viewport.Width * -Viewport.Left;
            m_PixelOffset.Y = ActualHeight / Viewport.Height * Viewport.Bottom;
            // The negative M22 flips y so the gauge can be described with y up; every other
            // placement in the control builds on this matrix.
            thematrix.Matrix = new Matrix(ActualWidth / Viewport.Width, 0, 0, -ActualHeight / Viewport.Height, m_PixelOffset.X, m_PixelOffset.Y);
        }
        /// <summary>
        /// Returns the matrix RecomputeSizes last wrote, so the outline must exist.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Matrix GetCoordinateTransformMatrix() {
            PathGeometry g = (PathGeometry)m_Outline.Data;
            MatrixTransform thematrix = (MatrixTransform)g.Transform;
            return (thematrix.Matrix);
        }
        /// <summary>
        /// Turns the needle to Position by rewriting the matrix of its MatrixTransform; it does
        /// nothing before the build and expects the RenderTransform that RecomputeNeedle installs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateNeedle() {
            if (Needle != null) {
                if (m_Outline != null) {
                    var matrix = GetCoordinateTransformMatrix();
                    // Value to angle in radians, negated so that after the y-flipping scale below
                    // the needle's +x axis points at that angle on screen. Example: ValueRange (0,
                    // 100), AngleRange (-45, 225), Position 50 gives 0.5*270 - 45 = 90 degrees and
                    // -PI/2 here.
                    double angle = -((Position - ValueRange.X) / (ValueRange.Y - ValueRange.X) * (AngleRange.Y - AngleRange.X) + AngleRange.X) / 180 * PI;
                    MatrixTransform thetransform = (MatrixTransform)Needle.GetValue(RenderTransformProperty);
                    Matrix rotcomp = RotationMatrix(angle);
                    // Only the scale part of the coordinate matrix is used, so the needle is sized
                    // in viewport units; its negative M22 also mirrors the needle's shape
                    // vertically.
                    Matrix xyscale = ScaleMatrix(matrix.M11, matrix.M22);
                    var result = MatMult(rotcomp, xyscale);
		            // Translation comes from the coordinate matrix alone, which puts the needle's
		            // origin on the viewport origin.
		            result.OffsetX = matrix.OffsetX;
                    result.OffsetY = matrix.OffsetY;
                    thetransform.Matrix = result;
                    Needle.InvalidateMeasure();
                }
            }
        }
        /// <summary>
        /// Installs a fresh MatrixTransform and moves the needle to the end of the Canvas children,
        /// so it draws above everything added before it, then sets its angle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecomputeNeedle(PathGeometry parentgeom, bool size_only) {
            if (Needle != null) {
		var parentmatrix = ((MatrixTransform)parentgeom.Transform).Matrix;
                MatrixTransform thetransform = new MatrixTransform();
                Needle.SetValue(RenderTransformProperty, thetransform);
                // Remove then Add puts the needle last even when it is already a child; adding an
                // element that already has a parent panel throws.
                m_TopLevelPanel.Children.Remove(Needle);
                m_TopLevelPanel.Children.Add(Needle);
                UpdateNeedle();
            }
        }

        /// <summary>
        /// Equality with a tolerance of one ten-thousandth of the value range, after an exact
        /// check: with range 0..100, 99.995 counts as 100.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ApproxEqual(double a, double b) {
            if(a==b) return true;
            return(Math.Abs((a-b)/(ValueRange.Y-ValueRange.X)) < 0.0001);
	}
        /// <summary>
        /// Places an element whose local +x axis should point outward: it is rotated to the tick
        /// angle, scaled by the given matrix, moved to the tick radius point in pixels and appended
        /// to the Canvas.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddTickObject(FrameworkElement thistick, double angle, Matrix scale, Matrix parentmatrix) {
            MatrixTransform thetransform = new MatrixTransform();
            // Rotating by the negated angle and then scaling with a negative M22 gives the screen
            // angle; AddTickLine passes (1, -1) so lines keep lengths in nominal pixels, while
            // GaugeTick elements get the coordinate scale and are sized in viewport units.
            Matrix rotcomp = RotationMatrix(-angle / 180 * PI);
            var result = MatMult(rotcomp, scale);
            Point temp=Angle2Point(angle, TickRadius);
            // Converts the tick start point from viewport units to pixels using only the diagonal
            // and the offsets of the coordinate matrix.
            result.OffsetX += temp.X * parentmatrix.M11 + parentmatrix.OffsetX;
            result.OffsetY += temp.Y * parentmatrix.M22 + parentmatrix.OffsetY;
            thetransform.Matrix = result;
            thistick.SetValue(RenderTransformProperty, thetransform);
            m_TopLevelPanel.Children.Add(thistick);
        }
        /// <summary>
        /// Builds a line of length pixels along the tick direction, copying stroke settings from
        /// TickScaleLine; a negative length runs toward the center.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       private void AddTickLine(double angle, double length, Matrix parentmatrix) {
            Line TickLine = new Line();
            TickLine.X1 = 0;
            TickLine.X2 = length;
            TickLine.Y1 = 0;
            TickLine.Y2 = 0;
            TickLine.Stroke = TickScaleLine.Stroke;
            TickLine.StrokeDashArray = Extensions.DeepCopy(TickScaleLine.StrokeDashArray);
            TickLine.StrokeDashCap = TickScaleLine.StrokeDashCap;
            TickLine.StrokeDashOffset = TickScaleLine.StrokeDashOffset;
            TickLine.StrokeEndLineCap = TickScaleLine.StrokeEndLineCap;
            TickLine.StrokeLineJoin = TickScaleLine.StrokeLineJoin;
            TickLine.StrokeMiterLimit = TickScaleLine.StrokeMiterLimit;
            TickLine.StrokeStartLineCap = TickScaleLine.StrokeStartLineCap;
            TickLine.StrokeThickness = TickScaleLine.StrokeThickness;
            AddTickObject(TickLine, angle, new Matrix(1, 0, 0, -1, 0, 0), parentmatrix);
        }
        /// <summary>
        /// Adds the scale arc, then walks ValueRange in MajorTickSpacing steps, adding at each step
        /// a major tick, the minor ticks up to the next step, and a label. Everything is appended
        /// to the Canvas, so RecomputeAll clears the Canvas before calling this.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecomputeTicks(PathGeometry parentgeom, bool size_only) {
            const double CUTOFF = 1e-5;
            var horizontal = TextOrientation == ETextOrientation.Horizontal;
            var inside = TextPosition == ETextPosition.Inside;
            // Ticks and labels are built only in a full build; rescaling is left to the Canvas
            // transform.
            if (size_only) {
                return;
            }
            Matrix parentmatrix = ((MatrixTransform)parentgeom.Transform).Matrix;

            if (TickScaleLine != null) {
                //Find arc beginning and ending points
                PathFigure fig = new PathFigure();
                ArcSegment arc = new ArcSegment();
                Point ArcBegin = Angle2Point(AngleRange.X, TickRadius);
                Point ArcEnd = Angle2Point(AngleRange.Y, TickRadius);
                // Ends closer than 1e-5 of the viewport size mean a full turn, which one
                // ArcSegment cannot draw from a point back to itself; the arc then runs from 0 to
                // 359 degrees and the closed figure draws the last degree as a straight line.
                if (Math.Abs((ArcBegin.X - ArcEnd.X) / Viewport.Width) < CUTOFF
                    && Math.Abs((ArcBegin.Y - ArcEnd.Y) / Viewport.Height) < CUTOFF) {
                    //Closed constructions pretend that angle range is slighty less than 360 so endpoints can be joined
                    ArcBegin = Angle2Point(0.0, TickRadius);
                    ArcEnd = Angle2Point(359.0, TickRadius);
                    fig.IsClosed = true;
                    arc.IsLargeArc = true;
                    arc.SweepDirection = SweepDirection.Clockwise;
                } else {
                    arc.RotationAngle = 0;
                    // IsLargeArc must be set for spans over 180 degrees, or the arc would take the
                    // short way between the same end points.
                    arc.IsLargeArc = (AngleRange.Y - AngleRange.X > 180.0);
                    arc.SweepDirection = SweepDirection.Clockwise;
                }
                fig.StartPoint = ArcBegin;
                arc.Point = ArcEnd;
                arc.Size = new Size(TickRadius.X, TickRadius.Y);
                fig.Segments.Add(arc);
                PathGeometry geom = new PathGeometry();
                geom.Figures.Add(fig);
                MatrixTransform geomtransform = new MatrixTransform();
                // The arc gets its own MatrixTransform holding the current coordinate matrix, so
                // it lines up with the outline and ticks.
                geomtransform.Matrix = Extensions.DeepCopy(GetCoordinateTransformMatrix());
                geom.Transform = geomtransform;
                Path drawnscale = new Path();
                drawnscale.Data = geom;
                drawnscale.Stroke = TickScaleLine.Stroke;
                drawnscale.StrokeDashArray = Extensions.DeepCopy(TickScaleLine.StrokeDashArray);
                drawnscale.StrokeDashCap = TickScaleLine.StrokeDashCap;
                drawnscale.StrokeDashOffset = TickScaleLine.StrokeDashOffset;
                drawnscale.StrokeEndLineCap = TickScaleLine.StrokeEndLineCap;
                drawnscale.StrokeLineJoin = TickScaleLine.StrokeLineJoin;
                drawnscale.StrokeMiterLimit = TickScaleLine.StrokeMiterLimit;
                drawnscale.StrokeStartLineCap = TickScaleLine.StrokeStartLineCap;
                drawnscale.StrokeThickness = TickScaleLine.StrokeThickness;
                m_TopLevelPanel.Children.Add(drawnscale);
            }

            double startangle = AngleRange.X;
            // y is the value step per major tick, x below is the running value and startangle the
            // running angle; xScaling and yScaling turn the major and minor value steps into
            // degrees.
            double y = MajorTickSpacing;
            double xScaling, yScaling;
            // Example: ValueRange (0, 100), AngleRange (-45, 225), major 10 and minor 2 give 27
            // degrees per major tick and 5.4 degrees per minor tick.
            xScaling = MajorTickSpacing * (AngleRange.Y - AngleRange.X) / (ValueRange.Y - ValueRange.X);
            yScaling = MinorTickSpacing * (AngleRange.Y - AngleRange.X) / (ValueRange.Y - ValueRange.X);
            // The sign fixes let spacings be given as positive numbers: angle steps follow the
            // angle direction and the value step follows the value direction.
            if (Math.Sign(xScaling) != Math.Sign(AngleRange.Y - AngleRange.X)) xScaling = -xScaling;
            if (Math.Sign(yScaling) != Math.Sign(xScaling)) yScaling = -yScaling;
            if (Math.Sign(y) != Math.Sign(ValueRange.Y - ValueRange.X)) y = -y;
            // A zero major spacing stops here, after the scale arc and before any tick or label.
            if (y == 0) {
                return;
            }
            // The Parent check skips this while the template Label is already in a panel; it is
            // collapsed so it never shows.
            if (Label != null && Label.Parent == null) {
                m_TopLevelPanel.Children.Add(Label); // Needed to determine size of label
                Label.ApplyTemplate();
                Label.UpdateLayout();
                Label.Visibility = Visibility.Collapsed;
                Label.m_TextBox = Extensions.FindVisualChild<GaugeLabel>(Label, typeof(TextBox), "Label");
            }
            // numx + 1 steps are drawn: range 100 with spacing 10 gives numx = 10 and ticks at 0,
            // 10, ..., 100; a spacing of 30 gives numx = 3 and ticks at 0, 30, 60, 90.
            int numx = (int)((ValueRange.Y - ValueRange.X) / y);
            double x = ValueRange.X;
            startangle = AngleRange.X;
            // currix only counts the steps; x and startangle advance together with it.
            for (int currix = numx; currix >= 0; currix--, x += y, startangle += xScaling) {
                bool loopoff = false;
                // loopoff hides the major tick and the label at the first or last value, but the
                // minor ticks that follow a hidden first tick are still drawn.
                if (TickHide == ETickHide.Both || TickHide == ETickHide.First) {
                    if (ApproxEqual(x, ValueRange.X)) loopoff = true;
                }
                if (TickHide == ETickHide.Both || TickHide == ETickHide.Last) {
                    if (ApproxEqual(x, ValueRange.Y)) loopoff = true;
                }
                // Scale part of the coordinate matrix, used to size GaugeTick elements in viewport
                // units.
                Matrix xyscale = ScaleMatrix(parentmatrix.M11, parentmatrix.M22);
                double angleradians = startangle / 180 * PI;

                // A MajorTick template takes precedence: with it set, ticks are new GaugeTick
                // elements styled like it and no tick lines or minor ticks are drawn.
                if (MajorTick != null) {
                    if (!loopoff) {
                        GaugeTick thistick = new GaugeTick();
                        thistick.Style = MajorTick.Style;
                        AddTickObject(thistick, startangle, xyscale, parentmatrix);
                    }
                } else if (TickScaleLine != null && TickScaleLine.MajorTickLength != 0) {
                    if (!loopoff) {
                        AddTickLine(startangle, TickScaleLine.MajorTickLength, parentmatrix);
                    }
                    // Minor ticks start at this major tick's angle, so the first one overlaps it,
                    // and none follow a major tick at the end of the scale; ApproxEqual compares
                    // angles here, with its tolerance taken from the value range.
                    if (TickScaleLine.MinorTickLength != 0 && yScaling != 0 && !ApproxEqual(startangle, AngleRange.Y)) {
                        for (double current_x = startangle; current_x < startangle + xScaling; current_x += yScaling) {
                            // Stops at the end of the scale when the last major step leaves a
                            // partial interval; a minor tick within tolerance of AngleRange.Y is
                            // still drawn.
                            if (!(current_x < AngleRange.Y) && !ApproxEqual(current_x, AngleRange.Y)) break;
                            AddTickLine(current_x, TickScaleLine.MinorTickLength, parentmatrix);
                        }
                    }
                }

                // Each label is a new GaugeLabel styled like Label, given this control's font and
                // foreground, with the value formatted by LabelFormat.
                if (Label != null && !loopoff) {
                    GaugeLabel gl = new GaugeLabel();
                    gl.Style = Label.Style;
                    MatrixTransform thetransform = new MatrixTransform();
                    Matrix centering = new Matrix();
                    double offx = 0;
                    double offy = 0;
                    // The label is added to the Canvas before its template is applied and
                    // measured, so the text box gets a real size to place it by.
                    m_TopLevelPanel.Children.Add(gl);
                    gl.ApplyTemplate();
                    gl.m_TextBox = Extensions.FindVisualChild<GaugeLabel>(gl, typeof(TextBox), "Label");
                    gl.FontFamily = FontFamily;
                    gl.FontSize = FontSize;
                    gl.FontStretch = FontStretch;
                    gl.FontStyle = FontStyle;
                    gl.FontWeight = FontWeight;
                    gl.Foreground = Foreground;
                    // If no text box is found, offx, offy and centering stay zero and the label's
                    // top-left corner sits on the anchor point.
                    if (gl.m_TextBox != null) {
                        TextBox ticklabel = gl.m_TextBox as TextBox;
                        ticklabel.Text = x.ToString(LabelFormat);
                        ticklabel.Foreground = Foreground;
                        // UpdateLayout makes ActualWidth and ActualHeight hold the size of the new
                        // text.
                        gl.UpdateLayout();
                        // Upright labels are pushed off the anchor by half their width and height
                        // along the radius, then shifted so their center is there. Example: 20 by
                        // 10 pixels at 0 degrees outside gives offx = 10 - 10 = 0 and offy = -5,
                        // so the left edge touches the anchor; at 90 degrees it gives (-10, -10),
                        // so the bottom edge does.
                        if (horizontal) {
                            offx = Math.Cos(angleradians) * (ticklabel.ActualWidth / 2);
                            offy = -Math.Sin(angleradians) * (ticklabel.ActualHeight / 2);
                            // Inside turns the push toward the center.
                            if (inside) {
                                offx = -offx;
                                offy = -offy;
                            }
                            offx += -(ticklabel.ActualWidth / 2);
                            offy += -(ticklabel.ActualHeight / 2);
                        } else {
                            // Rotated labels are pushed by half the side that lies along the
                            // radius: the height for the Base orientations, the width for the Left
                            // ones.
                            double extent = ticklabel.ActualHeight;
                            if (TextOrientation == ETextOrientation.LeftIn || TextOrientation == ETextOrientation.LeftOut) {
                                extent = ticklabel.ActualWidth;
                            }
                            offx = Math.Cos(angleradians) * (extent / 2);
                            offy = -Math.Sin(angleradians) * (extent / 2);
                            if (inside) {
                                offx = -offx;
                                offy = -offy;
                            }
                        }
                        // Centering moves the text box center to its own origin so the rotation
                        // below turns it in place.
                        centering.OffsetX = -(ticklabel.ActualWidth / 2);
                        centering.OffsetY = -(ticklabel.ActualHeight / 2);
                    }
                    Matrix myscale;
                    if (horizontal) {
                        myscale = new Matrix(1, 0, 0, 1, offx, offy);
                    } else {
                        // The text is turned by the tick angle plus a fixed quarter or half turn
                        // per orientation, in radians; with y down a positive value turns
                        // counter-clockwise.
                        double rotation = 0;
                        switch (TextOrientation) {
                            case ETextOrientation.BaseIn:
                                rotation = -PI / 2 + angleradians;
                                break;
                            case ETextOrientation.LeftOut:
                                rotation = -PI + angleradians;
                                break;
                            case ETextOrientation.BaseOut:
                                rotation = PI / 2 + angleradians;
                                break;
                            case ETextOrientation.LeftIn:
                                rotation = angleradians;
                                break;
                        }
                        // Center first, then rotate, then push along the radius.
                        myscale = MatMult(centering, RotationMatrix(rotation));
                        myscale.OffsetX += offx;
                        myscale.OffsetY += offy;
                    }
                    // Labels start from the tick radius and move out past the longest outward tick
                    // plus LabelOffset, or in past the deepest inward tick minus LabelOffset.
                    // Example: major 10, minor 5, offset 5, NominalSize width 100 and viewport
                    // width 100 give outward = 15 viewport units.
                    Point labelradius = new Point(TickRadius.X, TickRadius.Y);
                    if (TickScaleLine != null) {
                        double longest = Math.Max(TickScaleLine.MajorTickLength, TickScaleLine.MinorTickLength);
                        double shortest = Math.Min(TickScaleLine.MajorTickLength, TickScaleLine.MinorTickLength);
                        // Pixel lengths are converted to viewport units by the width ratio, and
                        // that result is added to both radii.
                        double outward = ((longest > 0 ? longest : 0) + LabelOffset) / NominalSize.Width * Viewport.Width;
                        double inward = ((shortest < 0 ? shortest : 0) - LabelOffset) / NominalSize.Width * Viewport.Width;
                        if (TextPosition == ETextPosition.Outside) {
                            labelradius.X += outward;
                            labelradius.Y += outward;
                        } else if (TextPosition == ETextPosition.Inside) {
                            labelradius.X += inward;
                            labelradius.Y += inward;
                        }
                    }
                    // The anchor on the label radius is converted to pixels like a tick start and
                    // added to the offsets.
                    Point mypoint = Angle2Point(startangle, labelradius);
                    myscale.OffsetX += mypoint.X * parentmatrix.M11 + parentmatrix.OffsetX;
                    myscale.OffsetY += mypoint.Y * parentmatrix.M22 + parentmatrix.OffsetY;
                    thetransform.Matrix = myscale;
                    gl.SetValue(RenderTransformProperty, thetransform);
                }
            }
        }
        /// <summary>
        /// Adds an optional layer to the Canvas; a null layer is skipped and its place in the
        /// stacking order stays empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddTopLevelChildWithTransform(FrameworkElement child) {
            if (child != null) {
                m_TopLevelPanel.Children.Add(child);
            }
        }

        /// <summary>
        /// With size_only false, rebuilds the whole gauge at NominalSize: face outline, coordinate
        /// matrix, then the layers in stacking order. With size_only true, only recomputes the
        /// Canvas render transform from the actual size, which is how all resizing works.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecomputeAll(bool size_only)
        {
            if (!size_only) {
                const double CUTOFF = 1e-5;
                PathGeometry geom = new PathGeometry();
                PathFigure BoundaryFig = new PathFigure();
                ArcSegment BoundaryArc = new ArcSegment();
                m_Outline = new Path();
                m_Outline.Fill = FaceFill;
                m_Outline.Stroke = FaceStroke;
                // The control is held at NominalSize during the build so measured sizes match the
                // nominal pixels, and the previous Width and Height are put back at the end.
                double oldwidth = Width;
                double oldheight = Height;
                Width = NominalSize.Width;
                Height = NominalSize.Height;
                m_TopLevelPanel.Width = NominalSize.Width;
                m_TopLevelPanel.Height = NominalSize.Height;
                // Later rescales divide the actual size by this.
                m_OriginalSize = NominalSize;
                m_TopLevelPanel.UpdateLayout(); // Ensures measurement region won't change after we read it in
                m_Outline.Data = geom;
                m_Outline.StrokeThickness = FaceBorderThickness;
                MatrixTransform thematrix = new MatrixTransform();
                geom.Transform = thematrix;
                // The geometry and its MatrixTransform must be in place before RecomputeSizes,
                // which writes into that transform.
                RecomputeSizes();
                // Equal ends mean no separate outline span was given, so the outline follows the
                // scale.
                if (BoundaryAngleRange.X == BoundaryAngleRange.Y) {
                    BoundaryAngleRange = AngleRange;
                }
                Point BoundaryArcBegin = Angle2Point(BoundaryAngleRange.X, OuterRadius);
                Point BoundaryArcEnd = Angle2Point(BoundaryAngleRange.Y, OuterRadius);
                // A full turn, or Closure set to Circle, draws the ellipse as an arc from 0 to 359
                // degrees closed by a straight segment, as for the scale arc.
                if ((Math.Abs((BoundaryArcBegin.X - BoundaryArcEnd.X) / Viewport.Width) < CUTOFF
                     && Math.Abs((BoundaryArcBegin.Y - BoundaryArcEnd.Y) / Viewport.Height) < CUTOFF)
                    || Closure == EClosure.Circle) {
                    BoundaryArcBegin = Angle2Point(0.0, OuterRadius);
                    BoundaryArcEnd = Angle2Point(359.0, OuterRadius);
                    // Switching to Chord keeps the Wedge segment off a full circle; the change is
                    // written back to the Closure property.
                    Closure = EClosure.Chord;
                    BoundaryArc.IsLargeArc = true;
                    BoundaryArc.SweepDirection = SweepDirection.Clockwise;
                } else {
                    BoundaryArc.RotationAngle = 0;
                    BoundaryArc.IsLargeArc = (BoundaryAngleRange.Y - BoundaryAngleRange.X > 180.0);
                    BoundaryArc.SweepDirection = SweepDirection.Clockwise;
                }
                BoundaryFig.StartPoint = BoundaryArcBegin;
                BoundaryArc.Point = BoundaryArcEnd;
                BoundaryArc.Size = new Size(OuterRadius.X, OuterRadius.Y);
                BoundaryFig.Segments.Add(BoundaryArc);
                // Wedge runs from the arc end to the viewport origin before closing back to the
                // start; Chord closes straight across.
                if (Closure == EClosure.Wedge) {
                    BoundaryFig.Segments.Add(newSegment(0, 0));
                }
                BoundaryFig.IsClosed = true;
                BoundaryFig.Segments.Add(newSegment(BoundaryArcBegin));
                geom.Figures.Add(BoundaryFig);
                // Children are cleared so a rebuild starts from an empty Canvas; the order of the
                // adds below is the drawing order from bottom to top.
                m_TopLevelPanel.Children.Clear();
                m_TopLevelPanel.Children.Add(m_Outline);
                AddTopLevelChildWithTransform(Backdrop);
                // RecomputeTicks and RecomputeNeedle read the outline geometry's transform, so
                // they must come after RecomputeSizes.
                RecomputeTicks(geom, size_only);
                AddTopLevelChildWithTransform(TickCover);
                RecomputeNeedle(geom, size_only);
                AddTopLevelChildWithTransform(TopPlate);
                // The previous Width and Height are put back; from here on size changes only
                // rescale.
                Width = oldwidth;
                Height = oldheight;
                return;
            }
            // Scale factors from the nominal size to the actual size. Example: actual 300 by 200
            // with nominal 100 by 100 gives 3 and 2; with KeepAspectRatio both become 2 and
            // OffsetX = (300 - 200)/2 = 50 centers the gauge.
            MatrixTransform tm = new MatrixTransform();
            Matrix matrix = new Matrix();
            matrix.M11 = ActualWidth / m_OriginalSize.Width;
            matrix.M22 = ActualHeight / m_OriginalSize.Height;
            matrix.OffsetX = matrix.OffsetY = 0;
            if (KeepAspectRatio) {
                if (matrix.M11 > matrix.M22) {
                    matrix.OffsetX = (ActualWidth - m_OriginalSize.Width * matrix.M22) / 2;
                    matrix.M11 = matrix.M22;
                } else {
                    matrix.OffsetY = (ActualHeight - m_OriginalSize.Height * matrix.M11) / 2;
                    matrix.M22 = matrix.M11;
                }
            }
            // The transform goes on the Canvas, so every child is scaled together without being
            // rebuilt.
            tm.Matrix = matrix;
            m_TopLevelPanel.SetValue(RenderTransformProperty, tm);
        }

        /// <summary>
        /// Runs once: the handler removes itself, so unloading and loading again does not rebuild.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private void GaugeScale_Loaded(object sender, RoutedEventArgs e) {
            Loaded -= GaugeScale_Loaded;
            if (m_TopLevelPanel == null) {
                // Top-left alignment keeps the Canvas at the control's origin, so the render
                // transform's offsets alone decide where the gauge sits.
                m_TopLevelPanel = new Canvas();
                m_TopLevelPanel.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
                m_TopLevelPanel.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
                // Size changes of the Canvas itself also rescale and stretch the overlay layers.
                m_TopLevelPanel.SizeChanged += TopLevelPanel_SizeChanged;
                Content = m_TopLevelPanel;
                // The full build, done once the control has loaded.
                RecomputeAll(false);
            }
        }
    }
    }
