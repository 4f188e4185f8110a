/*
 * Draws a range-based progress bar by resizing a templated indicator element inside a templated
 * track element in proportion to where Value sits between Minimum and Maximum. OnApplyTemplate
 * caches the track, indicator and gradient brush. Value, Minimum, Maximum and size changes all
 * recompute the indicator size through UpdateIndicator. Orientation and Position changes first
 * reset the indicator's alignment inside the track, then resize it. GradientDirection changes only
 * move the brush's start and end points.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    #region HVProgress class

    /// <summary>
    /// Progress bar whose indicator fills horizontally, vertically or radially.
    /// </summary>
    [TemplatePart(Name = "ProgressBarTrack", Type= typeof(FrameworkElement))]
    [TemplatePart(Name = "FillGradient", Type = typeof(LinearGradientBrush))]
    [TemplatePart(Name = "ProgressBarIndicator", Type = typeof(FrameworkElement))]
    [TemplateVisualState(Name = "Indeterminate", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Determinate", GroupName = "CommonStates")]
    public class HVProgress : MyRangeBase
    {
        /// <summary>
        /// Wires the size handler here so the indicator is recomputed whenever the control's layout
        /// size changes.
        /// </summary>
        public HVProgress()
        {
            // Makes the control use the default style keyed by this type, whose template supplies
            // the named parts that OnApplyTemplate looks up.
            DefaultStyleKey = typeof(HVProgress);
            Loaded += HVProgress_Loaded;
            // Needed because UpdateIndicator writes absolute Width and Height taken from the
            // track's ActualWidth and ActualHeight, so a resize would otherwise leave stale pixel
            // sizes.
            SizeChanged += HVProgress_SizeChanged;
        }


        /// <summary>
        /// Identifies the Describes the orientation of HVProgress. dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty;

        /// <summary>
        /// Identifies the Describes the Position of HVProgress. dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty;

        /// <summary>
        /// Identifies the Describes the GradientDirection of HVProgress. dependency property.
        /// </summary>
        public static readonly DependencyProperty GradientDirectionProperty;
        /// <summary>
        /// Template parts cached by OnApplyTemplate. They stay null until a template is applied, or
        /// if the template lacks a matching part, so every user checks them for null first.
        /// </summary>
        private FrameworkElement m_Track;
        private FrameworkElement m_Indicator;
        private LinearGradientBrush m_FillBrush;

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // The base call runs first so the range logic has settled Value before the indicator
            // is sized from newValue.
            base.OnValueChanged(oldValue, newValue);
            UpdateIndicator(newValue);
        }

        /// <summary>
        /// Called when [maximum changed].
        /// </summary>
        /// <param name="oldMaximum">The old maximum.</param>
        /// <param name="newMaximum">The new maximum.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            // A new Maximum changes the ratio even though Value is unchanged, so the indicator is
            // rebuilt from the current Value.
            base.OnMaximumChanged(oldMaximum, newMaximum);
            UpdateIndicator(this.Value);
        }

        /// <summary>
        /// Called when [minimum changed].
        /// </summary>
        /// <param name="oldMinimum">The old minimum.</param>
        /// <param name="newMinimum">The new minimum.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            // Same reason as for Maximum: moving the lower bound shifts every ratio.
            base.OnMinimumChanged(oldMinimum, newMinimum);
            UpdateIndicator(this.Value);
        }

        /// <summary>
        /// Builds the visual tree for the <see cref="HVProgress"/> control when a new template is applied.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts yield null when a part is missing or has the wrong type, which leaves
            // the later updates as no-ops.
            m_Track = GetTemplateChild("ProgressBarTrack") as FrameworkElement;
            m_Indicator = GetTemplateChild("ProgressBarIndicator") as FrameworkElement;
            // Searches under the indicator for a LinearGradientBrush named FillGradient. A null
            // indicator or a non-matching result leaves m_FillBrush null.
            m_FillBrush = Valrotia.Helper.Extensions.FindVisualChild<FrameworkElement>(m_Indicator, typeof(LinearGradientBrush), "FillGradient") as LinearGradientBrush;
            // Property callbacks that fired before a template existed found no parts and did
            // nothing, so alignment, size and gradient are reapplied here once the parts are
            // known.
            OrientationChanged();
            GradientChanged();
        }

        /// <summary>
        /// Updates the indicator.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateIndicator(double newValue)
        {
            // Before a template is applied there is nothing to size, so the call silently does
            // nothing.
            if (this.m_Indicator == null || this.m_Track == null)
            {
                return;
            }

            // Before the first layout pass these are 0, so the indicator starts at 0 size until
            // SizeChanged runs this again.
            double trackWidth = this.m_Track.ActualWidth;
            double trackHeight = this.m_Track.ActualHeight;
            // Example: Minimum 0, Maximum 200, Value 50 gives ratio 0.25. With a 400×20 track in
            // Horizontal, Normal mode, the indicator becomes 100 wide and 20 high.
            double ratio = (newValue - Minimum) / (Maximum - Minimum);
            // The ratio is clamped to 0..1, so a value outside the range never makes the indicator
            // larger than the track or negative. For example, Value 250 above gives 1.25, which
            // becomes 1.
            if (ratio < 0d)
            {
                ratio = 0d;
            }
            if (ratio > 1d)
            {
                ratio = 1d;
            }

            // For Normal, Reverse and Center the axis that is not scaled spans the whole track.
            // For the four corner positions that axis is set to 0 instead.
            bool fillsWhole = this.Position == Position.Normal
                              || this.Position == Position.Reverse
                              || this.Position == Position.Center;

            // Radial scales both axes by the same ratio, so the indicator grows from its aligned
            // corner or center as a shrunken copy of the track.
            if (Orientation == ProgressOrientation.Horizontal || Orientation == ProgressOrientation.Radial)
            {
                this.m_Indicator.Width = trackWidth * ratio;
            }
            else if (fillsWhole)
            {
                this.m_Indicator.Width = trackWidth;
            }
            else
            {
                this.m_Indicator.Width = 0d;
            }

            // Mirrors the width logic for the vertical axis. Vertical and Radial scale the height,
            // and Horizontal falls back to full track height or 0 depending on Position.
            if (Orientation == ProgressOrientation.Vertical || Orientation == ProgressOrientation.Radial)
            {
                this.m_Indicator.Height = trackHeight * ratio;
            }
            else if (fillsWhole)
            {
                this.m_Indicator.Height = trackHeight;
            }
            else
            {
                this.m_Indicator.Height = 0d;
            }
        }

        /// <summary>
        /// HVProgresss the size changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HVProgress_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The new size is read from the track's ActualWidth and ActualHeight inside
            // UpdateIndicator, not from e.
            this.UpdateIndicator(this.Value);
        }

        /// <summary>
        /// HVProgresss the loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HVProgress_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.Loaded -= new System.Windows.RoutedEventHandler(this.HVProgress_Loaded);
        }

        /// <summary>
        /// Gradients the changed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GradientChanged()
        {
            // The brush is null when the template has no matching FillGradient, and the direction
            // is then ignored.
            if (this.m_FillBrush == null)
            {
                return;
            }

            // There is no default branch, so any value not listed leaves the brush's current
            // points in place.
            switch (this.GradientDirection)
            {
                // A start of (0,0) and an end of (1,0) run the gradient left to right. The
                // vertical case runs it top to bottom, and the diagonal case runs it corner to
                // corner.
                case GradientDirection.Horizontal:
                    this.m_FillBrush.StartPoint = new Point(0d, 0d);
                    this.m_FillBrush.EndPoint = new Point(1d, 0d);
                    break;
                case GradientDirection.Vertical:
                    this.m_FillBrush.StartPoint = new Point(0d, 0d);
                    this.m_FillBrush.EndPoint = new Point(0d, 1d);
                    break;
                case GradientDirection.Diagonal:
                    this.m_FillBrush.StartPoint = new Point(0d, 0d);
                    this.m_FillBrush.EndPoint = new Point(1d, 1d);
                    break;
                case GradientDirection.None:
                    // Start and end are the same point, which collapses the gradient axis to zero
                    // length.
                    this.m_FillBrush.StartPoint = new Point(0d, 0d);
                    this.m_FillBrush.EndPoint = new Point(0d, 0d);
                    break;
            }
        }

        /// <summary>
        /// Orientations the changed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OrientationChanged()
        {
            // Only the alignment is skipped when there is no indicator. UpdateIndicator below
            // still runs and performs its own null check.
            if (this.m_Indicator != null)
            {
                // Sets horizontal alignment. Corner positions pin the indicator to their side, and
                // Center centers it. Normal and Reverse stretch across a Vertical bar; otherwise
                // they anchor left and right respectively.
                switch (this.Position)
                {
                    case Position.TopLeft:
                    case Position.BottomLeft:
                        this.m_Indicator.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case Position.TopRight:
                    case Position.BottomRight:
                        this.m_Indicator.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case Position.Normal:
                        this.m_Indicator.HorizontalAlignment = Orientation == ProgressOrientation.Vertical
                            ? HorizontalAlignment.Stretch
                            : HorizontalAlignment.Left;
                        break;
                    case Position.Reverse:
                        this.m_Indicator.HorizontalAlignment = Orientation == ProgressOrientation.Vertical
                            ? HorizontalAlignment.Stretch
                            : HorizontalAlignment.Right;
                        break;
                    case Position.Center:
                        this.m_Indicator.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                }

                // Sets vertical alignment. Normal stretches a Horizontal bar and otherwise anchors
                // at the bottom, while Reverse anchors at the top. For example, Radial with Normal
                // gives Left and Bottom, so the indicator grows from the bottom-left corner.
                switch (this.Position)
                {
                    case Position.TopLeft:
                    case Position.TopRight:
                        this.m_Indicator.VerticalAlignment = VerticalAlignment.Top;
                        break;
                    case Position.BottomLeft:
                    case Position.BottomRight:
                        this.m_Indicator.VerticalAlignment = VerticalAlignment.Bottom;
                        break;
                    case Position.Normal:
                        this.m_Indicator.VerticalAlignment = Orientation == ProgressOrientation.Horizontal
                            ? VerticalAlignment.Stretch
                            : VerticalAlignment.Bottom;
                        break;
                    case Position.Reverse:
                        this.m_Indicator.VerticalAlignment = Orientation == ProgressOrientation.Horizontal
                            ? VerticalAlignment.Stretch
                            : VerticalAlignment.Top;
                        break;
                    case Position.Center:
                        this.m_Indicator.VerticalAlignment = VerticalAlignment.Center;
                        break;
                }
            }

            // Position also decides the fillsWhole rule and Orientation decides which axes scale,
            // so the size must be recomputed after every alignment change.
            this.UpdateIndicator(this.Value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the direction of the progress bar. Default is horizontal.
        /// </summary>
        /// <value>The orientation.</value>
        public ProgressOrientation Orientation
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // GetValue returns object, so the stored enum is unboxed here.
                return (ProgressOrientation)GetValue(OrientationProperty);
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// Called when [orientation changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="eventArgs">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void OnOrientationChanged(DependencyObject dependencyObject,
                                                DependencyPropertyChangedEventArgs eventArgs)
        {
            (dependencyObject as HVProgress).OrientationChanged();
        }

        /// <summary>
        /// Gets or sets a value that specifies the position of HVProgress. Default is Normal.
        /// </summary>
        /// <value>The position.</value>
        public Position Position
        {
            // Position drives both the alignment switches and the full-or-zero rule for the axis
            // that is not scaled.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return (Position)GetValue(PositionProperty);
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                SetValue(PositionProperty, value);
            }
        }

        /// <summary>
        /// Called when [position changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="eventArgs">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void OnPositionChanged(DependencyObject dependencyObject,
                                             DependencyPropertyChangedEventArgs eventArgs)
        {
            (dependencyObject as HVProgress).OrientationChanged();
        }

        /// <summary>
        /// Gets or sets a value that Describes the GradientDirection of HVProgress. Default is  Vertical.
        /// </summary>
        /// <value>The gradient direction.</value>
        public GradientDirection GradientDirection
        {
            // GradientDirection affects only the fill brush, never the indicator's size or
            // alignment.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return (GradientDirection)GetValue(GradientDirectionProperty);
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                SetValue(GradientDirectionProperty, value);
            }
        }

        /// <summary>
        /// Called when [gradient direction changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="eventArgs">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void OnGradientDirectionChanged(DependencyObject dependencyObject,
                                                      DependencyPropertyChangedEventArgs eventArgs)
        {
            (dependencyObject as HVProgress).GradientChanged();
        }

        /// <summary>
        /// Initializes the <see cref="HVProgress" /> class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static HVProgress()
        {
            // The dependency property system invokes PropertyChangedCallback only when the
            // effective value changes. The default of Horizontal therefore never fires
            // OnOrientationChanged, which is why OnApplyTemplate calls OrientationChanged
            // directly.
            OrientationProperty = DependencyProperty.Register(
                "Orientation",
                typeof(ProgressOrientation),
                typeof(HVProgress),
                new PropertyMetadata(
                    ProgressOrientation.Horizontal, 
                    new PropertyChangedCallback(
                        OnOrientationChanged)));
            // Position defaults to Normal. Its callback reuses OrientationChanged, because
            // alignment depends on both Position and Orientation.
            PositionProperty = DependencyProperty.Register(
                "Position",
                typeof(Position),
                typeof(HVProgress),
                new PropertyMetadata(
                    Position.Normal, 
                    new PropertyChangedCallback(
                        OnPositionChanged)));
            // GradientDirection defaults to Vertical, so unless this is set, GradientChanged in
            // OnApplyTemplate points the brush from top to bottom.
            GradientDirectionProperty = DependencyProperty.Register(
                "GradientDirection",
                typeof(GradientDirection),
                typeof(HVProgress),
                new PropertyMetadata(
                    GradientDirection.Vertical, 
                    new PropertyChangedCallback(
                        OnGradientDirectionChanged)));
        }
    }
    #endregion
}
