/*
 * Lets the user drag on the X axis to either stretch one end of its visible range or pan the whole
 * range. A mouse down inside the axis bounds records the start point, the starting visible range
 * and which half of the axis was grabbed, then captures the mouse and suspends viewport updates.
 * Each mouse move then rescales or pans relative to that saved start, and mouse up releases the
 * suspender and the capture. IsDragging is true exactly while the suspender is held, so moves and
 * ups outside a drag are ignored.
 */
using System;
using System.Linq;

using System.Windows.Diagnostics;
using System.Windows.Input;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Utility;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart;
using System.Windows;

namespace Plugin_QuickTrend
{
  public class XAxisDragModifierFreeScrolling : ChartModifierBase
  {
    /// <summary>
    /// Defaults to ClipAtExtents, so by default a scale or pan that would leave the axis maximum
    /// range is rejected.
    /// </summary>
    public static readonly System.Windows.DependencyProperty ClipModeXProperty = System.Windows.DependencyProperty.Register(
           "ClipModeX", typeof(Abt.Controls.SciChart.ClipMode), typeof(XAxisDragModifierFreeScrolling), new PropertyMetadata(Abt.Controls.SciChart.ClipMode.ClipAtExtents));

    public ClipMode ClipModeX
    {
      get
      {
        return (ClipMode)this.GetValue(ClipModeXProperty);
      }
      set
      {
        this.SetValue(ClipModeXProperty, value);
      }
    }

    /// <summary>
    /// Defaults to Scale; any other value makes mouse moves pan instead.
    /// </summary>
    private static readonly DependencyProperty DragModeProperty =
          DependencyProperty.Register("DragMode", typeof(Abt.Controls.SciChart.AxisDragModes), typeof(XAxisDragModifierFreeScrolling), new PropertyMetadata(Abt.Controls.SciChart.AxisDragModes.Scale));

    public AxisDragModes DragMode
    {
      get { return (AxisDragModes)GetValue(DragModeProperty); }
      set { SetValue(DragModeProperty, value); }
    }

    public bool IsDragging
    {
      get { return _viewportManagerSuspender != null; }
    }

    protected System.Windows.Point _startPoint;
    protected bool _isSecondHalf;
    /// <summary>
    /// Kept as doubles so PerformRange can do arithmetic on Min, Max and Diff.
    /// </summary>
    protected IRange<double> _startVisibleRange;
    private IUpdateSuspender _viewportManagerSuspender;
    private System.Windows.Point _lastPoint;
    
    public override void OnAttached()
    {
      if (this.XAxis != null)
      {
        this.XAxis.SetMouseCursor(Cursors.SizeWE);
      }
    }

    public override void OnDetached()
    {
      if (this.XAxis != null)
      {
        this.XAxis.SetMouseCursor(Cursors.Arrow);
      }
    }

    /// <summary>
    /// Enabling re-applies the resize cursor and disabling restores the arrow, by reusing the
    /// attach and detach handlers.
    /// </summary>
    protected override void OnIsEnabledChanged()
    {
      if (this.IsEnabled)
      {
        this.OnAttached();
      }
      else
      {
        this.OnDetached();
      }
    }


    public override void OnModifierMouseDown(ModifierMouseArgs e)
    {
      base.OnModifierMouseDown(e);

      // A second press during a drag, a non-matching button or a missing axis leaves the event
      // unhandled.
      if (IsDragging || !this.MatchesExecuteOn(e.MouseButtons, this.ExecuteOn) || this.XAxis == null)
      {
        return;
      }

      var mousePointRelativeToXAxis = this.GetPointRelativeTo(e.MousePoint, this.ModifierSurface);
      Rect axisBounds = this.XAxis.GetBoundsRelativeTo(this.RootGrid);

      // The bounds are taken relative to RootGrid, and the raw mouse point is tested against them,
      // while the stored start point is relative to ModifierSurface.
      if (!axisBounds.Contains(e.MousePoint))
      {
        return;
      }

      _isSecondHalf = GetIsSecondHalf(e.MousePoint, axisBounds);

      _startPoint = mousePointRelativeToXAxis;
      _lastPoint = _startPoint;
      _startVisibleRange = this.XAxis.VisibleRange.AsDoubleRange();
      SciChartDebugLogger.Instance.WriteLine("{0} MouseDown: x={1}, y={2}", this.GetType().Name, e.MousePoint.X, e.MousePoint.Y);

      this.ParentSurface.XAxis.CaptureMouse();

      // Holding this suspender is what marks the drag as active; it is released only in
      // OnModifierMouseUp.
      _viewportManagerSuspender = this.ParentSurface.ViewportManager.SuspendUpdates();

      e.Handled = true;
    }

    public override void OnModifierMouseMove(ModifierMouseArgs e)
    {
      if (!IsDragging)
      {
        return;
      }

      base.OnModifierMouseMove(e);

      e.Handled = true;

      SciChartDebugLogger.Instance.WriteLine("{0} MouseMove: x={1}, y={2}", this.GetType().Name, e.MousePoint.X, e.MousePoint.Y);

      var currentPoint = this.GetPointRelativeTo(e.MousePoint, this.ModifierSurface);

      if (DragMode == AxisDragModes.Scale)
      {
        PerformRange(currentPoint, _startPoint, _isSecondHalf);
      }
      else
      {
        // Pan receives the start point, so each move shifts the range by the total offset since
        // mouse down rather than adding up per-move deltas.
        this.PerformPan(currentPoint, _lastPoint, _startPoint); 
      }

      _lastPoint = currentPoint;
    }

