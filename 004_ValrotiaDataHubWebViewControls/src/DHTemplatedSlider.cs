/*
 * Implements a templated control that wraps a Slider and two shapes taken from its template, and
 * paints them with gradients built from its dependency properties. A value set on SliderValue is
 * pushed into the template slider, and a drag on that slider is written back into SliderValue, so
 * both paths end in the same property callback, which raises SliderValueChanged. Value, range,
 * color, format and visibility changes all funnel into UpdateStates. UpdateStates toggles the
 * label parts, rebuilds the slider and shape brushes, sets the error tooltip and switches between
 * the Error and Normal visual states. The brushes are fractions of the slider's laid-out width, so
 * UpdateStates skips them until the template has been applied and the slider has a nonzero
 * ActualWidth.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Declares what a template is expected to supply: named parts and the Error and Normal states
    /// of the ErrorStates group. OnApplyTemplate looks parts up by name with an as-cast, so a
    /// missing or wrongly typed part leaves its field null and the UpdateStates steps that test
    /// that field are skipped.
    /// </summary>
    [TemplatePart(Name = "PART_ErrorIndicatorShape", Type = typeof(Shape))]
    [TemplatePart(Name = "PART_SomethingMissing", Type = typeof(FrameworkElement))]
    [TemplateVisualState(Name = "Error", GroupName = "ErrorStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "ErrorStates")]
    [TemplatePart(Name = "PART_ErrorIndicator", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_LowerShape", Type = typeof(Shape))]
    [TemplatePart(Name = "PART_UpperShape", Type = typeof(Shape))]
    [TemplatePart(Name = "PART_Labels", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ScaleLabels", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ValueLabels", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Slider", Type = typeof(Slider))]    
    public class DHTemplatedSlider : Control
    {
        public DHTemplatedSlider()
        {
            // Makes the control take its default style, and with it its template, from the theme
            // style keyed on this type.
            DefaultStyleKey = typeof(DHTemplatedSlider);
            // OnApplyTemplate may run before any layout, when the slider's width is still 0. This
            // second refresh lets the width-dependent brushes be built.
            Loaded += DHTemplatedSlider_Loaded;
        }

        /// <summary>
        /// Brushes are rebuilt only when UpdateStates runs, that is on load, on template
        /// application or on a property change. Nothing in this class reacts to a later resize on
        /// its own.
        /// </summary>
        private void DHTemplatedSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // Without transitions, so the first visual state appears without animation.
            UpdateStates(false);
        }

        #region Dependency Properties And Callbacks

        /// <summary>
        /// Has no explicit default, so SliderValue starts at 0.0. Against the default optimal range
        /// of 40 to 60, a fresh control is out of range and goes to the Error state on its first
        /// UpdateStates.
        /// </summary>
        public static readonly DependencyProperty SliderValueProperty = DependencyProperty.Register("SliderValue", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(SliderValueChangedCallback));

        /// <summary>
        /// The upper and lower shape values also start at 0.0. Their callbacks mirror them into the
        /// upperShapeValue and lowerShapeValue fields that UpdateStates reads.
        /// </summary>
        public static readonly DependencyProperty UpperShapeValueProperty = DependencyProperty.Register("UpperShapeValue", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(UpperShapeValueChangedCallback));

        public static readonly DependencyProperty LowerShapeValueProperty = DependencyProperty.Register("LowerShapeValue", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(LowerShapeValueChangedCallback));

        /// <summary>
        /// The label properties only raise their change events and do not call UpdateStates. A new
        /// SliderLabel therefore reaches the error tooltip only when that tooltip is next created.
        /// </summary>
        public static readonly DependencyProperty SliderLabelProperty = DependencyProperty.Register("SliderLabel", typeof(string), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(SliderLabelChangedCallback));

        public static readonly DependencyProperty UpperShapeLabelProperty = DependencyProperty.Register("UpperShapeLabel", typeof(string), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(UpperShapeLabelChangedCallback));

        public static readonly DependencyProperty LowerShapeLabelProperty = DependencyProperty.Register("LowerShapeLabel", typeof(string), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(LowerShapeLabelChangedCallback));

        /// <summary>
        /// The callbacks for ErrorIndicator and ErrorIndicatorShape only raise their change events.
        /// The template parts with similar names are found by name in OnApplyTemplate instead.
        /// </summary>
        public static readonly DependencyProperty ErrorIndicatorProperty = DependencyProperty.Register("ErrorIndicator", typeof(FrameworkElement), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(ErrorIndicatorChangedCallback));

        public static readonly DependencyProperty ErrorIndicatorShapeProperty = DependencyProperty.Register("ErrorIndicatorShape", typeof(Shape), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(ErrorIndicatorShapeChangedCallback));

        /// <summary>
        /// Spliced into a composite format item when the error tooltip is built. With the default
        /// "0.0", the bounds 40 and 60 appear as 40.0 and 60.0, formatted with the current culture.
        /// </summary>
        public static readonly DependencyProperty NumberFormatProperty = DependencyProperty.Register("NumberFormat", typeof(string), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata("0.0", MiscellaneousCallback));

        /// <summary>
        /// SliderMinimum, SliderMaximum and the two change steps only trigger UpdateStates here.
        /// GetGradientOffsetFromValue computes offsets from the template slider's own Minimum and
        /// Maximum.
        /// </summary>
        public static readonly DependencyProperty SliderMinimumProperty = DependencyProperty.Register("SliderMinimum", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(0.0, MiscellaneousCallback));

        public static readonly DependencyProperty SliderMaximumProperty = DependencyProperty.Register("SliderMaximum", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(100.0, MiscellaneousCallback));

        /// <summary>
        /// Both bounds are inclusive in the error test, so a SliderValue equal to 40 or 60 counts
        /// as within the range.
        /// </summary>
        public static readonly DependencyProperty SliderOptimalRangeMinimumProperty = DependencyProperty.Register("SliderOptimalRangeMinimum", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(40.0, MiscellaneousCallback));

        public static readonly DependencyProperty SliderOptimalRangeMaximumProperty = DependencyProperty.Register("SliderOptimalRangeMaximum", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(60.0, MiscellaneousCallback));

        public static readonly DependencyProperty SliderLargeChangeProperty = DependencyProperty.Register("SliderLargeChange", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(10.0, MiscellaneousCallback));

        public static readonly DependencyProperty SliderSmallChangeProperty = DependencyProperty.Register("SliderSmallChange", typeof(double), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(1.0, MiscellaneousCallback));

        /// <summary>
        /// When a Show flag is false, UpdateStates sets its part to Collapsed, so the part takes no
        /// layout space.
        /// </summary>
        public static readonly DependencyProperty ShowLabelsProperty = DependencyProperty.Register("ShowLabels", typeof(bool), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(true, MiscellaneousCallback));

        public static readonly DependencyProperty ShowValuesProperty = DependencyProperty.Register("ShowValues", typeof(bool), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(true, MiscellaneousCallback));

        public static readonly DependencyProperty ShowScaleProperty = DependencyProperty.Register("ShowScale", typeof(bool), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(true, MiscellaneousCallback));

        /// <summary>
        /// Each region of the track gets a left and a right color. UpdateSliderBackground makes the
        /// below, within and above regions meet with hard edges at the optimal range bounds; by
        /// default red fades to yellow below the range, it is green within, and yellow fades to red
        /// above.
        /// </summary>
        public static readonly DependencyProperty SliderColorBelowOptimalRangeLeftProperty = DependencyProperty.Register("SliderColorBelowOptimalRangeLeft", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Red, MiscellaneousCallback));

        public static readonly DependencyProperty SliderColorBelowOptimalRangeRightProperty = DependencyProperty.Register("SliderColorBelowOptimalRangeRight", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Yellow, MiscellaneousCallback));

        public static readonly DependencyProperty SliderColorAboveOptimalRangeLeftProperty = DependencyProperty.Register("SliderColorAboveOptimalRangeLeft", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Yellow, MiscellaneousCallback));

        public static readonly DependencyProperty SliderColorAboveOptimalRangeRightProperty = DependencyProperty.Register("SliderColorAboveOptimalRangeRight", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Red, MiscellaneousCallback));

        public static readonly DependencyProperty SliderColorWithinOptimalRangeLeftProperty = DependencyProperty.Register("SliderColorWithinOptimalRangeLeft", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Green, MiscellaneousCallback));

        public static readonly DependencyProperty SliderColorWithinOptimalRangeRightProperty = DependencyProperty.Register("SliderColorWithinOptimalRangeRight", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Green, MiscellaneousCallback));

        /// <summary>
        /// Shape colors fill a gradient from a shape's left edge up to its value. The part past the
        /// value is painted transparent.
        /// </summary>
        public static readonly DependencyProperty UpperShapeColorLeftProperty = DependencyProperty.Register("UpperShapeColorLeft", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Gray, MiscellaneousCallback));

        public static readonly DependencyProperty UpperShapeColorRightProperty = DependencyProperty.Register("UpperShapeColorRight", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Gray, MiscellaneousCallback));

        public static readonly DependencyProperty LowerShapeColorLeftProperty = DependencyProperty.Register("LowerShapeColorLeft", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Gray, MiscellaneousCallback));

        public static readonly DependencyProperty LowerShapeColorRightProperty = DependencyProperty.Register("LowerShapeColorRight", typeof(Color), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(Colors.Gray, MiscellaneousCallback));

        /// <summary>
        /// Copied into the error indicator shape's Fill. With the default null, the shape gets no
        /// fill.
        /// </summary>
        public static readonly DependencyProperty ErrorIndicatorBrushProperty = DependencyProperty.Register("ErrorIndicatorBrush", typeof(Brush), typeof(DHTemplatedSlider),
                                                                                      new PropertyMetadata(null, MiscellaneousCallback));

        /// <summary>
        /// Pushes a new SliderValue into the template slider, refreshes the visuals and raises
        /// SliderValueChanged. It runs for sets from code and, through slider_ValueChanged, for
        /// user drags. The property system skips the callback when the value is unchanged, which
        /// ends the round trip between the two.
        /// </summary>
        private static void SliderValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            double value = (double)args.NewValue;

            // Before the template is applied there is no slider; the PART_Slider setter gives a
            // new slider the current SliderValue.
            if (uc.slider != null)
            {
                // A Slider keeps its Value within its own Minimum and Maximum. A value outside
                // that range can therefore come back through slider_ValueChanged as the clamped
                // value, nested inside this call.
                uc.slider.Value = value;
            }

            uc.UpdateStates();

            // Raised after UpdateStates, so handlers see the visual state that matches the new
            // value.
            uc.OnSliderValueChanged(new ValueChangedEventArgs(value));
        }

        /// <summary>
        /// Same pattern as the slider value, but there is no template control to sync. The value is
        /// only cached for UpdateShapeBackground.
        /// </summary>
        private static void UpperShapeValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            double value = (double)args.NewValue;
            // UpdateStates reads this cached copy rather than the property.
            uc.upperShapeValue = value;
            uc.UpdateStates();

            uc.OnUpperShapeValueChanged(new ValueChangedEventArgs(value));
        }

        private static void LowerShapeValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            double value = (double)args.NewValue;
            uc.lowerShapeValue = value;
            uc.UpdateStates();

            uc.OnLowerShapeValueChanged(new ValueChangedEventArgs(value));
        }

        /// <summary>
        /// Only forwards the new text to SliderLabelChanged. Null is passed through unchanged.
        /// </summary>
        private static void SliderLabelChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            string value = (string)args.NewValue;

            uc.OnSliderLabelChanged(new LabelChangedEventArgs(value));
        }

        private static void UpperShapeLabelChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            string value = (string)args.NewValue;

            uc.OnUpperShapeLabelChanged(new LabelChangedEventArgs(value));
        }

        private static void LowerShapeLabelChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            string value = (string)args.NewValue;

            uc.OnLowerShapeLabelChanged(new LabelChangedEventArgs(value));
        }

        /// <summary>
        /// Only forwards the new element to ErrorIndicatorChanged.
        /// </summary>
        private static void ErrorIndicatorChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            FrameworkElement value = (FrameworkElement)args.NewValue;

            uc.OnErrorIndicatorChanged(new FrameworkElementChangedEventArgs(value));
        }

        private static void ErrorIndicatorShapeChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            Shape value = (Shape)args.NewValue;

            uc.OnErrorIndicatorShapeChanged(new FrameworkElementChangedEventArgs(value));
        }

        /// <summary>
        /// Shared by every property whose change needs only a visual refresh: ranges, change steps,
        /// visibility flags, colors, the number format and the error brush.
        /// </summary>
        private static void MiscellaneousCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DHTemplatedSlider uc = (DHTemplatedSlider)obj;
            uc.UpdateStates();
        }
        #endregion
        #region Events
        /// <summary>
        /// Custom delegates let each event carry a strongly typed payload.
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
        public delegate void LabelChangedEventHandler(object sender, LabelChangedEventArgs e);
        public delegate void FrameworkElementChangedEventHandler(object sender, FrameworkElementChangedEventArgs e);

        public event ValueChangedEventHandler SliderValueChanged;
        public event ValueChangedEventHandler UpperShapeValueChanged;
        public event ValueChangedEventHandler LowerShapeValueChanged;

        public event LabelChangedEventHandler SliderLabelChanged;
        public event LabelChangedEventHandler UpperShapeLabelChanged;
        public event LabelChangedEventHandler LowerShapeLabelChanged;

        public event FrameworkElementChangedEventHandler ErrorIndicatorChanged;
        public event FrameworkElementChangedEventHandler ErrorIndicatorShapeChanged;

        /// <summary>
        /// The three EventArgs classes are read-only wrappers whose value is fixed in the
        /// constructor.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {
            private double _value;
            public ValueChangedEventArgs(double value) { _value = value; }
            public double Value { get { return _value; } }
        }

        public class LabelChangedEventArgs : EventArgs
        {
            private string _value;
            public LabelChangedEventArgs(string value) { _value = value; }
            public string Value { get { return _value; } }
        }

        public class FrameworkElementChangedEventArgs : EventArgs
        {
            private FrameworkElement _value;
            public FrameworkElementChangedEventArgs(FrameworkElement value) { _value = value; }
            public FrameworkElement Value { get { return _value; } }
        }

        /// <summary>
        /// Protected virtual raisers let a subclass react to a change. An override that does not
        /// call the base suppresses the event.
        /// </summary>
        protected virtual void OnSliderValueChanged(ValueChangedEventArgs e)
        {
            // Copying the delegate to a local before the null test means a handler removed between
            // the test and the call cannot cause a null invocation. The other raisers repeat this
            // pattern.
            ValueChangedEventHandler handler = SliderValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnUpperShapeValueChanged(ValueChangedEventArgs e)
        {
            ValueChangedEventHandler handler = UpperShapeValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnLowerShapeValueChanged(ValueChangedEventArgs e)
        {
            ValueChangedEventHandler handler = LowerShapeValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnSliderLabelChanged(LabelChangedEventArgs e)
        {
            LabelChangedEventHandler handler = SliderLabelChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnUpperShapeLabelChanged(LabelChangedEventArgs e)
        {
            LabelChangedEventHandler handler = UpperShapeLabelChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnLowerShapeLabelChanged(LabelChangedEventArgs e)
        {
            LabelChangedEventHandler handler = LowerShapeLabelChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnErrorIndicatorChanged(FrameworkElementChangedEventArgs e)
        {
            FrameworkElementChangedEventHandler handler = ErrorIndicatorChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnErrorIndicatorShapeChanged(FrameworkElementChangedEventArgs e)
        {
            FrameworkElementChangedEventHandler handler = ErrorIndicatorShapeChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// slider_ValueChanged writes user drags into this property as a local value. In WPF, that
        /// replaces a one-way binding on SliderValue but goes through a two-way one.
        /// </summary>
        public double SliderValue
        {
            get { return (double)GetValue(SliderValueProperty); }
            set { SetValue(SliderValueProperty, value); }
        }

        public double UpperShapeValue
        {
            get { return (double)GetValue(UpperShapeValueProperty); }
            set { SetValue(UpperShapeValueProperty, value); }
        }

        public double LowerShapeValue
        {
            get { return (double)GetValue(LowerShapeValueProperty); }
            set { SetValue(LowerShapeValueProperty, value); }
        }

        public string SliderLabel
        {
            get { return (string)GetValue(SliderLabelProperty); }
            set { SetValue(SliderLabelProperty, value); }
        }

        public string UpperShapeLabel
        {
            get { return (string)GetValue(UpperShapeLabelProperty); }
            set { SetValue(UpperShapeLabelProperty, value); }
        }

        public string LowerShapeLabel
        {
            get { return (string)GetValue(LowerShapeLabelProperty); }
            set { SetValue(LowerShapeLabelProperty, value); }
        }

        public string NumberFormat
        {
            get { return (string)GetValue(NumberFormatProperty); }
            set { SetValue(NumberFormatProperty, value); }
        }

        public FrameworkElement ErrorIndicator
        {
            get { return (FrameworkElement)GetValue(ErrorIndicatorProperty); }
            set { SetValue(ErrorIndicatorProperty, value); }
        }

        public Shape ErrorIndicatorShape
        {
            get { return (Shape)GetValue(ErrorIndicatorShapeProperty); }
            set { SetValue(ErrorIndicatorShapeProperty, value); }
        }

        public double SliderMinimum
        {
            get { return (double)GetValue(SliderMinimumProperty); }
            set { SetValue(SliderMinimumProperty, value); }
        }

        public double SliderMaximum
        {
            get { return (double)GetValue(SliderMaximumProperty); }
            set { SetValue(SliderMaximumProperty, value); }
        }

        public double SliderOptimalRangeMinimum
        {
            get { return (double)GetValue(SliderOptimalRangeMinimumProperty); }
            set { SetValue(SliderOptimalRangeMinimumProperty, value); }
        }

        public double SliderOptimalRangeMaximum
        {
            get { return (double)GetValue(SliderOptimalRangeMaximumProperty); }
            set { SetValue(SliderOptimalRangeMaximumProperty, value); }
        }

        public double SliderLargeChange
        {
            get { return (double)GetValue(SliderLargeChangeProperty); }
            set { SetValue(SliderLargeChangeProperty, value); }
        }

        public double SliderSmallChange
        {
            get { return (double)GetValue(SliderSmallChangeProperty); }
            set { SetValue(SliderSmallChangeProperty, value); }
        }

        public bool ShowLabels
        {
            get { return (bool)GetValue(ShowLabelsProperty); }
            set { SetValue(ShowLabelsProperty, value); }
        }

        public bool ShowValues
        {
            get { return (bool)GetValue(ShowValuesProperty); }
            set { SetValue(ShowValuesProperty, value); }
        }

        public bool ShowScale
        {
            get { return (bool)GetValue(ShowScaleProperty); }
            set { SetValue(ShowScaleProperty, value); }
        }

        public Color SliderColorBelowOptimalRangeLeft
        {
            get { return (Color)GetValue(SliderColorBelowOptimalRangeLeftProperty); }
            set { SetValue(SliderColorBelowOptimalRangeLeftProperty, value); }
        }

        public Color SliderColorBelowOptimalRangeRight
        {
            get { return (Color)GetValue(SliderColorBelowOptimalRangeRightProperty); }
            set { SetValue(SliderColorBelowOptimalRangeRightProperty, value); }
        }

        public Color SliderColorAboveOptimalRangeLeft
        {
            get { return (Color)GetValue(SliderColorAboveOptimalRangeLeftProperty); }
            set { SetValue(SliderColorAboveOptimalRangeLeftProperty, value); }
        }

        public Color SliderColorAboveOptimalRangeRight
        {
            get { return (Color)GetValue(SliderColorAboveOptimalRangeRightProperty); }
            set { SetValue(SliderColorAboveOptimalRangeRightProperty, value); }
        }

        public Color SliderColorWithinOptimalRangeLeft
        {
            get { return (Color)GetValue(SliderColorWithinOptimalRangeLeftProperty); }
            set { SetValue(SliderColorWithinOptimalRangeLeftProperty, value); }
        }

        public Color SliderColorWithinOptimalRangeRight
        {
            get { return (Color)GetValue(SliderColorWithinOptimalRangeRightProperty); }
            set { SetValue(SliderColorWithinOptimalRangeRightProperty, value); }
        }

        public Color UpperShapeColorLeft
        {
            get { return (Color)GetValue(UpperShapeColorLeftProperty); }
            set { SetValue(UpperShapeColorLeftProperty, value); }
        }

        public Color UpperShapeColorRight
        {
            get { return (Color)GetValue(UpperShapeColorRightProperty); }
            set { SetValue(UpperShapeColorRightProperty, value); }
        }

        public Color LowerShapeColorLeft
        {
            get { return (Color)GetValue(LowerShapeColorLeftProperty); }
            set { SetValue(LowerShapeColorLeftProperty, value); }
        }

        public Color LowerShapeColorRight
        {
            get { return (Color)GetValue(LowerShapeColorRightProperty); }
            set { SetValue(LowerShapeColorRightProperty, value); }
        }

        public Brush ErrorIndicatorBrush
        {
            get { return (Brush)GetValue(ErrorIndicatorBrushProperty); }
            set { SetValue(ErrorIndicatorBrushProperty, value); }
        }
        #endregion
        #region Template Parts And Corresponding Property Callbacks
        /// <summary>
        /// Optional label and indicator parts. UpdateStates only toggles or uses each one when it
        /// was found.
        /// </summary>
        private FrameworkElement PART_Labels;
        private FrameworkElement PART_ValueLabels;
        private FrameworkElement PART_ScaleLabels;
        private FrameworkElement PART_ErrorIndicator;

        /// <summary>
        /// Re-reads every part whenever a template is applied, so a replacement template brings in
        /// its own parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            PART_Labels = GetTemplateChild("PART_Labels") as FrameworkElement;
            PART_ValueLabels = GetTemplateChild("PART_ValueLabels") as FrameworkElement;
            PART_ScaleLabels = GetTemplateChild("PART_ScaleLabels") as FrameworkElement;
            PART_ErrorIndicator = GetTemplateChild("PART_ErrorIndicator") as FrameworkElement;
            PART_ErrorIndicatorShape = GetTemplateChild("PART_ErrorIndicatorShape") as Shape;
            // Assigned through the property setter, which unhooks any previous slider, syncs the
            // new one with SliderValue and subscribes to its changes.
            PART_Slider = GetTemplateChild("PART_Slider") as Slider;
            PART_UpperShape = GetTemplateChild("PART_UpperShape") as Shape;
            PART_LowerShape = GetTemplateChild("PART_LowerShape") as Shape;
            
            // Without transitions. The width-dependent brushes are skipped here if the slider has
            // not been laid out yet.
            UpdateStates(false);
        }

        /// <summary>
        /// slider, upperShape and lowerShape back the private PART_ properties. UpdateStates reads
        /// them both directly and through those properties, which refer to the same objects.
        /// </summary>
        private Shape PART_ErrorIndicatorShape;
        private Slider slider;
        private Shape upperShape;
        private Shape lowerShape;
        /// <summary>
        /// Both start at 0.0, matching their properties' defaults, and are kept current only by the
        /// property callbacks.
        /// </summary>
        private double upperShapeValue;
        private double lowerShapeValue;

        /// <summary>
        /// A property rather than a field, so every slider assignment runs the hook-up logic in the
        /// setter.
        /// </summary>
        private Slider PART_Slider
        {
            get { return slider; }
            set
            {
                // Unhooks the previous slider so a discarded template no longer writes into
                // SliderValue.
                if (slider != null)
                {
                    slider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
                }

                slider = value;

                if (slider != null)
                {
                    // The value is pushed before subscribing, so this initial sync does not fire
                    // slider_ValueChanged and write back into SliderValue.
                    slider.Value = SliderValue;
                    slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
                }
            }
        }

        /// <summary>
        /// Plain wrappers with no hook-up; the shapes are only painted, never listened to.
        /// </summary>
        private Shape PART_UpperShape
        {
            get { return upperShape; }
            set { upperShape = value; }
        }

        private Shape PART_LowerShape
        {
            get { return lowerShape; }
            set { lowerShape = value; }
        }

        /// <summary>
        /// Copies user input from the template slider into SliderValue. Its callback pushes the
        /// same value back, raising no further slider change, and then raises SliderValueChanged.
        /// UpdateStates runs once more here afterwards.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderValue = e.NewValue;
            UpdateStates();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// The refresh used for changes after the first load; it animates state changes.
        /// </summary>
        private void UpdateStates()
        {
            UpdateStates(true);
        }

        /// <summary>
        /// Applies all properties to the parts in a fixed order: label visibility, slider gradient,
        /// error indicator fill, shape gradients, then tooltip and visual state. Each step uses
        /// only current property values, so repeated calls give the same result.
        /// </summary>
        private void UpdateStates(bool useTransitions)
        {
            //Labels
            if (PART_Labels != null)
            {
                // The same on/off mapping is used for the value and scale label parts below.
                PART_Labels.Visibility = ShowLabels ? Visibility.Visible : Visibility.Collapsed;
            }

            //Value labels
            if (PART_ValueLabels != null)
            {
                PART_ValueLabels.Visibility = ShowValues ? Visibility.Visible : Visibility.Collapsed;
            }

            //Scale labels
            if (PART_ScaleLabels != null)
            {
                PART_ScaleLabels.Visibility = ShowScale ? Visibility.Visible : Visibility.Collapsed;
            }

            //Slider
            if (PART_Slider != null)
            {
                // The slider gradient and the shape gradients return early while
                // slider.ActualWidth is 0, because their offsets are fractions of that width.
                UpdateSliderBackground();
            }

            //Error indicator
            if (slider != null)
            {
                // Needs the slider because the fill waits for the same width test as the
                // gradients.
                UpdateErrorIndicatorFill();
            }

            //Shapes
            if (upperShape != null)
            {
                // Transparent is passed for both colors past the value, so only the left part is
                // painted. For example, with value 50 on a 0 to 100 slider, the left half gets the
                // left-to-right gradient.
                UpdateShapeBackground(upperShape, upperShapeValue, UpperShapeColorLeft, UpperShapeColorRight, Colors.Transparent, Colors.Transparent);
            }

            if (PART_LowerShape != null)
            {
                UpdateShapeBackground(lowerShape, lowerShapeValue, LowerShapeColorLeft, LowerShapeColorRight, Colors.Transparent, Colors.Transparent);
            }
            
            //Error state
            if (SliderValue < SliderOptimalRangeMinimum || SliderValue > SliderOptimalRangeMaximum)
            {
                // The tooltip is created only when none is set, so its text is not rebuilt while
                // the control stays in error. With label "Flow" and the default range and format
                // it reads "Flow is outside optimal range (40.0 to 60.0)".
                if (PART_ErrorIndicator != null && ToolTipService.GetToolTip(PART_ErrorIndicator) == null)
                {
                    string toolTipString = string.Format("{0} is outside optimal range ({1:" + NumberFormat + "} to {2:" + NumberFormat + "})",
                                                            SliderLabel, SliderOptimalRangeMinimum, SliderOptimalRangeMaximum);
                    ToolTipService.SetToolTip(PART_ErrorIndicator, toolTipString);
                    // Opens the tooltip to the right of the indicator.
                    ToolTipService.SetPlacement(PART_ErrorIndicator, System.Windows.Controls.Primitives.PlacementMode.Right);
                }

                // Switches to the Error state of the ErrorStates group declared on the class.
                VisualStateManager.GoToState(this, "Error", useTransitions);
            }
            else
            {
                // Clearing the tooltip when the value returns to range lets the next excursion
                // build fresh text from the then-current label, range and format.
                if (PART_ErrorIndicator != null && ToolTipService.GetToolTip(PART_ErrorIndicator) != null)
                {
                    ToolTipService.SetToolTip(PART_ErrorIndicator, null);
                }

                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }
        }

        /// <summary>
        /// Builds a horizontal gradient for the slider track that marks the optimal range. On a 214
        /// pixel slider over 0 to 100, the default range 40 to 60 maps to offsets 87/214 ≈ 0.407
        /// and 127/214 ≈ 0.593.
        /// </summary>
        private void UpdateSliderBackground()
        {
            if (slider.ActualWidth > 0)
            {
                double offsetMinimum = GetGradientOffsetFromValue(SliderOptimalRangeMinimum);
                double offsetMaximum = GetGradientOffsetFromValue(SliderOptimalRangeMaximum);

                LinearGradientBrush gb = new LinearGradientBrush();
                gb.StartPoint = new System.Windows.Point(0, 0.5);

                gb.EndPoint = new System.Windows.Point(1, 0.5);
                GradientStop gs;

                // Six stops in three pairs. Each boundary carries two stops at the same offset,
                // which gives an abrupt color change instead of a blend. The test requires both
                // offsets strictly inside 0 to 1 and in ascending order.
                if (offsetMinimum > 0 && offsetMaximum < 1 && offsetMinimum < offsetMaximum)
                {
                    gs = new GradientStop();
                    gs.Color = SliderColorBelowOptimalRangeLeft;
                    gs.Offset = 0;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();
                    gs.Color = SliderColorBelowOptimalRangeRight;
                    gs.Offset = offsetMinimum;
                    gb.GradientStops.Add(gs);

                    gs = new GradientStop();
                    gs.Color = SliderColorWithinOptimalRangeLeft;
                    gs.Offset = offsetMinimum;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();
                    gs.Color = SliderColorWithinOptimalRangeRight;
                    gs.Offset = offsetMaximum;
                    gb.GradientStops.Add(gs);

                    gs = new GradientStop();
                    gs.Color = SliderColorAboveOptimalRangeLeft;
                    gs.Offset = offsetMaximum;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();
                    gs.Color = SliderColorAboveOptimalRangeRight;
                    gs.Offset = 1;
                    gb.GradientStops.Add(gs);
                }
                else
                {
                    // Used when the range cannot be drawn, for example when the optimal minimum
                    // equals or exceeds the maximum. The whole track then uses the within-range
                    // colors.
                    gs = new GradientStop();
                    gs.Color = SliderColorWithinOptimalRangeLeft;
                    gs.Offset = 0;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();
                    gs.Color = SliderColorWithinOptimalRangeRight;
                    gs.Offset = 1;
                    gb.GradientStops.Add(gs);
                }

                // A new brush is assigned on every refresh. As a local value, it takes precedence
                // over any Background a style sets on the slider.
                slider.Background = gb;
            }
        }

        /// <summary>
        /// Applies ErrorIndicatorBrush only once the slider has width and the indicator shape
        /// exists, so the fill follows the same timing as the gradients.
        /// </summary>
        private void UpdateErrorIndicatorFill()
        {
            if (slider.ActualWidth <= 0 || PART_ErrorIndicatorShape == null)
            {
                return;
            }

            PART_ErrorIndicatorShape.Fill = ErrorIndicatorBrush;
        }

        /// <summary>
        /// Paints elm from its left edge to the value's offset with colorMinimum blending to
        /// colorValueBelow. From there to the right edge it blends colorValueAbove to colorMaximum.
        /// Shapes get Fill, Controls get Background, and any other element is left unchanged.
        /// </summary>
        private void UpdateShapeBackground(FrameworkElement elm, double value, Color colorMinimum, Color colorValueBelow, Color colorValueAbove, Color colorMaximum)
        {
            if (slider.ActualWidth > 0)
            {
                double offset = GetGradientOffsetFromValue(value);

                LinearGradientBrush gb = new LinearGradientBrush();
                gb.StartPoint = new System.Windows.Point(0, 0.5);
                GradientStop gs = new GradientStop();

                gb.EndPoint = new System.Windows.Point(1, 0.5);

                // Each half is added only when it has width. For widths of 14 pixels and more, the
                // offset lies strictly between 0 and 1, so both halves are present and meet
                // sharply at the offset.
                if (offset > 0)
                {
                    gs.Color = colorMinimum;
                    gs.Offset = 0;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();
                    gs.Color = colorValueBelow;
                    gs.Offset = offset;
                    gb.GradientStops.Add(gs);
                }

                if (offset < 1)
                {
                    gs = new GradientStop();
                    gs.Color = colorValueAbove;
                    gs.Offset = offset;
                    gb.GradientStops.Add(gs);
                    gs = new GradientStop();

                    gs.Color = colorMaximum;
                    gs.Offset = 1;
                    gb.GradientStops.Add(gs);
                }

                if (elm is Shape)
                {
                    ((Shape)elm).Fill = gb;
                }
                else if (elm is Control)
                {
                    ((Control)elm).Background = gb;
                }
            }
        }

        /// <summary>
        /// Maps a value to a gradient offset that lines up with the slider's usable track, leaving
        /// minimumGradientStopWidth / 2 = 7 pixels at each end.
        /// </summary>
        private double GetGradientOffsetFromValue(double value)
        {
            double minimumGradientStopWidth = 14;
            // The value's position as a fraction of the slider's own Minimum to Maximum span.
            double factor = (value - slider.Minimum) / (slider.Maximum - slider.Minimum);
            // Clamping pins out-of-range values to the ends; for example, 150 on a 0 to 100 slider
            // gives 1, and -10 gives 0.
            factor = Math.Min(Math.Max(factor, 0), 1);

            // Scales the fraction into the width minus 14 pixels, shifts it by 7 and divides by
            // the width. On a 214 pixel slider, 0 gives 7/214 ≈ 0.033, 50 gives 107/214 = 0.5 and
            // 100 gives 207/214 ≈ 0.967.
            factor = ((minimumGradientStopWidth / 2) + (factor * (slider.ActualWidth - minimumGradientStopWidth))) / slider.ActualWidth;

            return factor;
        }
        #endregion
    }
}
