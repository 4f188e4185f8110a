/*
 * Builds and lays out four edge banners (top, bottom, left and right) on the edit canvas for the
 * current interface layout. ApplyBanners is the entry point. It returns early when there is no
 * layout. Otherwise it creates the banner visuals once, then sets brushes, sizes and positions,
 * per-side child configs, visibility and label rotation, in that order. Each banner is a container
 * canvas that holds three layers: a border wrapping a banner canvas, a label grid with a disabled
 * text box, and a transparent cover on top. All of these are kept in per-side fields. Top and
 * bottom are sized first, so left and right fit into the height those two leave.
 */
namespace Valrotia.DataHubWebView
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.CompilerServices;

    using System.Linq;
    using Scripting.SSharp.Runtime;
    using System.Windows.Browser;
    using Valrotia.DataHubWebView.Diagnostics;

    using Valrotia.DataHubWebView.Controls;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using System.Windows.Resources;

    public partial class EditCanvas
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void ApplyBanners()
        {
            
            // With no current layout, nothing below runs. The per-side banner fields may still be
            // null here, and every later step dereferences them.
            if (this.m_CurrentInterfaceLayout == null)
            {
                return;
            }

            // This step must come first, because each following step reads the per-side fields
            // that InitializeBanner fills.
            InitializeBanners();
            SetBannerBackground();    
            
            SetBannerSizeAndPosition();
            // Runs after sizing, so each side's child config is applied once its container
            // dimensions for this pass are set.
            SetBannerInterfaceLayoutChildConfigs();
            SetBannerVisibility();
            SetBannerLabelRotation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void InitializeBanners()
        {
            // Only the top container is checked, as a marker for all four sides. The four calls
            // below always run together, so once top exists the other sides exist too, and repeat
            // calls add no duplicate children to the canvas.
            if (this.m_BannerContainerTop == null)
            {
                InitializeBanner(BannerPosition.Top);
                InitializeBanner(BannerPosition.Bottom);
                InitializeBanner(BannerPosition.Left);
                InitializeBanner(BannerPosition.Right);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void InitializeBanner(BannerPosition bannerPosition)
        {
            // The enum name, such as "Top", becomes the suffix of every element name, giving for
            // example "m_BannerContainerTop".
            String bannerPositionNameFragment = bannerPosition.ToString();

            Canvas container = new Canvas();

            container.Name = "m_BannerContainer" + bannerPositionNameFragment;
            // A transparent brush, unlike a null background, lets the container take hit tests
            // over its whole area.
            container.Background = new SolidColorBrush(Colors.Transparent);
            container.IsHitTestVisible = true;
            // Each side's z-index is offset from ZINDEX_Banners by the enum's integer value, so
            // the four containers stack in a fixed order relative to each other.
            Canvas.SetZIndex(container, ZINDEX_Banners + (int)bannerPosition);
            this.Children.Add(container);
            
            Border border = new Border();
            
            border.Name = "m_BannerBorder" + bannerPositionNameFragment;
            border.HorizontalAlignment = HorizontalAlignment.Stretch;
            border.VerticalAlignment = VerticalAlignment.Stretch;
            border.IsHitTestVisible = true;
            // At -1 the border sits beneath the label grid (9) and the cover (99) inside the same
            // container.
            Canvas.SetZIndex(border, -1);
            container.Children.Add(border);
            
            Canvas banner = new Canvas();

            banner.Name = "m_Banner" + bannerPositionNameFragment;
            banner.HorizontalAlignment = HorizontalAlignment.Stretch;
            banner.VerticalAlignment = VerticalAlignment.Stretch;
            banner.Background = new SolidColorBrush(Colors.Transparent);
            banner.IsHitTestVisible = true;
            Canvas.SetZIndex(banner, -1);
            border.Child = banner;
                        
            Grid labelContainer = new Grid();
            TextBox label = new TextBox();

            labelContainer.Name = "m_BannerLabelContainer" + bannerPositionNameFragment;
            labelContainer.HorizontalAlignment = HorizontalAlignment.Stretch;
            labelContainer.VerticalAlignment = VerticalAlignment.Stretch;
            // Z-index 9 places the label above the border and below the cover.
            Canvas.SetZIndex(labelContainer, 9);
            container.Children.Add(labelContainer);

            label.Name = "m_BannerLabel" + bannerPositionNameFragment;
            label.HorizontalAlignment = HorizontalAlignment.Center;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.FontStyle = FontStyles.Italic;
            label.HorizontalContentAlignment = HorizontalAlignment.Center;
            label.VerticalContentAlignment = VerticalAlignment.Center;
            // Disabled and not hit-testable, so the text box only displays text and cannot take
            // focus or edits.
            label.IsEnabled = false;
            label.IsHitTestVisible = false;            
            labelContainer.Children.Add(label);

            Canvas cover = new Canvas();

            cover.Name = "m_BannerCover" + bannerPositionNameFragment;
            cover.HorizontalAlignment = HorizontalAlignment.Stretch;
            cover.VerticalAlignment = VerticalAlignment.Stretch;
            cover.Background = new SolidColorBrush(Colors.Transparent);
            cover.IsHitTestVisible = true;
            // The cover is topmost in the container, transparent but hit-testable, so pointer
            // input over the banner lands on the cover rather than on the border, banner or label
            // beneath it.
            Canvas.SetZIndex(cover, 99);
            container.Children.Add(cover);      
        
            // A value matching no case, such as None, still adds the elements to the canvas but
            // stores them in no field.
            switch (bannerPosition)
            {
                case BannerPosition.Top:
                    this.m_BannerContainerTop = container;
                    this.m_BannerBorderTop = border;
                    this.m_BannerTop = banner;
                    this.m_BannerLabelContainerTop = labelContainer;
                    this.m_BannerLabelTop = label;
                    this.m_BannerCoverTop = cover;
                    break;
                case BannerPosition.Bottom:
                    this.m_BannerContainerBottom = container;
                    this.m_BannerBorderBottom = border;
                    this.m_BannerBottom = banner;
                    this.m_BannerLabelContainerBottom = labelContainer;
                    this.m_BannerLabelBottom = label;
                    this.m_BannerCoverBottom = cover;
                    break;
                case BannerPosition.Left:
                    this.m_BannerContainerLeft = container;
                    this.m_BannerBorderLeft = border;
                    this.m_BannerLeft = banner;
                    this.m_BannerLabelContainerLeft = labelContainer;
                    this.m_BannerLabelLeft = label;
                    this.m_BannerCoverLeft = cover;
                    break;
                case BannerPosition.Right:
                    this.m_BannerContainerRight = container;
                    this.m_BannerBorderRight = border;
                    this.m_BannerRight = banner;
                    this.m_BannerLabelContainerRight = labelContainer;
                    this.m_BannerLabelRight = label;
                    this.m_BannerCoverRight = cover;
                    break;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]

        private void SetBannerBackground()
        {
            Brush backgroundBrush;
            Brush borderBrush;

            // Coloured backgrounds appear only when the design-mode flag is on, the canvas is not
            // in run mode, and GetBannerPosition returns None for the current layout. Every other
            // path uses transparent brushes.
            if (!m_AreBannerBackgroundsShowingInDesignMode)
            {
                backgroundBrush = new SolidColorBrush(Colors.Transparent);
                borderBrush = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                if (this.IsRunMode())
                {
                    backgroundBrush = new SolidColorBrush(Colors.Transparent);
                    borderBrush = new SolidColorBrush(Colors.Transparent);
                }
                else
                {
                    if (this.GetBannerPosition(this.m_CurrentInterfaceLayout) == BannerPosition.None)
                    {
                        // Alpha 80 out of 255 gives about 31% opacity: green for the top and
                        // bottom brush, blue for the left and right brush.
                        backgroundBrush = new SolidColorBrush(Color.FromArgb(80, 64, 192, 64));
                        borderBrush = new SolidColorBrush(Color.FromArgb(80, 64, 64, 192));
                    }
                    else
                    {
                        backgroundBrush = new SolidColorBrush(Colors.Transparent);
                        borderBrush = new SolidColorBrush(Colors.Transparent);
                    }
                }
            }

            // Top and bottom share one brush and left and right share the other, so the horizontal
            // and vertical bands show different colours. Both brushes go to the Background
            // property.
            this.m_BannerBorderTop.Background = backgroundBrush;
            this.m_BannerBorderBottom.Background = backgroundBrush;
            this.m_BannerBorderLeft.Background = borderBrush;
            this.m_BannerBorderRight.Background = borderBrush;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void SetBannerSizeAndPosition()
        {
            //Calculate width
            this.m_BannerContainerTop.Width = this.m_BannerInterfaceLayoutTop != null ? Math.Min(this.Width, this.m_BannerInterfaceLayoutTop.Width) : 0;
            // A side with no layout gets width 0. Otherwise its layout width is clipped to the
            // canvas width. The right side is clipped to what the left banner leaves: canvas 800,
            // left 200 and a right layout of 700 give a right width of 600.
            this.m_BannerContainerBottom.Width = this.m_BannerInterfaceLayoutBottom != null ? Math.Min(this.Width, this.m_BannerInterfaceLayoutBottom.Width) : 0;
            this.m_BannerContainerLeft.Width = this.m_BannerInterfaceLayoutLeft != null ? Math.Min(this.Width, this.m_BannerInterfaceLayoutLeft.Width) : 0;
            this.m_BannerContainerRight.Width = this.m_BannerInterfaceLayoutRight != null ? Math.Min(this.Width - this.m_BannerContainerLeft.Width, this.m_BannerInterfaceLayoutRight.Width) : 0;

            //Calculate height
            this.m_BannerContainerTop.Height = this.m_BannerInterfaceLayoutTop != null ? Math.Min(this.Height, this.m_BannerInterfaceLayoutTop.Height) : 0;
            // Heights stack. Top takes the smaller of canvas and layout height, bottom gets at
            // most what top leaves, and left and right each get at most what both leave. Example:
            // canvas 600, top 100 and a bottom layout of 550 give bottom 500, so left and right
            // get min(0, layout) = 0.
            this.m_BannerContainerBottom.Height = this.m_BannerInterfaceLayoutBottom != null ? Math.Min(this.Height - this.m_BannerContainerTop.Height, this.m_BannerInterfaceLayoutBottom.Height) : 0;
            this.m_BannerContainerLeft.Height = this.m_BannerInterfaceLayoutLeft != null ? Math.Min(this.Height - this.m_BannerContainerTop.Height - this.m_BannerContainerBottom.Height, this.m_BannerInterfaceLayoutLeft.Height) : 0;
            this.m_BannerContainerRight.Height = this.m_BannerInterfaceLayoutRight != null ? Math.Min(this.Height - this.m_BannerContainerTop.Height - this.m_BannerContainerBottom.Height, this.m_BannerInterfaceLayoutRight.Height) : 0;

            //Calculate positions
            Canvas.SetLeft(this.m_BannerContainerTop, (this.Width - this.m_BannerContainerTop.Width) / 2);
            // Top is pinned to y = 0 and centred horizontally. With canvas 800 and top 600, its
            // left is (800 - 600) / 2 = 100.
            Canvas.SetTop(this.m_BannerContainerTop, 0);

            Canvas.SetLeft(this.m_BannerContainerBottom, (this.Width - this.m_BannerContainerBottom.Width) / 2);
            // Bottom sits flush with the canvas's lower edge and is centred horizontally like top.
            Canvas.SetTop(this.m_BannerContainerBottom, this.Height - this.m_BannerContainerBottom.Height);

            Canvas.SetLeft(this.m_BannerContainerLeft, 0);
            // Left and right are centred vertically in the band between top and bottom. With
            // canvas 600, top 100, bottom 100 and left 200, the top coordinate is 100 + (400 -
            // 200) / 2 = 200.
            Canvas.SetTop(this.m_BannerContainerLeft, this.m_BannerContainerTop.Height + (this.Height - this.m_BannerContainerTop.Height - this.m_BannerContainerBottom.Height - this.m_BannerContainerLeft.Height) / 2);

            // Right sits flush against the canvas's right edge, using its width clipped above.
            Canvas.SetLeft(this.m_BannerContainerRight, this.Width - this.m_BannerContainerRight.Width);
            Canvas.SetTop(this.m_BannerContainerRight, this.m_BannerContainerTop.Height + (this.Height - this.m_BannerContainerTop.Height - this.m_BannerContainerBottom.Height - this.m_BannerContainerRight.Height) / 2);

            //Calculate width of borders                        
            this.m_BannerBorderTop.Width = this.m_BannerTop.Width = this.m_BannerContainerTop.Width;
            // A Canvas does not stretch its children, so the container's width is copied
            // explicitly to the border, the banner, the label grid and the cover. This keeps all
            // layers covering the same rectangle.
            this.m_BannerLabelContainerTop.Width = this.m_BannerBorderTop.Width;
            this.m_BannerCoverTop.Width = this.m_BannerBorderTop.Width;

            this.m_BannerBorderBottom.Width = this.m_BannerBottom.Width = this.m_BannerContainerBottom.Width;
            this.m_BannerLabelContainerBottom.Width = this.m_BannerBorderBottom.Width;
            this.m_BannerCoverBottom.Width = this.m_BannerBorderBottom.Width;

            this.m_BannerBorderLeft.Width = this.m_BannerLeft.Width = this.m_BannerContainerLeft.Width;
            this.m_BannerLabelContainerLeft.Width = this.m_BannerBorderLeft.Width;
            this.m_BannerCoverLeft.Width = this.m_BannerBorderLeft.Width;

            this.m_BannerBorderRight.Width = this.m_BannerRight.Width = this.m_BannerContainerRight.Width;
            this.m_BannerLabelContainerRight.Width = this.m_BannerBorderRight.Width;
            this.m_BannerCoverRight.Width = this.m_BannerBorderRight.Width;

            //Calculate height of borders
            this.m_BannerBorderTop.Height = this.m_BannerTop.Height = this.m_BannerContainerTop.Height;
            // The same copying is done for height, so each layer matches its container exactly on
            // both axes.
            this.m_BannerLabelContainerTop.Height = this.m_BannerBorderTop.Height;
            this.m_BannerCoverTop.Height = this.m_BannerBorderTop.Height;

            this.m_BannerBorderBottom.Height = this.m_BannerBottom.Height = this.m_BannerContainerBottom.Height;
            this.m_BannerLabelContainerBottom.Height = this.m_BannerBorderBottom.Height;
            this.m_BannerCoverBottom.Height = this.m_BannerBorderBottom.Height;

            this.m_BannerBorderLeft.Height = this.m_BannerLeft.Height = this.m_BannerContainerLeft.Height;
            this.m_BannerLabelContainerLeft.Height = this.m_BannerBorderLeft.Height;
            this.m_BannerCoverLeft.Height = this.m_BannerBorderLeft.Height;

            this.m_BannerBorderRight.Height = this.m_BannerRight.Height = this.m_BannerContainerRight.Height;
            this.m_BannerLabelContainerRight.Height = this.m_BannerBorderRight.Height;
            this.m_BannerCoverRight.Height = this.m_BannerBorderRight.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void SetBannerInterfaceLayoutChildConfigs()
        {
            // Each side is configured with false as the second argument, and the returned value is
            // kept in that side's Applied field.
            this.m_BannerInterfaceLayoutAppliedTop = this.SetBannerInterfaceLayoutChildConfig(BannerPosition.Top, false);
            this.m_BannerInterfaceLayoutAppliedBottom = this.SetBannerInterfaceLayoutChildConfig(BannerPosition.Bottom, false);
            this.m_BannerInterfaceLayoutAppliedLeft = this.SetBannerInterfaceLayoutChildConfig(BannerPosition.Left, false);
            this.m_BannerInterfaceLayoutAppliedRight = this.SetBannerInterfaceLayoutChildConfig(BannerPosition.Right, false);
        }
        
        #endregion
    }
}
