/*
 * Maps one boolean input onto five kinds of output at once: a number, a date and time, a color, a
 * brush and a string, each chosen from its own true/false pair. All eleven input-side properties
 * register the same change callback, so changing Input or any paired value reruns
 * UpdateOutputValues and rewrites every output. The output properties have no callback, and this
 * class writes them only in that method, which makes them the values to bind from. Applying the
 * template also loads the block's icon into the image part that the base class provides.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Converts boolean signal to numeric and/or DateTime signals
    /// </summary>
    public class DHPBBooleanConverter : DHPBBase
    {

        /// <summary>
        /// This is separate from the base's Input1 and Input2, which this block never reads. The
        /// default is false, so the false-side values flow out until something sets it.
        /// </summary>
        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(Boolean), typeof(DHPBBooleanConverter), new PropertyMetadata(false, Input_Changed));
        /// <summary>
        /// The defaults are 1.0 and 0.0, so an unconfigured block turns true into 1 and false into
        /// 0.
        /// </summary>
        public static readonly DependencyProperty ValueIfTrueProperty = DependencyProperty.Register("ValueIfTrue", typeof(Double), typeof(DHPBBooleanConverter), new PropertyMetadata(1.0, Input_Changed));
        public static readonly DependencyProperty ValueIfFalseProperty = DependencyProperty.Register("ValueIfFalse", typeof(Double), typeof(DHPBBooleanConverter), new PropertyMetadata(0.0, Input_Changed));
        /// <summary>
        /// DateTime.Today is read once, when the static fields are initialized. Both defaults are
        /// therefore midnight of the day the class was first used, not the current date each time
        /// they are read.
        /// </summary>
        public static readonly DependencyProperty DateTimeIfTrueProperty = DependencyProperty.Register("DateTimeIfTrue", typeof(DateTime), typeof(DHPBBooleanConverter), new PropertyMetadata(DateTime.Today, Input_Changed));
        public static readonly DependencyProperty DateTimeIfFalseProperty = DependencyProperty.Register("DateTimeIfFalse", typeof(DateTime), typeof(DHPBBooleanConverter), new PropertyMetadata(DateTime.Today, Input_Changed));
        public static readonly DependencyProperty ColorIfTrueProperty = DependencyProperty.Register("ColorIfTrue", typeof(Color), typeof(DHPBBooleanConverter), new PropertyMetadata(Colors.Blue, Input_Changed));
        public static readonly DependencyProperty ColorIfFalseProperty = DependencyProperty.Register("ColorIfFalse", typeof(Color), typeof(DHPBBooleanConverter), new PropertyMetadata(Colors.Red, Input_Changed));
        /// <summary>
        /// The brush and string pairs default to null, so an unconfigured block outputs null for
        /// these whatever the input is.
        /// </summary>
        public static readonly DependencyProperty BrushIfTrueProperty = DependencyProperty.Register("BrushIfTrue", typeof(Brush), typeof(DHPBBooleanConverter), new PropertyMetadata(null, Input_Changed));
        public static readonly DependencyProperty BrushIfFalseProperty = DependencyProperty.Register("BrushIfFalse", typeof(Brush), typeof(DHPBBooleanConverter), new PropertyMetadata(null, Input_Changed));
        public static readonly DependencyProperty StringIfTrueProperty = DependencyProperty.Register("StringIfTrue", typeof(String), typeof(DHPBBooleanConverter), new PropertyMetadata(null, Input_Changed));
        public static readonly DependencyProperty StringIfFalseProperty = DependencyProperty.Register("StringIfFalse", typeof(String), typeof(DHPBBooleanConverter), new PropertyMetadata(null, Input_Changed));
        /// <summary>
        /// Registered without metadata, so the defaults are those of their types and no callback of
        /// their own runs when they are written.
        /// </summary>
        public static readonly DependencyProperty OutputValueProperty = DependencyProperty.Register("OutputValue", typeof(Double), typeof(DHPBBooleanConverter), null);
        public static readonly DependencyProperty OutputDateTimeProperty = DependencyProperty.Register("OutputDateTime", typeof(DateTime), typeof(DHPBBooleanConverter), null);
        public static readonly DependencyProperty OutputColorProperty = DependencyProperty.Register("OutputColor", typeof(Color), typeof(DHPBBooleanConverter), null);
        public static readonly DependencyProperty OutputBrushProperty = DependencyProperty.Register("OutputBrush", typeof(Brush), typeof(DHPBBooleanConverter), null);
        public static readonly DependencyProperty OutputStringProperty = DependencyProperty.Register("OutputString", typeof(String), typeof(DHPBBooleanConverter), null);

        /// <summary>
        /// The base constructor has already hooked Loaded, so outputs are still recomputed when
        /// this control is loaded.
        /// </summary>
        public DHPBBooleanConverter()
        {


        }

        public bool Input
        {
            get { return (bool)this.GetValue(InputProperty); }
            set { this.SetValue(InputProperty, value); }
        }

        public double ValueIfTrue
        {
            get { return (double)this.GetValue(ValueIfTrueProperty); }
            set { this.SetValue(ValueIfTrueProperty, value); }
        }

        public double ValueIfFalse
        {
            get { return (double)this.GetValue(ValueIfFalseProperty); }
            set { this.SetValue(ValueIfFalseProperty, value); }
        }

        public DateTime DateTimeIfTrue
        {
            get { return (DateTime)this.GetValue(DateTimeIfTrueProperty); }
            set { this.SetValue(DateTimeIfTrueProperty, value); }
        }

        public DateTime DateTimeIfFalse
        {
            get { return (DateTime)this.GetValue(DateTimeIfFalseProperty); }
            set { this.SetValue(DateTimeIfFalseProperty, value); }
        }

        public Color ColorIfTrue
        {
            get { return (Color)this.GetValue(ColorIfTrueProperty); }
            set { this.SetValue(ColorIfTrueProperty, value); }
        }

        public Color ColorIfFalse
        {
            get { return (Color)this.GetValue(ColorIfFalseProperty); }
            set { this.SetValue(ColorIfFalseProperty, value); }
        }

        public Brush BrushIfTrue
        {
            get { return (Brush)this.GetValue(BrushIfTrueProperty); }
            set { this.SetValue(BrushIfTrueProperty, value); }
        }

        public Brush BrushIfFalse
        {
            get { return (Brush)this.GetValue(BrushIfFalseProperty); }
            set { this.SetValue(BrushIfFalseProperty, value); }
        }

        public string StringIfTrue
        {
            get { return (string)this.GetValue(StringIfTrueProperty); }
            set { this.SetValue(StringIfTrueProperty, value); }
        }

        public string StringIfFalse
        {
            get { return (string)this.GetValue(StringIfFalseProperty); }
            set { this.SetValue(StringIfFalseProperty, value); }
        }

        public double OutputValue
        {
            get { return (double)this.GetValue(OutputValueProperty); }
            set { this.SetValue(OutputValueProperty, value); }
        }

        public DateTime OutputDateTime
        {
            get { return (DateTime)this.GetValue(OutputDateTimeProperty); }
            set { this.SetValue(OutputDateTimeProperty, value); }
        }

        public Color OutputColor
        {
            get { return (Color)this.GetValue(OutputColorProperty); }
            set { this.SetValue(OutputColorProperty, value); }
        }

        public Brush OutputBrush
        {
            get { return (Brush)this.GetValue(OutputBrushProperty); }
            set { this.SetValue(OutputBrushProperty, value); }
        }

        public string OutputString
        {
            get { return (string)this.GetValue(OutputStringProperty); }
            set { this.SetValue(OutputStringProperty, value); }
        }


        /// <summary>
        /// This is private to this class and distinct from the base's private callback of the same
        /// name. Both forward to the overridden UpdateOutputValues below.
        /// </summary>
        private static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBBooleanConverter).UpdateOutputValues();
        }


        public override void OnApplyTemplate()
        {
            // This must run first, because the base fetches PART_ControlImage, which the next line
            // writes to.
            base.OnApplyTemplate();

            // Loads the PBBooleanConverter icon from the ProgramBlocks folder through GetIconUri.
            // ImageHelper receives the image element as well as the URI.
            this.PART_ControlImage.Source = ImageHelper.CreateBitmapImage(this.PART_ControlImage, GetIconUri("PBBooleanConverter"));
        }

        /// <summary>
        /// Copies one side of each pair into its output. For example, with defaults and Input
        /// false, OutputValue becomes 0.0, OutputColor Red, OutputDateTime the default date, and
        /// OutputBrush and OutputString null. Switching Input to true gives 1.0, Blue, the same
        /// date, null and null. The five writes happen one after another, so a listener bound to an
        /// early output can briefly see the later outputs still holding the previous side's values.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            if (this.Input)
            {
                this.OutputValue = this.ValueIfTrue;
                this.OutputDateTime = this.DateTimeIfTrue;
                this.OutputColor = this.ColorIfTrue;
                this.OutputBrush = this.BrushIfTrue;
                this.OutputString = this.StringIfTrue;
            }
            else
            {
                this.OutputValue = this.ValueIfFalse;
                this.OutputDateTime = this.DateTimeIfFalse;
                this.OutputColor = this.ColorIfFalse;
                this.OutputBrush = this.BrushIfFalse;
                this.OutputString = this.StringIfFalse;
            }
        }
    }
}
