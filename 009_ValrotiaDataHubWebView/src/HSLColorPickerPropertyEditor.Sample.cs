using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The colour picker's sample: the chosen hue, the saturation (across) and value (down) picked
    /// on the sample square, and the alpha.
    /// </summary>
    public partial class HSLColorPickerPropertyEditor
    {
        /// <summary>
        /// Works out the chosen colour from the hue, the marker on the sample square and the alpha,
        /// and shows it: marker, final sample, alpha bar, text boxes. A change the user makes is
        /// offered to the property grid as a preview.
        /// </summary>
        void UpdateSample()
        {
            if (rectSample == null)
                return;

            double saturation = rectSample.Width > 0 ? Limit(m_SampleX / rectSample.Width, 0, 1) : 0;
            double value = rectSample.Height > 0 ? (1 - Limit(m_SampleY / rectSample.Height, 0, 1)) * 255 : 255;
            m_SelectedColor = ColorSpace.ConvertHsvToRgb(m_SelectedHue, saturation, value);
            m_SelectedColorWithAlpha = Color.FromArgb(m_SelectedAlpha, m_SelectedColor.R, m_SelectedColor.G, m_SelectedColor.B);

            sampleSelector.SetValue(Canvas.LeftProperty, m_SampleX - (sampleSelector.Width / 2));
            sampleSelector.SetValue(Canvas.TopProperty, m_SampleY - (sampleSelector.Height / 2));
            rectFinalSampleWithAlpha.Fill = new SolidColorBrush(m_SelectedColorWithAlpha);
            rectAlphaGradient.Fill = new LinearGradientBrush(m_SelectedColor, Color.FromArgb(0, m_SelectedColor.R, m_SelectedColor.G, m_SelectedColor.B), 90);
            SetTextBoxTextForColor(m_SelectedColorWithAlpha);

            if (!m_RevertingToSavedColor)
            {
                // The preview comes back as Value; it must not move the colour Cancel restores.
                m_SuspendChangesToSavedColor = true;
                FireValueUpdated(this, true, m_SelectedColorWithAlpha);
                m_SuspendChangesToSavedColor = false;
            }
        }

        /// <summary>
        /// Hue, saturation and value (HSV) against red, green and blue.
        /// </summary>
        static class ColorSpace
        {
            /// <summary>
            /// H in degrees (0..360), S from 0 to 1, V from 0 to 255.
            /// </summary>
            public struct Hsv
            {
                public double H;
                public double S;
                public double V;
            }

            /// <summary>
            /// The fully saturated colour at a position on the hue bar: 6 x 255 steps from red
            /// through yellow, green, cyan, blue and magenta back to red.
            /// </summary>
            public static Color GetColorFromPosition(int position)
            {
                position = ((position % 1530) + 1530) % 1530;
                byte rise = (byte)(position % 255), fall = (byte)(255 - position % 255);
                switch (position / 255)
                {
                    case 0: return Color.FromRgb(255, rise, 0);
                    case 1: return Color.FromRgb(fall, 255, 0);
                    case 2: return Color.FromRgb(0, 255, rise);
                    case 3: return Color.FromRgb(0, fall, 255);
                    case 4: return Color.FromRgb(rise, 0, 255);
                    default: return Color.FromRgb(255, 0, fall);
                }
            }

            public static Hsv ConvertRgbToHsv(byte r, byte g, byte b)
            {
                double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), delta = max - min;
                double h = 0;
                if (delta > 0)
                {
                    if (max == r) h = 60 * (((g - b) / delta) % 6);
                    else if (max == g) h = 60 * (((b - r) / delta) + 2);
                    else h = 60 * (((r - g) / delta) + 4);
                }
                if (h < 0) h += 360;
                return new Hsv { H = h, S = max == 0 ? 0 : delta / max, V = max };
            }

            public static Color ConvertHsvToRgb(double h, double s, double v)
            {
                double c = v * s, x = c * (1 - Math.Abs((h / 60) % 2 - 1)), m = v - c;
                double r = 0, g = 0, b = 0;
                switch ((int)(((h % 360) + 360) % 360 / 60))
                {
                    case 0: r = c; g = x; break;
                    case 1: r = x; g = c; break;
                    case 2: g = c; b = x; break;
                    case 3: g = x; b = c; break;
                    case 4: r = x; b = c; break;
                    default: r = c; b = x; break;
                }
                return Color.FromRgb((byte)Math.Round(r + m), (byte)Math.Round(g + m), (byte)Math.Round(b + m));
            }
        }
    }
}
