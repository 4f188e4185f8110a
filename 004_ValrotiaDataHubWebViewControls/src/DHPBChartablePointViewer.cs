/*
 * A WPF control that turns the SelectedPoints input and a 1-based SelectedIndex into the single
 * SelectedPoint output. A change to either input goes through Input_Changed to
 * UpdateSelectedPoint. That method clamps the index into range and picks the matching point. Its
 * own writes to SelectedIndex would re-enter the update, so a flag field blocks the nested call.
 * Applying the template also sets the control's icon image.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;


namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBChartablePointViewer : DHPBBase
    {
        /// <summary>
        /// Typed as object so it can hold either a single IChartablePoint or a
        /// Collection&lt;IChartablePoint&gt;; any change re-resolves SelectedPoint.
        /// </summary>
        public static readonly DependencyProperty SelectedPointsProperty =
            DependencyProperty.Register("SelectedPoints", typeof(object), typeof(DHPBChartablePointViewer), 
                                         new PropertyMetadata(null, Input_Changed));
        /// <summary>
        /// One-based position into SelectedPoints, where 0 means no point is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DHPBChartablePointViewer),
                new PropertyMetadata(0, Input_Changed));
        /// <summary>
        /// Output only: it has no change callback, so writing it never triggers another resolution.
        /// </summary>
        public static readonly DependencyProperty SelectedPointProperty =
            DependencyProperty.Register("SelectedPoint", typeof(IChartablePoint), typeof(DHPBChartablePointViewer), null);

        /// <summary>
        /// Set for the duration of UpdateSelectedPoint so the Input_Changed raised by its own
        /// SelectedIndex writes returns without doing anything.
        /// </summary>
        bool m_CurrentlyUpdatingSelectedPoint;

        public DHPBChartablePointViewer()
        {
        }

        public object SelectedPoints
        {
            get { return GetValue(SelectedPointsProperty); }
            set { SetValue(SelectedPointsProperty, value); }
        }
  
  
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public IChartablePoint SelectedPoint
        {
            get { return (IChartablePoint)GetValue(SelectedPointProperty); }
            set { SetValue(SelectedPointProperty, value); }
        }

        private static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var thisInstance = sender as DHPBChartablePointViewer;
            thisInstance.UpdateSelectedPoint();
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_ControlImage.Source = new BitmapImage(GetIconUri("PBChartablePointViewer"));
        }

        protected override void UpdateOutputValues()
        {
           
        }

        
        private void UpdateSelectedPoint()
        {
            if (!m_CurrentlyUpdatingSelectedPoint)
            {
                m_CurrentlyUpdatingSelectedPoint = true;

                // A non-null value that is neither a point nor a Collection<IChartablePoint>
                // matches neither branch and leaves both outputs unchanged.
                if (SelectedPoints != null)
                {

                    // A lone point is treated as a list of one, so the index is fixed at 1.
                    if (SelectedPoints is IChartablePoint)
                    {
                        SelectedIndex = 1;
                        SelectedPoint = SelectedPoints as IChartablePoint;
                    }
                    else if (SelectedPoints is Collection<IChartablePoint>)
                    {
                        var lSelectedPoints = SelectedPoints as Collection<IChartablePoint>;

                        // Clamps the index: with 3 points an index of 5 becomes 3, an index of 0
                        // becomes 1, and an empty list forces 0.
                        if (lSelectedPoints.Count == 0)
                        {
                            SelectedIndex = 0;
                        }
                        else if (SelectedIndex > lSelectedPoints.Count)
                        {
                            SelectedIndex = lSelectedPoints.Count;
                        }
                        else if (SelectedIndex < 1)
                        {
                            SelectedIndex = 1;
                        }

                        // After clamping, this fails only for an empty list, which yields a null
                        // point; index 3 reads element [2].
                        if (SelectedIndex >= 1 && SelectedIndex <= lSelectedPoints.Count)
                        {
                            SelectedPoint = lSelectedPoints[SelectedIndex - 1];
                        }
                        else
                        {
                            SelectedPoint = null;
                        }
                    }
                }
                else
                {
                    // No input at all resets to the "nothing selected" state.
                    SelectedIndex = 0;
                    SelectedPoint = null;
                }

                m_CurrentlyUpdatingSelectedPoint = false;
            }
        }

        
    }
}
