/*
 * Loads pen history from the hosting application, keeps every trend pen sized and scaled to the
 * drawing canvas and the axis ranges, and handles horizontal scrolling. History queries go through
 * ApplicationDataHelper, which is set only by SetHostingApplication. The query callback turns the
 * returned samples into points for the pen that asked. Axis range changes, canvas resizes and pen
 * setup all rescale pens against the canvas size and both axis ranges. GetXMin and GetXMax scan
 * all pens for the data extent that scrolling and the date and time pickers use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.Primitives;
using Valrotia.DHSilverlightAPI;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
    {
        public void RequestHistory(TrendPen pen, string pointname, double relativeEndTime)
        {
            // With no point name or no data helper, the pen's in-progress flag is cleared so a
            // later request is not blocked, and no query is sent.
            if (pointname == null || ApplicationDataHelper == null)
            {
                pen.HistoryRequestInProgress = false;
                return;
            }
            // The window ends at the UTC form of relativeEndTime and reaches back one XSpan; an
            // end of 100.5 with XSpan 0.25 queries 100.25 to 100.5.
            double endTime = GetUTCTime(relativeEndTime);
            double startTime = endTime - XSpan;

            // The pen travels as userdata so the callback knows which pen to fill.
            ApplicationDataHelper.QueryHistory(pointname, startTime, endTime, cbHistoryReceived, pen);
        }

        
        void cbHistoryReceived(object sender, IEnumerable<IVqt> historicalPoints, object userdata)
        {
            TrendPen pen = userdata as TrendPen;
            try
            {
                // The flag is cleared before any filtering, so a new request can start whatever
                // this batch holds.
                pen.HistoryRequestInProgress = false;
                if (historicalPoints != null && historicalPoints.Count() > 0 && pen != null)
                {
                    // The batch is used only if its first sample's point name exactly matches the
                    // pen's current name, so results for a point the pen no longer shows are
                    // dropped.
                    if (pen.PointName == historicalPoints.First().PointName)
                    {
                        var data = historicalPoints.Where((x) =>
                        {
                            // Each sample must also match the name case-insensitively and have
                            // quality 0.
                            return x.PointName.ToLower() == pen.PointName.ToLower() && x.Quality == 0;
                        }).Select((x) =>
                        {
                            // The timestamp becomes X, and the value is converted with the
                            // invariant culture so parsing does not depend on the user's locale.
                            return new Point(x.Timestamp, Convert.ToDouble(x.Value, System.Globalization.CultureInfo.InvariantCulture));
                        }).ToList();
                        pen.AddHistory(data);
                        UpdateTimeIndicators(false);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        
        private void xAxis_RangeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RescaleTrendPens(new Size(drawCanvas.ActualWidth,drawCanvas.ActualHeight));
        }

        private void yAxis_RangeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RescaleTrendPens(new Size(drawCanvas.ActualWidth, drawCanvas.ActualHeight));
        }

        private void xScroll_Scroll(object sender, ScrollEventArgs e)
        {
            // ThumbTrack events are ignored, so the range moves when a drag ends or on step and
            // page scrolls, not on every thumb move.
            if (e.ScrollEventType != ScrollEventType.ThumbTrack)
            {
                double ticksPerThumbMovement = MinorTickX;
                if (ticksPerThumbMovement == 0)
                {
                    ticksPerThumbMovement = XSpan / 100;
                }
                // The value snaps down to a whole step; NewValue 10.37 with MinorTickX 0.1 leaves
                // about 0.07 and gives about 10.3. With no minor tick the step is a hundredth of
                // the span.
                double interval = e.NewValue % ticksPerThumbMovement;
                double newValue = e.NewValue - interval;

                Point newrange = new Point(newValue, newValue + XSpan);
                XRange = newrange;

                // Padding falls back from the minor tick to the major tick to a twentieth of the
                // window; MinorTickX 0 and MajorTickX 0.99 give 0.1.
                double padding = MinorTickX * 1.1;
                if (padding <= 0) {
                    padding = MajorTickX / 9.9;
                }
                if (padding <= 0) {
                    padding = (newrange.Y - newrange.X) / 20.0;
                }
                // A right edge within the padding of the newest data counts as the live end and
                // resets scrolling. Otherwise each pen ends at the new edge and the chart is
                // marked scrolled.
                if (newrange.Y >= (GetXMax() - padding)) {
                    ResetScroll();
                } else {
                    foreach (var pen in AllTrendPens) {
                        pen.ScrollEndTo(newrange.Y);
                    }
                    IsScrolled = true;
                }
            }
        }

        private void drawCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clipping to the canvas bounds hides pen drawing that falls outside the plot area.
            RectangleGeometry rg = new RectangleGeometry();
            rg.Rect = new Rect(0, 0, drawCanvas.ActualWidth, drawCanvas.ActualHeight);
            drawCanvas.Clip = rg;
            RescaleTrendPens(e.NewSize);
        }

        private void RescaleTrendPen(TrendPen pen, Size newsize)
        {
            // Size is set before Rescale, which maps the pen's data into this size using the
            // current axis ranges.
            pen.Width = newsize.Width;
            pen.Height = newsize.Height;
            pen.Rescale(newsize.Width, newsize.Height, xAxis.Range, yAxis.Range);
        }

        public void RescaleTrendPen(TrendPen pen)
        {
            RescaleTrendPen(pen, new Size(drawCanvas.ActualWidth, drawCanvas.ActualHeight));
        }

        private void RescaleTrendPens(Size newsize)
        {
            foreach (var pen in AllTrendPens)
            {
                RescaleTrendPen(pen, newsize);
            }
        }

        public void UpdateTimeIndicators(bool update_pickers)
        {
            // NaN means the pens give no maximum X, so the pickers are left unchanged.
            if (!double.IsNaN(GetXMax()))
            {
                var time = System.DateTime.FromOADate(GetUTCTime(GetXMax())).ToLocalTime();
                if (update_pickers)
                {
                    if (DatePicker != null)
                        DatePicker.SelectedDate = time;
                    if (TimePicker != null)
                        TimePicker.Value = time;
                }
            }
        }

        public void InitializeTrendPen(TrendPen pen)
        {
            // Setup runs once per pen and needs drawCanvas. Without it the pen stays uninitialized
            // and a later call can retry.
            if (!pen.IsInitialized)
            {
                if (drawCanvas != null)
                {
                    pen.ParentChart = this;
                    drawCanvas.Children.Add(pen);
                    pen.Rescale(drawCanvas.ActualWidth, drawCanvas.ActualHeight, xAxis.Range, yAxis.Range);
                    // The pickers are moved only until InitializationComplete has run.
                    UpdateTimeIndicators(!IsControlInitialized);
                    HookTrendPenEvents(pen, true);
                    pen.IsInitialized = true;
                    pen.IsVisible = true;
                    pen.VisibilitySelectionVisibility = CanHidePens ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        void pen_DataChanged(object sender, EventArgs e)
        {

        }

        public void RemoveTrendPen(TrendPen pen)
        {
            // The pen is marked invalid first, then removed from whichever of the two collections
            // holds it.
            pen.IsValid = false;
            if (TrendPens.Contains(pen))
            {
                TrendPens.Remove(pen);
            }
            if (TrendPensFromBindingSource.Contains(pen))
            {
                TrendPensFromBindingSource.Remove(pen);
            }
        }

        private double GetXMin()
        {
            IEnumerator<TrendPen> enr = AllTrendPens.GetEnumerator();
            double minx = double.NaN;
            while (enr.MoveNext())
            {

                // The first pen's value seeds the minimum even if it is NaN. NaN values are
                // skipped, and the next real value replaces a NaN seed. MinX of NaN, 5 and 3 gives
                // 3; no pens gives NaN.
                double x = enr.Current.MinX;
                if (double.IsNaN(minx))
                {
                    minx = x;
                }
                if (double.IsNaN(x)) continue;
                if (x < minx)
                    minx = x;
            }
            return minx;
        }

        private double GetXMax()
        {
            IEnumerator<TrendPen> enr = AllTrendPens.GetEnumerator();
            double maxx = Double.NaN;
            while (enr.MoveNext())
            {
                // Same scan as GetXMin for the largest MaxX.
                double x = enr.Current.MaxX;
                if (double.IsNaN(maxx))
                    maxx = x;
                if (double.IsNaN(x)) continue;
                if (x > maxx)
                    maxx = x;
            }
            return maxx;
        }

        public void ScrollToEnd()
        {
            double xmax = GetXMax();
            double xmin = GetXMin();
            // Both ends are needed to size the scrollbar.
            if (double.IsNaN(xmax)) return;
            if (double.IsNaN(xmin)) return;

            // The visible window ends at the newest data.
            XRange = new Point(xmax - XSpan, xmax);
            if (xScroll == null) return;
            // The scrollbar maximum is the left edge of the last full window, and the thumb is
            // placed there.
            xScroll.Maximum = xmax - XSpan;
            xScroll.Minimum = xmin;
            xScroll.Value = xScroll.Maximum;
        }


        #region Unused old code
        private void DisconnectTrendPen(TrendPen pen, string id)
        {
            pen.Clear(false);
        }
        #endregion


        #region IControlSizing
        bool IControlSizing.CanResize
        {
            get { return true; }
        }

        bool IControlSizing.NeedsResizeNotification
        {
            get { return true; }
        }

        void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
        {
            if (isScalingAdjustment)
            {
                if (oldSize.Width > 0)
                {
                    if (oldSize.Height > 0)
                    {
                        // The scale is the mean of the width and height ratios; 200 to 300 wide
                        // with unchanged height gives (1.5 + 1) / 2 = 1.25.
                        double autoScaleFactor = (newSize.Width / oldSize.Width + newSize.Height / oldSize.Height) / 2;

                    }

                }
            }
        }
        #endregion IControlSizing

        public void Dispose()
        {
            if (tickTimer != null)
            {
                // Change(-1, -1) stops further callbacks before disposal. Setting the field to
                // null makes a second Dispose skip this block.
                tickTimer.Change(-1, -1);
                tickTimer.Dispose();
                tickTimer = null;
            }

            if (TimelineIcon != null)
            {
                ImageHelper.ReleaseBitmapImage(TimelineIcon, TimelineIcon.Source);
            }

            TrendPens.CollectionChanged -= TrendPens_CollectionChanged;
        }

        #region IHostAware, and IPageElementParameterFactory Members

        public void SetHostingApplication(IApplication hostingApplication)
        {
            m_HostingApplication = hostingApplication;
            // The as-cast leaves the helper null if the host lacks IApplicationData, and
            // RequestHistory then sends no query.
            ApplicationDataHelper = hostingApplication as IApplicationData;
        }

        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;

            if (m_HostingElement != null)
            {
                foreach (var pen in AllTrendPens)
                {
                    // For each pen, a Value parameter bound to a point is copied into the pen's
                    // Value.
                    IPageElementParameter param = hostingElement.GetParameter(pen, "Value");
                    if (param != null && param.BindingType == BindingType.Point)
                    {
                        pen.Value = param.Value;
                    }
                }

                // Registers descriptive text for the ChartablePointsFromBindingSource property
                // with the hosting element.
                m_HostingElement.SetParameterInformationString(this, "ChartablePointsFromBindingSource", "Bind this property to a source of chartable points.", false, true, true);
            }

        }
        #endregion IHostAware, and IPageElementParameterFactory Members

        #region IControlInitialization
        public string InitializationString
        {
            get { return null; }
            set { }
        }

        public bool CanInitializeMoreThanOnce
        {
            get { return false; }
        }

        public void InitializationComplete(bool initializedFromPrototype)
        {
            // After this flag is set, InitializeTrendPen stops moving the pickers.
            this.IsControlInitialized = true;
            this.RecomputeXAxisTicks();
        }
        #endregion IControlInitialization
    }
}
