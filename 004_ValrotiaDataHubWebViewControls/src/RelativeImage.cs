/*
 * Displays an image inside a content control, taking it either from a URL passed to the
 * application connection's image loader or from base-64 text decoded in place. The Source and
 * SourceData property-changed callbacks both route into one pair of methods. A newly set non-empty
 * value wins, and clearing one property falls back to whatever the other still holds, or empties
 * the image when neither has a value. The previous bitmap is handed to ImageHelper for release
 * before a new one is attached, and Dispose releases whatever is still shown. Stretch changes are
 * copied straight onto the inner Image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// A content control hosting an Image element which uses relative URLs to request images.
    /// </summary>
    public class RelativeImage : ContentControl,IDisposable
    {
        /// <summary>
        /// Inner Image that every callback writes to; all loading, releasing and stretching acts on
        /// this element rather than on the control itself.
        /// </summary>
        private Image m_Image;

        #region Source Dependency Property

        /// <summary>
        /// Identifies the Source dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(RelativeImage),
                new PropertyMetadata(new PropertyChangedCallback(ImageSource_Changed)));

        /// <summary>
        /// Gets or sets the URL used to load the image.
        /// </summary>
        public string Source
        {
            private set { SetValue(SourceProperty, value); }
            get { return (string)GetValue(SourceProperty); }
        }

        /// <summary>
        /// Runs on each Source change with the new value, including null when the property is
        /// cleared.
        /// </summary>
        private static void ImageSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RelativeImage relativeImage = sender as RelativeImage;
            relativeImage.SetImageSourceUrl((string)e.NewValue);
        }
        /// <summary>
        /// Each while loop here runs at most once because its body ends in return or break, so the
        /// three blocks act as an if/else-if/else chain: URL first, then stored data, then
        /// clearing.
        /// </summary>
        private void SetImageSourceUrl(string url)
        {
            while (!String.IsNullOrEmpty(url))
            {
                try
                {
                    // The old bitmap is handed to ReleaseBitmapImage before the new request is
                    // made, and it is released even if the request then throws.
                    if (m_Image.Source != null)
                    {
                        ImageHelper.ReleaseBitmapImage(m_Image, m_Image.Source);
                    }
                    RequestBitmap(url);
                }
                catch (Exception)
                {
                    // Any exception from the release or the request clears the image.
                    m_Image.Source = null;
                }

                return;
            }

            // With no URL the base-64 data takes over; because the data is non-empty,
            // SetImageSourceData takes its decoding branch, so the two methods do not keep calling
            // each other.
            while (!String.IsNullOrEmpty(SourceData))
            {
                SetImageSourceData(SourceData);

                return;
            }

            // Neither property has a value, so the bitmap is released and the image emptied.
            while (m_Image.Source != null)
            {
                ImageHelper.ReleaseBitmapImage(m_Image, m_Image.Source);
                m_Image.Source = null;
                break;
            }
        }

        /// <summary>
        /// Passes the inner Image, the name of the property to fill and the URL to the loader
        /// obtained from AppHelper.
        /// </summary>
        private void RequestBitmap(string url)
        {
            (AppHelper.GetApplication() as IApplicationConnection).AsyncLoadImage(m_Image, "Source", url);
        }

        #endregion Source Dependency Property

        #region SourceData Dependency Property

        /// <summary>
        /// Identifies the SourceData dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceDataProperty =
            DependencyProperty.Register("SourceData", typeof(string), typeof(RelativeImage),
                new PropertyMetadata(new PropertyChangedCallback(ImageSourceData_Changed)));

        /// <summary>
        /// Gets or sets the base-64 encoded image data to display.
        /// </summary>
        public string SourceData
        {
            private set { SetValue(SourceDataProperty, value); }
            get { return (string)GetValue(SourceDataProperty); }
        }

        private void SetImageSourceData(string data)
        {
            while (!string.IsNullOrEmpty(data))
            {
                try
                {
                    // Invalid base-64 throws here and is caught below, which clears the image.
                    byte[] bytes = Convert.FromBase64String(data);

                    // Whitespace-only text such as " " decodes to zero bytes, which skips this
                    // block and leaves the current image unchanged.
                    while (bytes.Length != 0)
                    {
                        while (m_Image.Source != null)
                        {
                            ImageHelper.ReleaseBitmapImage(m_Image, m_Image.Source);
                            break;
                        }

                        m_Image.Source = ImageHelper.CreateBitmapImage(m_Image, bytes);
                        break;
                    }
                }
                catch (Exception)
                {
                    m_Image.Source = null;
                }

                return;
            }

            // Data cleared: fall back to the URL if one is still set.
            while (!string.IsNullOrEmpty(Source))
            {
                SetImageSourceUrl(Source);

                return;
            }

            while(m_Image.Source != null)
            {
                ImageHelper.ReleaseBitmapImage(m_Image,m_Image.Source);
                m_Image.Source = null;
                break;
            }
        }

        /// <summary>
        /// Runs on each SourceData change with the new value, including null when cleared.
        /// </summary>
        private static void ImageSourceData_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RelativeImage relativeImage = sender as RelativeImage;
            relativeImage.SetImageSourceData((string)e.NewValue);
        }

        #endregion SourceData Dependency Property

        #region Stretch Dependency Property

        /// <summary>
        /// Identifies the Stretch dependency property.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(RelativeImage),
                new PropertyMetadata(new PropertyChangedCallback(ImageStretch_Changed)));


        /// <summary>
        /// Ignores senders that are not a RelativeImage and values that are not a Stretch;
        /// otherwise the new mode is copied to the inner Image.
        /// </summary>
        private static void ImageStretch_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            while (sender as RelativeImage != null)
            {
                while (e.NewValue is Stretch)
                {
                    RelativeImage relativeImage = sender as RelativeImage;
                    relativeImage.m_Image.Stretch = (Stretch)e.NewValue;
                    break;
                }

                break;
            }
        }

        #endregion Stretch Dependency Property

        #region IDisposable

        /// <summary>
        /// Called to dispose of allocated resources.
        /// </summary>
        public void Dispose()
        {
            // Releases the bitmap still shown; the m_Image reference and its Source are left as
            // they are.
            while (m_Image != null)
            {
                ImageHelper.ReleaseBitmapImage(m_Image, m_Image.Source);
                break;
            }
        }

        #endregion IDisposable
    }
}
