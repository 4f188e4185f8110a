/*
 * Implements a color picker editor built from a hue slider, a saturation/brightness sample area,
 * an alpha slider and ARGB text boxes. OnApplyTemplate looks up the template parts, wires their
 * mouse, focus and key handlers, and then requests binding. Each interaction updates the shared
 * selection state (hue, sample X/Y, alpha) and calls UpdateSample. Incoming values go through
 * Value_Changed, which converts non-Color values, records the color to restore on cancel, and
 * moves the controls through UpdateSampleWithARGBColor. GetValueFromEditor reports
 * m_SelectedColorWithAlpha as the edited value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Valrotia.DataHubWebView.Resources;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
  
namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("color"), PropertyEditorType("brush")]
    public partial class HSLColorPickerPropertyEditor : ExpandedPropertyEditor
    {
        #region Fields

        #region IBind Designated Controls

        /// <summary>
        /// The monitor rectangles receive mouse input, while the matching selector canvases are
        /// only moved to mark the current position.
        /// </summary>
        Rectangle rectHueMonitor, rectSampleMonitor, rectAlphaMonitor;

        Canvas hueSelector;
        Canvas sampleSelector;
        Canvas alphaSelector;

        Rectangle rectSample;
        RadioButton optHex, optDecimal;
        TextBox txtA, txtR, txtG, txtB, txtARGB;

        Rectangle rectFinalSampleWithAlpha;
        Rectangle rectAlphaGradient;

        #endregion

        #region IBind Edit Support fields

        bool m_IsReadOnly = false;
        bool m_HueSliderMouseDown = false;
        bool m_AlphaSliderMouseDown = false;
        bool m_SampleMouseDown = false;
        /// <summary>
        /// Hue in degrees (0 to 360), derived from the hue slider position in UpdateHue.
        /// </summary>
        float m_SelectedHue = 0f;
        byte m_SelectedAlpha = 255;
        /// <summary>
        /// Pixel position inside the sample area; X maps to saturation and Y to inverted
        /// brightness.
        /// </summary>
        double m_SampleX = 0, m_SampleY = 0;
        Color m_SelectedColor;
        Color m_SelectedColorWithAlpha;
        IValueConverter m_ColorConverter;

        /// <summary>
        /// Color that CancelButton_Click restores; Value_Changed refreshes it on each incoming
        /// Color unless m_SuspendChangesToSavedColor is set.
        /// </summary>
        Color m_SavedColor;
        bool m_SuspendChangesToSavedColor;
        bool m_RevertingToSavedColor;
        /// <summary>
        /// Value_Changed moves the controls only after this is set, because the template parts are
        /// null before OnApplyTemplate.
        /// </summary>
        bool m_TemplateApplied;

        #endregion

        #endregion

        #region ExpandedPropertyEditor Overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each named part must exist in the template, because the handler wiring below
            // dereferences every one of these references.
            rectHueMonitor = GetTemplateChild("rectHueMonitor") as Rectangle;
            rectSampleMonitor = GetTemplateChild("rectSampleMonitor") as Rectangle;
            rectAlphaMonitor = GetTemplateChild("rectAlphaMonitor") as Rectangle;

            hueSelector = GetTemplateChild("HueSelector") as Canvas;
            sampleSelector = GetTemplateChild("SampleSelector") as Canvas;
            alphaSelector = GetTemplateChild("AlphaSelector") as Canvas;

            rectSample = GetTemplateChild("rectSample") as Rectangle;
            optHex = GetTemplateChild("optHex") as RadioButton;
            optDecimal = GetTemplateChild("optDecimal") as RadioButton;
            txtA = GetTemplateChild("txtA") as TextBox;
            txtR = GetTemplateChild("txtR") as TextBox;
            txtG = GetTemplateChild("txtG") as TextBox;
            txtB = GetTemplateChild("txtB") as TextBox;
            txtARGB = GetTemplateChild("txtARGB") as TextBox;
            rectFinalSampleWithAlpha = GetTemplateChild("rectFinalSampleWithAlpha") as Rectangle;
            rectAlphaGradient = GetTemplateChild("rectAlphaGradient") as Rectangle;

            rectHueMonitor.MouseLeftButtonDown += rectHueMonitor_MouseLeftButtonDown;
            rectHueMonitor.MouseLeftButtonUp += rectHueMonitor_MouseLeftButtonUp;
            rectHueMonitor.MouseMove += rectHueMonitor_MouseMove;
            rectHueMonitor.MouseLeave += rectHueMonitor_MouseLeave;

            rectSampleMonitor.MouseLeftButtonDown += rectSampleMonitor_MouseLeftButtonDown;
            rectSampleMonitor.MouseLeftButtonUp += rectSampleMonitor_MouseLeftButtonUp;
            rectSampleMonitor.MouseMove += rectSampleMonitor_MouseMove;
            rectSampleMonitor.MouseLeave += rectSampleMonitor_MouseLeave;

            rectAlphaMonitor.MouseLeftButtonDown += rectAlphaMonitor_MouseLeftButtonDown;
            rectAlphaMonitor.MouseLeftButtonUp += rectAlphaMonitor_MouseLeftButtonUp;
            rectAlphaMonitor.MouseMove += rectAlphaMonitor_MouseMove;
            rectAlphaMonitor.MouseLeave += rectAlphaMonitor_MouseLeave;

            optHex.Checked += optHex_Checked;
            optDecimal.Checked += optDecimal_Checked;

            txtA.GotFocus += TextBox_GotFocus;
            txtR.GotFocus += TextBox_GotFocus;
            txtG.GotFocus += TextBox_GotFocus;
            txtB.GotFocus += TextBox_GotFocus;
            txtARGB.GotFocus += TextBox_GotFocus;

            txtA.LostFocus += TextBox_LostFocus;
            txtR.LostFocus += TextBox_LostFocus;
            txtG.LostFocus += TextBox_LostFocus;
            txtB.LostFocus += TextBox_LostFocus;
            txtARGB.LostFocus += TextBox_LostFocus;

            txtA.KeyDown += TextBox_KeyDown;
            txtR.KeyDown += TextBox_KeyDown;
            txtG.KeyDown += TextBox_KeyDown;
            txtB.KeyDown += TextBox_KeyDown;
            txtARGB.KeyDown += TextBox_KeyDown;

            m_SelectedHue = 0;
            m_SelectedAlpha = 255;

            // Starting at the right edge and the top means full saturation and full brightness
            // under the mapping in UpdateSampleWithARGBColor.
            m_SampleX = rectSampleMonitor.Width;
            m_SampleY = 0;

            m_ColorConverter = ConverterHelper.GetConverter("color");

            // Set before FireBindingRequested so that a Value_Changed caused by binding can
            // already update the controls.
            m_TemplateApplied = true;

            FireBindingRequested(this);
        }

        /// <summary>
        /// This editor takes no initialization string; reads return null and writes are ignored.
        /// </summary>
        public override String InitializationString
        {
            get { return null; }
            set { ; }
        }

        /// <summary>
        /// Only OK and Apply follow the read-only state; Cancel stays enabled so a read-only editor
        /// can still be closed.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;

                if (OKButton != null)
                {
                    OKButton.IsEnabled = !m_IsReadOnly;
                    CancelButton.IsEnabled = true;
                    ApplyButton.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Returns early until the converter exists and while Value is null.
        /// </summary>
        public override void Value_Changed()
        {
            if (this.m_ColorConverter == null) return;

            if (this.Value == null) return;

            if (!(this.Value is Color))
            {
                // A non-Color value, such as a brush or a string, is converted and written back to
                // Value, and this call then returns; the code below runs only for Color values.
                object conVal = m_ColorConverter.Convert(this.Value, typeof(Color), null, null);
                if (conVal is Color)
                {
                    this.Value = conVal;
                    return;
                }

                Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(string.Format("Unexpected Value Type ({0}).", this.Value.GetType().Name), true);
                return;
            }

            // The saved color tracks each incoming Color, so Cancel reverts to the last value
            // supplied from outside.
            if (!m_SuspendChangesToSavedColor)
            {
                m_SavedColor = (Color)this.Value;
            }

            if (m_TemplateApplied)
            {
                // Skipped when the incoming color equals the one the editor already shows, so the
                // editor's own output does not reposition the controls again.
                if ((Color)this.Value != m_SelectedColorWithAlpha)
                {
                    UpdateSampleWithARGBColor((Color)(this.Value));
                    return;
                }
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Clamps value into [min, max]; for example, Limit(130, 0, 100) gives 100 and Limit(-5, 0,
        /// 100) gives 0.
        /// </summary>
        double Limit(double value, double min, double max)
        {
            if (value < min) value = min;
            if (value > max) value = max;
            return value;
        }

        void rectHueMonitor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events coming while the drag leaves the
            // rectangle; the drag flag is set only if capture succeeds.
            if ((sender as UIElement).CaptureMouse())
            {
                e.Handled = true;
                m_HueSliderMouseDown = true;
                double yPos = e.GetPosition((UIElement)sender).Y;
                UpdateHue(yPos);
                UpdateSample();
            }
        }

        void rectHueMonitor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_HueSliderMouseDown)
            {
                e.Handled = true;
                m_HueSliderMouseDown = false;
                (sender as UIElement).ReleaseMouseCapture();
            }
        }

        void rectHueMonitor_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_HueSliderMouseDown)
            {
                double yPos = e.GetPosition((UIElement)sender).Y;
                // Under capture the pointer can be outside the slider, so the position is clamped
                // to the slider height.
                yPos = Limit(yPos, 0, rectHueMonitor.ActualHeight);
                UpdateHue(yPos);
                UpdateSample();
            }
        }

        void rectHueMonitor_MouseLeave(object sender, EventArgs e)
        {
        }

        void rectSampleMonitor_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Same capture pattern as the hue slider; this handler leaves the event unhandled.
            if ((sender as UIElement).CaptureMouse())
            {
                m_SampleMouseDown = true;
                rectSampleMonitor_MouseMove(sender, e);
                var pos = e.GetPosition((UIElement)sender);
                m_SampleX = pos.X; m_SampleY = pos.Y;
                UpdateSample();
            }
        }

        void rectSampleMonitor_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (m_SampleMouseDown)
            {
                m_SampleMouseDown = false;
                (sender as UIElement).ReleaseMouseCapture();
            }
        }

        void rectSampleMonitor_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_SampleMouseDown)
            {
                var pos = e.GetPosition((UIElement)sender);
                // Both coordinates are clamped so a drag outside the area pins the marker to its
                // edge.
                m_SampleX = Limit(pos.X, 0, rectSampleMonitor.ActualWidth);
                m_SampleY = Limit(pos.Y, 0, rectSampleMonitor.ActualHeight);
                UpdateSample();
            }
        }

        void rectSampleMonitor_MouseLeave(object sender, EventArgs e)
        {
        }

        void rectAlphaMonitor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender as UIElement).CaptureMouse())
            {
                e.Handled = true;
                m_AlphaSliderMouseDown = true;
                double yPos = e.GetPosition((UIElement)sender).Y;
                UpdateAlpha(yPos);
                UpdateSample();
            }
        }

        void rectAlphaMonitor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_AlphaSliderMouseDown)
            {
                e.Handled = true;
                m_AlphaSliderMouseDown = false;
                (sender as UIElement).ReleaseMouseCapture();
            }
        }

        void rectAlphaMonitor_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_AlphaSliderMouseDown)
            {
                double yPos = e.GetPosition((UIElement)sender).Y;
                yPos = Limit(yPos, 0, rectAlphaMonitor.ActualHeight);
                UpdateAlpha(yPos);
                UpdateSample();
            }
        }

        void rectAlphaMonitor_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Centers the selector on yPos and converts it to degrees; with a height of 200 and yPos
        /// 50, the hue is 90. The same fraction scaled to 255 and multiplied by 6 gives the
        /// position passed to ColorSpace.GetColorFromPosition, here 63.75 × 6 = 382.5, so 382.
        /// </summary>
        void UpdateHue(double yPos)
        {
            hueSelector.SetValue(Canvas.TopProperty, (yPos - (hueSelector.Height / 2)));
            m_SelectedHue = (float)(yPos / rectHueMonitor.Height) * 360;
            double hue = ((yPos / rectHueMonitor.Height) * 255);
            const int NUM_HUES = 6;
            Color hueColor = ColorSpace.GetColorFromPosition((int)(hue * NUM_HUES));
            rectSample.Fill = new SolidColorBrush(hueColor);
        }

        void UpdateAlpha(double yPos)
        {
            // The top of the slider is opaque and the bottom is transparent; with a height of 100
            // and yPos 25, alpha is round(255 × 75 / 100) = 191.
            m_SelectedAlpha = (byte)Math.Round(255 * (rectAlphaMonitor.Height - yPos) / rectAlphaMonitor.Height);
            alphaSelector.SetValue(Canvas.TopProperty, (yPos - (alphaSelector.Height / 2)));
        }

        void optHex_Checked(object sender, RoutedEventArgs e)
        {
            // Switching format re-renders the text boxes through UpdateSample.
            isHex = true;
            UpdateSample();
        }

        void optDecimal_Checked(object sender, RoutedEventArgs e)
        {
            isHex = false;
            UpdateSample();
        }

        /// <summary>
        /// Hex mode writes two uppercase digits per channel (10 becomes "0A"), and decimal mode
        /// writes plain numbers. The combined box gets Color.ToString, which is the "#AARRGGBB"
        /// form.
        /// </summary>
        void SetTextBoxTextForColor(Color c)
        {
            if (isHex)
            {
                txtA.Text = c.A.ToString("X2");
                txtR.Text = c.R.ToString("X2");
                txtG.Text = c.G.ToString("X2");
                txtB.Text = c.B.ToString("X2");
            }
            else
            {
                txtA.Text = c.A.ToString();
                txtR.Text = c.R.ToString();
                txtG.Text = c.G.ToString();
                txtB.Text = c.B.ToString();
            }
            txtARGB.Text = c.ToString();
        }

        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole text on focus lets a typed value replace the old one.
            var tb = sender as TextBox;
            if (null == tb) return;

            // select all text for quick inline editing
            tb.SelectAll();
        }

        /// <summary>
        /// Leaving a box commits it. The combined ARGB box is parsed by getColorFromHexString with
        /// the current color as its second argument, while the channel boxes are read together.
        /// </summary>
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                if (sender == txtARGB)
                    UpdateSampleWithARGBColor(txtARGB.Text.getColorFromHexString(m_SelectedColorWithAlpha));
                else
                    UpdateSampleWithARGBColor(BuildColorFromARGBTextBoxes());
            }
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits in the same way as losing focus, without moving focus.
            if (e.Key == Key.Enter && sender is TextBox)
            {
                if (sender == txtARGB)
                    UpdateSampleWithARGBColor(txtARGB.Text.getColorFromHexString(m_SelectedColorWithAlpha));
                else
                    UpdateSampleWithARGBColor(BuildColorFromARGBTextBoxes());
            }
        }

        /// <summary>
        /// Reads the four channel boxes in the current hex or decimal format and clamps each to
        /// 0..255; for example, "300" becomes 255 and hex "1FF" (511) becomes 255.
        /// </summary>
        Color BuildColorFromARGBTextBoxes()
        {
            int valA = 255, valR = 0, valG = 0, valB = 0;
            NumberStyles baseStyle = isHex ? NumberStyles.HexNumber : NumberStyles.Float;

            // A failed TryParse sets its output to 0, so an empty or invalid box, alpha included,
            // yields 0 rather than the initial value.
            int.TryParse(txtA.Text, baseStyle, null, out valA);
            int.TryParse(txtR.Text, baseStyle, null, out valR);
            int.TryParse(txtG.Text, baseStyle, null, out valG);
            int.TryParse(txtB.Text, baseStyle, null, out valB);
            valA = Math.Min(255, Math.Max(valA, 0));
            valR = Math.Min(255, Math.Max(valR, 0));
            valG = Math.Min(255, Math.Max(valG, 0));
            valB = Math.Min(255, Math.Max(valB, 0));

            return Color.FromArgb((byte)valA, (byte)valR, (byte)valG, (byte)valB);
        }

        void UpdateSampleWithARGBColor(Color c)
        {
            // The scaling below treats H as degrees, S as 0..1 and V as 0..255. Pure red (255, 0,
            // 0) gives H 0, S 1 and V 255, so the marker goes to the right edge and the top.
            var hsv = ColorSpace.ConvertRgbToHsv(c.R, c.G, c.B);

            m_SampleX = hsv.S * rectSample.Width;
            m_SampleY = ((1 - (hsv.V / 255))) * rectSample.Height;

            UpdateHue((hsv.H / 360) * rectHueMonitor.Height);
            // Alpha is inverted onto the slider so UpdateAlpha maps it back. A = 128 gives about
            // 0.498 of the height, and 255 × 0.502 rounds back to 128.
            UpdateAlpha(((1 - (c.A / 255d))) * rectAlphaMonitor.Height);
            UpdateSample();

            return;
        }

        #endregion

        #region ExpandedPropertyEditor Override Methods
        protected override object GetValueFromEditor()
        {
            // The committed value is the full ARGB color, alpha included.
            return m_SelectedColorWithAlpha;
        }

        public override Type GetValueDisplayType()
        {
            // Reports Color as the display type, including when the editor is used for brushes.
            return typeof(Color);
        }

        protected override void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // m_RevertingToSavedColor is true only while the controls are moved back to the saved
            // color, before the base cancel handling runs.
            m_RevertingToSavedColor = true;
            this.UpdateSampleWithARGBColor(m_SavedColor);
            m_RevertingToSavedColor = false;
            base.CancelButton_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// Selects hex or decimal for both displaying and parsing the channel text boxes; decimal
        /// is the default.
        /// </summary>
        bool isHex = false;
    }
}