    private void PerformPan(System.Windows.Point currentPoint, System.Windows.Point lastPoint, System.Windows.Point startPoint)
    {
      using (IUpdateSuspender disp = XAxis.SuspendUpdates())
      {
        disp.ResumeTargetOnDispose = false;

        var startRange = (IRange)XAxis.VisibleRange.Clone();

        // Scrolls from the range saved at mouse down, not from the current one.
        this.XAxis.ScrollTo(_startVisibleRange, (currentPoint.X - startPoint.X));

        var afterRange = this.XAxis.VisibleRange;
        // For any mode but None, the maximum range (grown by GrowBy when set) is used as the
        // limit; if clipping changes either end, this move is undone by restoring the range from
        // before it.
        if (this.ClipModeX != Abt.Controls.SciChart.ClipMode.None)
        {
          var maxRange = this.XAxis.GetMaximumRange();
          var clippedRange = ((IRange)afterRange.Clone()).ClipTo(this.XAxis.GrowBy != null ? maxRange.GrowBy(this.XAxis.GrowBy.Min, this.XAxis.GrowBy.Max) : maxRange);
          if (clippedRange.Min.CompareTo(afterRange.Min) != 0 || clippedRange.Max.CompareTo(afterRange.Max) != 0)
          {
            this.XAxis.VisibleRange = startRange;
          }
        }
        DebugPan(startPoint, currentPoint, startRange, afterRange);
      }
    }

    public override void OnModifierMouseUp(ModifierMouseArgs e)
    {
      if (!IsDragging)
      {
        return;
      }

      base.OnModifierMouseUp(e);

      e.Handled = true;

      // Disposing resumes viewport updates, and clearing the field makes IsDragging false.
      _viewportManagerSuspender.Dispose();
      _viewportManagerSuspender = null;
      _startPoint = new System.Windows.Point();
      _startVisibleRange = null;

      this.XAxis.ReleaseMouseCapture();

      SciChartDebugLogger.Instance.WriteLine("{0} MouseUp: x={1}, y={2}", this.GetType().Name, e.MousePoint.X, e.MousePoint.Y);
    }

    public bool GetIsSecondHalf(System.Windows.Point mousePoint, Rect axisBounds)
    {
      // Rect is a struct, so halving the width changes only this copy; a point outside the left
      // half counts as the second half.
      axisBounds.Width /= 2;
      return !axisBounds.Contains(mousePoint);
    }

    protected virtual void PerformRange(System.Windows.Point currentPoint, System.Windows.Point startPoint, bool isSecondHalf)
    {
      var width = this.ModifierSurface.ActualWidth;
      var range = this._startVisibleRange;
      // Example: width 500 and a drag 50 px to the left give relative 0.1; with a range of 0..100
      // grabbed in the left half, newMin becomes 10, giving 10..100, while in the right half
      // newMax becomes 110.
      var relative = (startPoint.X - currentPoint.X) / width;
      var newMin = isSecondHalf ? range.Min : range.Min + (range.Diff * relative);
      var newMax = !isSecondHalf ? range.Max : range.Max + (range.Diff * relative);

      // Drops a move that would collapse or invert the range.
      if (newMin >= newMax)
      {
        return;
      }

      var beforeRange = (IRange)XAxis.VisibleRange.Clone();
      var candidateRange = RangeFactory.NewWithMinMax(beforeRange, newMin, newMax);

      var maxRange = this.XAxis.GetMaximumRange();

      IRange proposedRange = (IRange)candidateRange.Clone();
      if (this.XAxis.GrowBy != null)
      {
        proposedRange = proposedRange.ClipTo(maxRange.GrowBy(this.XAxis.GrowBy.Min, this.XAxis.GrowBy.Max));
      }

      var afterRange = candidateRange;

      // Without GrowBy the proposed range equals the candidate. ClipAtExtents keeps the old range
      // if clipping changed anything. ClipAtMin takes the clipped min with the candidate max. Any
      // other mode takes the candidate min with the proposed max.
      if ((proposedRange.Min.CompareTo(candidateRange.Min) != 0 || proposedRange.Max.CompareTo(candidateRange.Max) != 0)
          && this.ClipModeX == Abt.Controls.SciChart.ClipMode.ClipAtExtents)
      {
        afterRange = beforeRange;
      }
      else if (this.ClipModeX == Abt.Controls.SciChart.ClipMode.ClipAtMin)
      {
        afterRange = RangeFactory.NewWithMinMax(XAxis.VisibleRange, proposedRange.Min, candidateRange.Max);
      }
      else if (this.ClipModeX == Abt.Controls.SciChart.ClipMode.ClipAtExtents)
      {
        afterRange = proposedRange;
      }
      else
      {
        afterRange = RangeFactory.NewWithMinMax(XAxis.VisibleRange, candidateRange.Min, proposedRange.Max);
      }

      XAxis.VisibleRange = afterRange;
    }

    private void DebugPan(System.Windows.Point startPoint, System.Windows.Point currentPoint, IRange beforeRange, IRange afterRange)
    {
    }
  }
}
