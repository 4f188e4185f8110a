/*
 * Draws a round gauge face: an outline arc, major and minor tick marks, a text label for each
 * major tick, an optional needle and an optional face label, and lets the mouse set the value.
 * When the control loads, the Loaded handler builds the face once; after that, any property
 * registered with UpdateRequired rebuilds it through RecomputeTicks. RecomputeTicks also
 * re-initializes m_Xform, which maps between values, angles and points; the mouse handlers and
 * UpdateNeedle then use that same mapping. Setting Value moves NeedleValue, and a change to
 * NeedleValue turns the needle and raises ValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using TextOrientation = Valrotia.DataHubWebView.Controls.GaugeScale.ETextOrientation;
using TextPosition = Valrotia.DataHubWebView.Controls.GaugeScale.ETextPosition;

namespace Valrotia.DataHubWebView.Controls
{
	public partial class GaugeFace : UserControl
	{
		/// <summary>
		/// Raised from NeedleValueChanged with the old and new NeedleValue, so it reports every
		/// needle move. That includes moves during a Click-mode drag before Value itself changes.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<double> ValueChanged;

		public GaugeFace()
		{
			InitializeComponent();
		}

		private void FireValueChanged(double oldValue, double newValue)
		{
			if (ValueChanged != null)
				ValueChanged(this, new RoutedPropertyChangedEventArgs<double>(oldValue, newValue));
		}

		private void GaugeFace_MouseMove(object sender, MouseEventArgs e)
		{
			// IsDragging is set only by the button-down handler, so a move without a press has no
			// effect.
			if (!IsDragging)
				return;

			// Drag mode commits each pointer position to Value, which moves the needle through
			// Value_Changed. Other modes only move the displayed needle until the button is
			// released.
			if (this.EditMode == EditMode.Drag)
				MouseChangeValue(e.GetPosition(this));
			else
				NeedleValue = m_Xform.ValueFromPointLimited(e.GetPosition(this));
		}

		private void GaugeFace_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The default EditMode is Disabled, so mouse editing has to be turned on before a
			// press does anything.
			if (this.EditMode == EditMode.Disabled)
				return;

			IsDragging = true;
			// Capturing the mouse keeps move and button-up events coming to this control when the
			// pointer leaves its bounds, so a drag always ends with the release handler.
			this.CaptureMouse();
			if (this.EditMode == EditMode.Drag)
				MouseChangeValue(e.GetPosition(this));
			else
				NeedleValue = m_Xform.ValueFromPointLimited(e.GetPosition(this));
		}

		private void GaugeFace_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!IsDragging)
				return;

			IsDragging = false;
			this.ReleaseMouseCapture();
			// In Click mode the value is committed only here, at the release point. The needle has
			// followed the pointer through NeedleValue while the button was held.
			if (this.EditMode == EditMode.Click)
				MouseChangeValue(e.GetPosition(this));
		}

		private void MouseChangeValue(Point p)
		{
			// Converts the pointer position to a value through the mapping from the latest
			// rebuild. The "Limited" call is the one used everywhere the mouse feeds a value.
			double v = m_Xform.ValueFromPointLimited(p);
			Value = v;
		}

		private void GaugeFace_Loaded(object sender, RoutedEventArgs e)
		{
			// Unhooking right away makes this setup run once, even if the control is loaded again.
			this.Loaded -= new RoutedEventHandler(GaugeFace_Loaded);

			LayoutRoot.Children.Add(m_MajorTickPath);
			LayoutRoot.Children.Add(m_MinorTickPath);
			LayoutRoot.Children.Add(m_OutlineTickPath);

			this.MouseLeftButtonDown += new MouseButtonEventHandler(GaugeFace_MouseLeftButtonDown);
			this.MouseLeftButtonUp += new MouseButtonEventHandler(GaugeFace_MouseLeftButtonUp);
			this.MouseMove += new MouseEventHandler(GaugeFace_MouseMove);

			// The rectangle must exist before RecomputeTicks, which sizes it and adds it to
			// LayoutRoot. Before this point m_BackgroundRect is null.
			m_BackgroundRect = new Rectangle();

			m_BackgroundRect.MouseLeftButtonDown += new MouseButtonEventHandler(GaugeFace_MouseLeftButtonDown);
			m_BackgroundRect.MouseLeftButtonUp += new MouseButtonEventHandler(GaugeFace_MouseLeftButtonUp);
			m_BackgroundRect.MouseMove += new MouseEventHandler(GaugeFace_MouseMove);

			RecomputeTicks();

			// Set only after the first build. Until then UpdateRequired skips RecomputeTicks,
			// which would otherwise touch the still-null background rectangle.
			m_IsLoaded = true;
		}

		/// <summary>
		/// Rebuilds every visual from scratch: the children are cleared and re-added in drawing
		/// order, the value/angle mapping is re-initialized, and the tick paths and one TextBlock
		/// per major tick are regenerated. The needle is added last, so it is drawn over everything
		/// else.
		/// </summary>
		private void RecomputeTicks()
		{
			PathGeometry MajorPathGeometry = new PathGeometry();
			PathGeometry MinorPathGeometry = new PathGeometry();
			PathGeometry OutlinePathGeometry = new PathGeometry();
			double labelGap = 1.0;
			double step = 1.0;
			bool horizontal = TextOrientation == TextOrientation.Horizontal;
			bool inside = TextPosition == TextPosition.Inside;

			// Clearing drops the previous labels and needle too, so repeated rebuilds don't stack
			// duplicates. Child order sets the stacking: background first, then outline, minor and
			// major ticks.
			LayoutRoot.Children.Clear();
			m_BackgroundRect.Width = ActualWidth;
			m_BackgroundRect.Height = ActualHeight;
			// A transparent fill, unlike no fill, still receives mouse hits, so clicks anywhere in
			// the control's ActualWidth by ActualHeight area reach the handlers.
			m_BackgroundRect.Fill = new SolidColorBrush(Colors.Transparent);
			LayoutRoot.Children.Add(m_BackgroundRect);
			LayoutRoot.Children.Add(m_OutlineTickPath);
			LayoutRoot.Children.Add(m_MinorTickPath);
			LayoutRoot.Children.Add(m_MajorTickPath);
			if (FaceLabel != null)
				LayoutRoot.Children.Add(FaceLabel);

			m_Xform.Initialize(this.AngleRange, this.ValueRange, this.Origin, this.Radius);
			Style style;
			// Fallback style is the first non-null of the major, minor and outline tick styles,
			// otherwise the "DefaultTickStyle" resource. A single tick style therefore styles all
			// three paths.
			if (MajorTickStyle != null)
				style = MajorTickStyle;
			else if (MinorTickStyle != null)
				style = MinorTickStyle;
			else if (OutlineTickStyle != null)
				style = OutlineTickStyle;
			else
				style = Resources["DefaultTickStyle"] as Style;

			// A path's Style is assigned only while it is still null. A later change to a tick
			// style property doesn't reach a path that already has a style.
			if (m_MajorTickPath.Style == null)
				m_MajorTickPath.Style = MajorTickStyle == null ? style : MajorTickStyle;
			if (m_MinorTickPath.Style == null)
				m_MinorTickPath.Style = MinorTickStyle == null ? style : MinorTickStyle;
			if (m_OutlineTickPath.Style == null)
				m_OutlineTickPath.Style = OutlineTickStyle == null ? style : OutlineTickStyle;

			if (ValueRange.X > ValueRange.Y)
			{ //reverse direction
				step = -step;
			}

			PathFigure outlineFigure = new PathFigure();
			ArcSegment arc = new ArcSegment();
			outlineFigure.StartPoint = m_Xform.PointFromRadialAngle(AngleRange.X);
			arc.Point = m_Xform.PointFromRadialAngle(AngleRange.Y);
			arc.SweepDirection = SweepDirection.Counterclockwise;
			arc.IsLargeArc = m_Xform.IsLargeArc();
			arc.Size = new Size(Radius.X, Radius.Y);
			outlineFigure.Segments.Add(arc);
			OutlinePathGeometry.Figures.Add(outlineFigure);

			// A spacing of zero or less sets that series one step past the range's end, so it
			// never matches a tick value. With both spacings at zero, v starts beyond the end and
			// the loop draws no ticks.
			double nextMajor = MajorTickSpacing > 0.0 ? ValueRange.X : ValueRange.Y + step;
			double nextMinor = MinorTickSpacing > 0.0 ? ValueRange.X : ValueRange.Y + step;
			// v is always the nearer of the two pending tick values in the direction of travel.
			// Example: a range of 0 to 100 with major spacing 20 and minor spacing 5 visits 0, 5,
			// 10, 15, 20, and so on.
			double v = step < 0.0 ? Math.Max(nextMajor, nextMinor) : Math.Min(nextMinor, nextMajor);
			double tickLength = 0.0;
			bool isMinor = false;

			// Works in both directions. For a range of 100 to 0, step is -1, so spacings are
			// subtracted and the loop stops once v falls below 0.
			while ((step > 0.0 && v <= ValueRange.Y) || (step < 0.0 && v >= ValueRange.Y))
			{
				// ApproxEqual absorbs drift from adding the spacing over and over. When a value
				// matches both series, the major check runs second and wins: at 20 with spacings
				// 20 and 5, both counters advance, but the tick is drawn as major with
				// MajorTickLength.
				if (m_Xform.ApproxEqual(v, nextMinor))
				{
					nextMinor += MinorTickSpacing * step;
					isMinor = true;
					tickLength = MinorTickLength;
				}
				if (m_Xform.ApproxEqual(v, nextMajor))
				{
					nextMajor += MajorTickSpacing * step;
					isMinor = false;
					tickLength = MajorTickLength;
				}

				PathFigure pFigure = new PathFigure();
				double rad = m_Xform.AngleFromValue(v);
				Point p = m_Xform.PointFromRadialAngle(rad);
				Point tickEnd = m_Xform.PointFromRadialAngle(rad, tickLength);
				// Screen y grows downward, so the y difference is flipped. This gives the
				// direction from Origin to the tick base in radians, counterclockwise positive,
				// for example 0 for a tick straight to the right of Origin.
				double ang = Math.Atan2(Origin.Y - p.Y, p.X - Origin.X);

				// Places the label labelGap beyond whichever end of the tick lies on the chosen
				// side. For example, outside with tickLength 10 gives an offset of 11, outside
				// with -10 gives 1, inside with -10 gives -11, and inside with 10 gives -1.
				double labelOffset;
				if (inside)
					labelOffset = tickLength < 0.0 ? tickLength - labelGap : -labelGap;
				else
					labelOffset = tickLength < 0.0 ? labelGap : tickLength + labelGap;
				Point labelPoint = m_Xform.PointFromRadialAngle(rad, labelOffset);

				pFigure.StartPoint = p;
				LineSegment lSegment = new LineSegment();
				lSegment.Point = tickEnd;
				pFigure.Segments.Add(lSegment);
				if (isMinor)
					MinorPathGeometry.Figures.Add(pFigure);
				else
					MajorPathGeometry.Figures.Add(pFigure);

				// Only major ticks get a number label. Minor ticks are geometry only.
				if (!isMinor)
				{
					Matrix mat = new Matrix();
					TextBlock text = new TextBlock();
					MatrixTransform mt = new MatrixTransform();
					object defaultLabelStyle = Resources["DefaultLabelStyle"];
					text.Style = LabelStyle != null ? LabelStyle : defaultLabelStyle as Style;
					text.Text = v.ToString(LabelFormat);
					text.FontStyle = LabelFontStyle;
					text.FontWeight = LabelFontWeight;
					text.FontFamily = new FontFamily(LabelFont);
					text.FontSize = LabelFontSize;
					text.Foreground = new SolidColorBrush(LabelColor);
					LayoutRoot.Children.Add(text);
					// The TextBlock has to be in the tree and laid out before ActualWidth and
					// ActualHeight hold its measured size, which the positioning below needs.
					text.UpdateLayout();

					double tdx, tdy;
					// For upright text, the box is pushed outward along the tick direction by half
					// its size, then shifted by minus half its size. Example: at ang 0, a 20 by 10
					// label ends up with its left edge on labelPoint and centered vertically.
					// Inside placement mirrors the push toward Origin.
					if (horizontal)
					{
						tdx = Math.Cos(ang) * (text.ActualWidth / 2);
						tdy = -Math.Sin(ang) * (text.ActualHeight / 2);
						if (inside)
						{
							tdx = -tdx; tdy = -tdy;
						}
						tdx += -(text.ActualWidth / 2);
						tdy += -(text.ActualHeight / 2);
						mat = new Matrix(1.0, 0.0, 0.0, 1.0, tdx, tdy);
					}
					else
					{
						// For rotated text, the push uses the label's extent along the radius: its
						// height for base orientations, or its width for LeftIn and LeftOut, where
						// the text runs along the radius.
						double extent = text.ActualHeight;
						if (TextOrientation == TextOrientation.LeftIn || TextOrientation == TextOrientation.LeftOut)
							extent = text.ActualWidth;
						tdx = Math.Cos(ang) * (extent / 2);
						tdy = -Math.Sin(ang) * (extent / 2);
						if (inside)
						{
							tdx = -tdx; tdy = -tdy;
						}
						mat.OffsetX = -(text.ActualWidth / 2);
						mat.OffsetY = -(text.ActualHeight / 2);

						// The offsets above put the label's center at the local origin, so the
						// rotation chosen here turns it about its center. After that, the radial
						// push and labelPoint move it into place.
						double rotation = 0.0;
						switch (TextOrientation)
						{
							case TextOrientation.BaseIn:
								rotation = ang - Math.PI / 2;
								break;
							case TextOrientation.BaseOut:
								rotation = ang + Math.PI / 2;
								break;
							case TextOrientation.LeftOut:
								rotation = ang - Math.PI;
								break;
							case TextOrientation.LeftIn:
								rotation = ang;
								break;
						}

						mat = m_Xform.MatMult(mat, m_Xform.RotationMatrix(rotation));
						mat.OffsetX += tdx;
						mat.OffsetY += tdy;
					}

					// Both branches end here, translating the label to its spot next to the tick.
					mat.OffsetX += labelPoint.X;
					mat.OffsetY += labelPoint.Y;

					mt.Matrix = mat;
					text.SetValue(UIElement.RenderTransformProperty, mt);
				}

				// Picks the next tick value the same way as before the loop. Both counters have
				// already moved past the value just drawn.
				v = step < 0.0 ? Math.Max(nextMajor, nextMinor) : Math.Min(nextMinor, nextMajor);
			}

			m_MajorTickPath.Data = MajorPathGeometry;
			m_MinorTickPath.Data = MinorPathGeometry;
			m_OutlineTickPath.Data = OutlinePathGeometry;
			// Added after all labels, so the needle is drawn on top. It is re-added on each
			// rebuild because the children were cleared.
			if (Needle != null)
				LayoutRoot.Children.Add(Needle);
			UpdateNeedle(NeedleValue);
			if (FaceLabel != null)
			{
				Canvas.SetLeft(FaceLabel, TextPos.X);
				Canvas.SetTop(FaceLabel, TextPos.Y);
			}
		}

		/// <summary>
		/// Turns the needle to the angle for value using the current m_Xform mapping. It changes
		/// only the needle's render transform and doesn't rebuild the face.
		/// </summary>
		private void UpdateNeedle(double value)
		{
			if (Needle != null)
			{
				// The angle from m_Xform is treated as degrees and converted to radians for
				// RotationMatrix. For example, 90 becomes π/2.
				double angle = m_Xform.RadialAngleFromValue(value) / 180.0 * Math.PI;
				// The existing render transform is cast to MatrixTransform and reused, so the
				// needle's RenderTransform must be a MatrixTransform or null. When it is null, a
				// new one is attached.
				MatrixTransform mt = (MatrixTransform)Needle.GetValue(UIElement.RenderTransformProperty);
				if (mt == null)
				{
					mt = new MatrixTransform();
					Needle.SetValue(UIElement.RenderTransformProperty, mt);
				}
				// The offset is applied after the rotation, so the needle's own (0,0) point
				// becomes the pivot and sits on Origin.
				Matrix mat = m_Xform.RotationMatrix(angle);
				mat.OffsetX = Origin.X;
				mat.OffsetY = Origin.Y;
				mt.Matrix = mat;
				Needle.InvalidateMeasure();
			}
		}

		public Style OutlineTickStyle
		{
			get { return (Style)GetValue(OutlineTickStyleProperty); }
			set { SetValue(OutlineTickStyleProperty, value); }
		}
		/// <summary>
		/// Registered without a change callback, like the other style properties. A new style is
		/// used only at the next rebuild started by some other property.
		/// </summary>
		public static readonly DependencyProperty OutlineTickStyleProperty =
			DependencyProperty.Register("OutlineTickStyle", typeof(Style), typeof(GaugeFace), null);

		public Style LabelStyle
		{
			get { return (Style)GetValue(LabelStyleProperty); }
			set { SetValue(LabelStyleProperty, value); }
		}
		public static readonly DependencyProperty LabelStyleProperty =
			DependencyProperty.Register("LabelStyle", typeof(Style), typeof(GaugeFace), null);

		public Style MajorTickStyle
		{
			get { return (Style)GetValue(MajorTickStyleProperty); }
			set { SetValue(MajorTickStyleProperty, value); }
		}
		public static readonly DependencyProperty MajorTickStyleProperty =
			DependencyProperty.Register("MajorTickStyle", typeof(Style), typeof(GaugeFace), null);

		public Style MinorTickStyle
		{
			get { return (Style)GetValue(MinorTickStyleProperty); }
			set { SetValue(MinorTickStyleProperty, value); }
		}
		public static readonly DependencyProperty MinorTickStyleProperty =
			DependencyProperty.Register("MinorTickStyle", typeof(Style), typeof(GaugeFace), null);

		public Point ValueRange
		{
			get { return (Point)GetValue(ValueRangeProperty); }
			set { SetValue(ValueRangeProperty, value); }
		}
		/// <summary>
		/// UpdateRequired rebuilds the whole face once loaded. X is the value at the start angle
		/// and Y the value at the end angle. X greater than Y reverses the tick order.
		/// </summary>
		public static readonly DependencyProperty ValueRangeProperty =
			DependencyProperty.Register("ValueRange", typeof(Point), typeof(GaugeFace),
			new PropertyMetadata(UpdateRequired));

		public double MajorTickSpacing
		{
			get { return (double)GetValue(MajorTickSpacingProperty); }
			set { SetValue(MajorTickSpacingProperty, value); }
		}
		public static readonly DependencyProperty MajorTickSpacingProperty =
			DependencyProperty.Register("MajorTickSpacing", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, UpdateRequired));

		public double MinorTickSpacing
		{
			get { return (double)GetValue(MinorTickSpacingProperty); }
			set { SetValue(MinorTickSpacingProperty, value); }
		}
		public static readonly DependencyProperty MinorTickSpacingProperty =
			DependencyProperty.Register("MinorTickSpacing", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, UpdateRequired));

		public double MajorTickLength
		{
			get { return (double)GetValue(MajorTickLengthProperty); }
			set { SetValue(MajorTickLengthProperty, value); }
		}
		public static readonly DependencyProperty MajorTickLengthProperty =
			DependencyProperty.Register("MajorTickLength", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, UpdateRequired));

		public double MinorTickLength
		{
			get { return (double)GetValue(MinorTickLengthProperty); }
			set { SetValue(MinorTickLengthProperty, value); }
		}
		public static readonly DependencyProperty MinorTickLengthProperty =
			DependencyProperty.Register("MinorTickLength", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, UpdateRequired));

		public Point Radius
		{
			get { return (Point)GetValue(RadiusProperty); }
			set { SetValue(RadiusProperty, value); }
		}
		public static readonly DependencyProperty RadiusProperty =
			DependencyProperty.Register("Radius", typeof(Point), typeof(GaugeFace),
			new PropertyMetadata(UpdateRequired));

		public Point TextPos
		{
			get { return (Point)GetValue(TextPosProperty); }
			set { SetValue(TextPosProperty, value); }
		}

		public static readonly DependencyProperty TextPosProperty =
			DependencyProperty.Register("TextPos", typeof(Point), typeof(GaugeFace),
			new PropertyMetadata(UpdateRequired));

		public Point Origin
		{
			get { return (Point)GetValue(OriginProperty); }
			set { SetValue(OriginProperty, value); }
		}
		public static readonly DependencyProperty OriginProperty =
			DependencyProperty.Register("Origin", typeof(Point), typeof(GaugeFace),
			new PropertyMetadata(UpdateRequired));

		/// <summary>  X: start angle, Y: end angle
		/// Angle Range sets start and end angles for both the major and minor ticks. 
		/// </summary>
		public Point AngleRange
		{
			get { return (Point)GetValue(AngleRangeProperty); }
			set { SetValue(AngleRangeProperty, value); }
		}
		public static readonly DependencyProperty AngleRangeProperty =
			DependencyProperty.Register("AngleRange", typeof(Point), typeof(GaugeFace),
			new PropertyMetadata(UpdateRequired));

		public TextOrientation TextOrientation
		{
			get { return (TextOrientation)GetValue(TextOrientationProperty); }
			set { SetValue(TextOrientationProperty, value); }
		}
		public static readonly DependencyProperty TextOrientationProperty =
			DependencyProperty.Register("TextOrientation", typeof(TextOrientation), typeof(GaugeFace),
			new PropertyMetadata(TextOrientation.Horizontal, UpdateRequired));

		public TextPosition TextPosition
		{
			get { return (TextPosition)GetValue(TextPositionProperty); }
			set { SetValue(TextPositionProperty, value); }
		}
		public static readonly DependencyProperty TextPositionProperty =
			DependencyProperty.Register("TextPosition", typeof(TextPosition), typeof(GaugeFace),
			new PropertyMetadata(TextPosition.Outside, UpdateRequired));

		public string LabelFormat
		{
			get { return (string)GetValue(LabelFormatProperty); }
			set { SetValue(LabelFormatProperty, value); }
		}
		/// <summary>
		/// The default "0" format rounds labels to whole numbers. A format with decimals is needed
		/// for fractional spacings.
		/// </summary>
		public static readonly DependencyProperty LabelFormatProperty =
			DependencyProperty.Register("LabelFormat", typeof(string), typeof(GaugeFace),
			new PropertyMetadata("0", UpdateRequired));

		public string LabelFont
		{
			get { return (string)GetValue(LabelFontProperty); }
			set { SetValue(LabelFontProperty, value); }
		}
		public static readonly DependencyProperty LabelFontProperty =
			DependencyProperty.Register("LabelFont", typeof(string), typeof(GaugeFace),
			new PropertyMetadata("Arial", UpdateRequired));

		public double LabelFontSize
		{
			get { return (double)GetValue(LabelFontSizeProperty); }
			set { SetValue(LabelFontSizeProperty, value); }
		}
		public static readonly DependencyProperty LabelFontSizeProperty =
			DependencyProperty.Register("LabelFontSize", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(12.0, UpdateRequired));

		public FontStyle LabelFontStyle
		{
			get { return (FontStyle)GetValue(LabelFontStyleProperty); }
			set { SetValue(LabelFontStyleProperty, value); }
		}
		public static readonly DependencyProperty LabelFontStyleProperty =
			DependencyProperty.Register("LabelFontStyle", typeof(FontStyle), typeof(GaugeFace),
			new PropertyMetadata(FontStyles.Normal, UpdateRequired));

		public FontWeight LabelFontWeight
		{
			get { return (FontWeight)GetValue(LabelFontWeightProperty); }
			set { SetValue(LabelFontWeightProperty, value); }
		}
		public static readonly DependencyProperty LabelFontWeightProperty =
			DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(GaugeFace),
			new PropertyMetadata(FontWeights.Normal, UpdateRequired));

		public Color LabelColor
		{
			get { return (Color)GetValue(LabelColorProperty); }
			set { SetValue(LabelColorProperty, value); }
		}
		public static readonly DependencyProperty LabelColorProperty =
			DependencyProperty.Register("LabelColor", typeof(Color), typeof(GaugeFace),
			new PropertyMetadata(Colors.Black, UpdateRequired));

		/// <summary>
		/// Needle is any UIElement, and it will be rotated relative to the GaugeFace
		/// according to the needleValue, such that the UIElement is initially pointing
		/// in the direction of zero degrees (to the right).
		/// If you need a different initial direction, you can always put the target element
		/// in a canvas which is appropriately rotated ahead of time, e.g. such that
		/// "north" points in the direction of whatever element you want to use for the
		/// needle.
		/// </summary>
		public FrameworkElement Needle
		{
			get { return (FrameworkElement)GetValue(NeedleProperty); }
			set { SetValue(NeedleProperty, value); }
		}
		public static readonly DependencyProperty NeedleProperty =
			DependencyProperty.Register("Needle", typeof(FrameworkElement), typeof(GaugeFace),
			new PropertyMetadata(null, UpdateRequired));

		/// <summary>
		/// FaceLabel can be anything - it's set off so you can put a slick label
		/// on the face of the gauge. It is placed at TextPos.
		/// </summary>
		public FrameworkElement FaceLabel
		{
			get { return (FrameworkElement)GetValue(FaceLabelProperty); }
			set { SetValue(FaceLabelProperty, value); }
		}
		public static readonly DependencyProperty FaceLabelProperty =
			DependencyProperty.Register("FaceLabel", typeof(FrameworkElement), typeof(GaugeFace),
			new PropertyMetadata(null, UpdateRequired));

		public double NeedleValue
		{
			get { return (double)GetValue(NeedleValueProperty); }
			set { SetValue(NeedleValueProperty, value); }
		}
		/// <summary>
		/// Changing this value only turns the needle and raises ValueChanged. It doesn't rebuild
		/// ticks, so it is cheap enough to update on every mouse move.
		/// </summary>
		public static readonly DependencyProperty NeedleValueProperty =
			DependencyProperty.Register("NeedleValue", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, NeedleValueChanged));

		/// <summary>
		/// Runs on every NeedleValue change, even before the first build. In that case the needle
		/// is turned using whatever mapping m_Xform holds at the time.
		/// </summary>
		private static void NeedleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GaugeFace gf = d as GaugeFace;
			gf.UpdateNeedle((double)e.NewValue);
			gf.FireValueChanged((double)e.OldValue, (double)e.NewValue);
		}

		/// <summary>
		/// Good for the business logic - changing the value of the needle (and the UIElement
		/// in the center) directly yourself will not cause the two-way binding to work,
		/// so you need to have Value bound to something.
		/// You could use NeedleValue, but that's not data-store-bound, rather it's 
		/// actually displayed, so if you're gonna reference it somewhere, you should
		/// bind to that.
		/// </summary>
		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(GaugeFace),
			new PropertyMetadata(0.0, Value_Changed));

		private static void Value_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GaugeFace gf = d as GaugeFace;
			// Assigns NeedleValue only when it differs, so the needle update and ValueChanged
			// happen once per real change.
			if ((double)e.NewValue != gf.NeedleValue)
				gf.NeedleValue = (double)e.NewValue;
		}

		/// <summary>
		/// This is used so that when the user clicks on the gauge, they can drag
		/// and have the needle follow their cursor.
		/// </summary>
		public bool IsDragging
		{
			get { return (bool)GetValue(IsDraggingProperty); }
			set { SetValue(IsDraggingProperty, value); }
		}
		/// <summary>
		/// No change callback: the mouse handlers read this flag to decide whether moves and
		/// releases belong to an active drag.
		/// </summary>
		public static readonly DependencyProperty IsDraggingProperty =
			DependencyProperty.Register("IsDragging", typeof(bool), typeof(GaugeFace),
			new PropertyMetadata(false));

		public EditMode EditMode
		{
			get { return (EditMode)GetValue(EditModeProperty); }
			set { SetValue(EditModeProperty, value); }
		}
		public static readonly DependencyProperty EditModeProperty =
			DependencyProperty.Register("EditMode", typeof(EditMode), typeof(GaugeFace),
			new PropertyMetadata(EditMode.Disabled, UpdateRequired));

		/// <summary>
		/// Shared change callback for the layout properties. Any change rebuilds the whole face,
		/// but only after GaugeFace_Loaded has done the first build.
		/// </summary>
		public static void UpdateRequired(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GaugeFace gf = d as GaugeFace;
			if (gf.m_IsLoaded)
			{
				gf.RecomputeTicks();
			}
		}

		private bool m_IsLoaded = false;
		private Path m_MajorTickPath = new Path();
		private Path m_MinorTickPath = new Path();
		private Path m_OutlineTickPath = new Path();
		private Rectangle m_BackgroundRect;
		/// <summary>
		/// Holds the value/angle/point mapping last set by Initialize in RecomputeTicks. Mouse
		/// handling and needle rotation use that state, so they follow the face's most recent
		/// rebuild.
		/// </summary>
		private CircularGaugeTransforms m_Xform = new CircularGaugeTransforms();
	}
}
