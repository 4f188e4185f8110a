/*
 * Turns byte channel inputs into a composed color and, when a palette name is set, reads matching
 * colors from a palette element on the hosting page. All six input properties share one change
 * callback that recomputes every output, while the three Color properties are outputs written by
 * UpdateOutputValues. Palette lookup depends on m_HostingPage being set; without it only the ARGB
 * output is refreshed. OnApplyTemplate assigns the control's icon image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBColorSelector : DHPBBase
    {
        public DHPBColorSelector()
            :base()
        {
        }

        /// <summary>
        /// Defaults to 0, so a control whose alpha is never set produces a fully transparent
        /// SelectedARGBColor.
        /// </summary>
        public static readonly DependencyProperty AProperty = DependencyProperty.Register("A", typeof(byte), typeof(DHPBColorSelector), new PropertyMetadata((byte)0, new PropertyChangedCallback(Input_Changed)));
        public byte A { get { return (byte)GetValue(AProperty); } set { SetValue(AProperty, value); } }

        public static readonly DependencyProperty RProperty = DependencyProperty.Register("R", typeof(byte), typeof(DHPBColorSelector), new PropertyMetadata((byte)0, new PropertyChangedCallback(Input_Changed)));
        public byte R { get { return (byte)GetValue(RProperty); } set { SetValue(RProperty, value); } }

        public static readonly DependencyProperty GProperty = DependencyProperty.Register("G", typeof(byte), typeof(DHPBColorSelector), new PropertyMetadata((byte)0, new PropertyChangedCallback(Input_Changed)));
        public byte G { get { return (byte)GetValue(GProperty); } set { SetValue(GProperty, value); } }

        public static readonly DependencyProperty BProperty = DependencyProperty.Register("B", typeof(byte), typeof(DHPBColorSelector), new PropertyMetadata((byte)0, new PropertyChangedCallback(Input_Changed)));
        public byte B { get { return (byte)GetValue(BProperty); } set { SetValue(BProperty, value); } }

        public static readonly DependencyProperty ColorPaletteNameProperty = DependencyProperty.Register("ColorPaletteName", typeof(string), typeof(DHPBColorSelector), new PropertyMetadata(string.Empty, new PropertyChangedCallback(Input_Changed)));
        public string ColorPaletteName { get { return (string)GetValue(ColorPaletteNameProperty); } set { SetValue(ColorPaletteNameProperty, value); } }

        /// <summary>
        /// One-based index into the palette's colors; 0 or a negative value leaves the palette
        /// outputs unchanged.
        /// </summary>
        public static readonly DependencyProperty PaletteColorIndexProperty = DependencyProperty.Register("PaletteColorIndex", typeof(int), typeof(DHPBColorSelector), new PropertyMetadata((int)0, new PropertyChangedCallback(Input_Changed)));
        public int PaletteColorIndex { get { return (int)GetValue(PaletteColorIndexProperty); } set { SetValue(PaletteColorIndexProperty, value); } }

        /// <summary>
        /// The output properties have no change callback, so writing them in UpdateOutputValues
        /// does not trigger another recompute.
        /// </summary>
        public static readonly DependencyProperty SelectedARGBColorProperty = DependencyProperty.Register("SelectedARGBColor", typeof(Color), typeof(DHPBColorSelector), null);
        public Color SelectedARGBColor { get { return (Color)GetValue(SelectedARGBColorProperty); } set { SetValue(SelectedARGBColorProperty, value); } }

        public static readonly DependencyProperty SelectedCustomColorProperty = DependencyProperty.Register("SelectedCustomColor", typeof(Color), typeof(DHPBColorSelector), null);
        public Color SelectedCustomColor { get { return (Color)GetValue(SelectedCustomColorProperty); } set { SetValue(SelectedCustomColorProperty, value); } }

        public static readonly DependencyProperty SelectedThemeColorProperty = DependencyProperty.Register("SelectedThemeColor", typeof(Color), typeof(DHPBColorSelector), null);
        public Color SelectedThemeColor { get { return (Color)GetValue(SelectedThemeColorProperty); } set { SetValue(SelectedThemeColorProperty, value); } }

        /// <summary>
        /// Static callback shared by every input property; it forwards to the instance, so changing
        /// any one input rebuilds all outputs.
        /// </summary>
        private static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dhctl = sender as DHPBColorSelector;
            dhctl.UpdateOutputValues();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The icon is assigned only after base.OnApplyTemplate has run.
            PART_ControlImage.Source = Valrotia.DataHubWebView.ImageHelper.CreateBitmapImage(PART_ControlImage, GetIconUri("PBColorSelector"));
        }

        protected override void UpdateOutputValues()
        {
            // Computed before any palette check, so the ARGB output stays current even when the
            // lookup below returns early.
            SelectedARGBColor = Color.FromArgb(A, R, G, B);
            if (!String.IsNullOrEmpty(ColorPaletteName))
            {
                if (m_HostingPage == null)
                    return;

                // The name is trimmed, so leading or trailing whitespace in ColorPaletteName still
                // finds the element.
                var pe = m_HostingPage.GetNamedElement(ColorPaletteName.Trim());
                if (pe == null)
                    return;

                // Searches the named element's visual children for one implementing
                // IEditorColorPalette; if none is found, the custom and theme outputs keep their
                // previous values.
                var n = pe.FindVisualChild<DependencyObject>(typeof(IEditorColorPalette), null) as IEditorColorPalette;
                if (n != null)
                {
                    if (PaletteColorIndex > 0)
                    {
                        // The custom and theme checks are independent. For example, with index 3,
                        // five custom colors and two theme colors, SelectedCustomColor becomes
                        // CustomColors[2] and SelectedThemeColor is left as it was.
                        if (PaletteColorIndex <= n.CustomColorCount)
                        {
                            SelectedCustomColor = n.CustomColors[PaletteColorIndex - 1];
                        }
                        if (PaletteColorIndex <= n.ThemeColorCount)
                        {
                            // Subtracting one maps the one-based index onto the zero-based array.
                            SelectedThemeColor = n.ThemeColors[PaletteColorIndex - 1];
                        }
                    }
                }
            }
        }
    }
}
