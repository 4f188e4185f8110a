using System.Windows;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// Holds tick styling as dependency properties so styles and bindings can set them. It derives
  /// from DependencyObject, not a UI element, so it draws nothing itself.
  /// </summary>
  public class GaugeTickLine : DependencyObject
  {
    /// <summary>
    /// Every field is assigned once in the static constructor. Reading one before that constructor
    /// has run gives null.
    /// </summary>
    public static readonly DependencyProperty StrokeThicknessProperty;
    public static readonly DependencyProperty StrokeMiterLimitProperty;
    public static readonly DependencyProperty StrokeDashOffsetProperty;
    public static readonly DependencyProperty StrokeLineJoinProperty;
    public static readonly DependencyProperty StrokeStartLineCapProperty;
    public static readonly DependencyProperty StrokeEndLineCapProperty;
    public static readonly DependencyProperty StrokeDashCapProperty;
    public static readonly DependencyProperty StrokeDashArrayProperty;
    public static readonly DependencyProperty StrokeProperty;
    public static readonly DependencyProperty FillProperty;
    public static readonly DependencyProperty MinorTickLengthProperty;
    public static readonly DependencyProperty MajorTickLengthProperty;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GaugeTickLine() {
    }

    public double StrokeThickness
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        // The cast unboxes directly, which is valid only because registration fixed the type as
        // double and SetValue rejects values of another type.
        return (double) this.GetValue(GaugeTickLine.StrokeThicknessProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeThicknessProperty, (object) value);
      }
    }

    public double StrokeMiterLimit
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (double) this.GetValue(GaugeTickLine.StrokeMiterLimitProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeMiterLimitProperty, (object) value);
      }
    }

    public double StrokeDashOffset
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (double) this.GetValue(GaugeTickLine.StrokeDashOffsetProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeDashOffsetProperty, (object) value);
      }
    }

    public PenLineJoin StrokeLineJoin
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (PenLineJoin) this.GetValue(GaugeTickLine.StrokeLineJoinProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeLineJoinProperty, (object) value);
      }
    }

    public PenLineCap StrokeStartLineCap
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (PenLineCap) this.GetValue(GaugeTickLine.StrokeStartLineCapProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeStartLineCapProperty, (object) value);
      }
    }

    public PenLineCap StrokeEndLineCap
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (PenLineCap) this.GetValue(GaugeTickLine.StrokeEndLineCapProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeEndLineCapProperty, (object) value);
      }
    }

    public PenLineCap StrokeDashCap
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (PenLineCap) this.GetValue(GaugeTickLine.StrokeDashCapProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeDashCapProperty, (object) value);
      }
    }

    public DoubleCollection StrokeDashArray
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        // The collection comes back by reference, so changing its items changes every tick that
        // shares this instance.
        return (DoubleCollection) this.GetValue(GaugeTickLine.StrokeDashArrayProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeDashArrayProperty, (object) value);
      }
    }

    public Brush Stroke
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (Brush) this.GetValue(GaugeTickLine.StrokeProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.StrokeProperty, (object) value);
      }
    }

    public Brush Fill
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (Brush) this.GetValue(GaugeTickLine.FillProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.FillProperty, (object) value);
      }
    }

    public double MinorTickLength
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (double) this.GetValue(GaugeTickLine.MinorTickLengthProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.MinorTickLengthProperty, (object) value);
      }
    }

    public double MajorTickLength
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return (double) this.GetValue(GaugeTickLine.MajorTickLengthProperty);
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(GaugeTickLine.MajorTickLengthProperty, (object) value);
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static GaugeTickLine() {
      // Each default is boxed as a double literal (0.0, not 0), because a dependency property
      // rejects a default whose boxed type differs from the registered type.
      GaugeTickLine.StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof (double), typeof (GaugeTickLine), new PropertyMetadata((object) 0.0));
      // The miter limit defaults to 1.0, not 0.0, and StrokeThickness defaults to 0.0, so a tick
      // with no thickness set draws with zero width.
      GaugeTickLine.StrokeMiterLimitProperty = DependencyProperty.Register("StrokeMiterLimit", typeof (double), typeof (GaugeTickLine), new PropertyMetadata((object) 1.0));
      GaugeTickLine.StrokeDashOffsetProperty = DependencyProperty.Register("StrokeDashOffset", typeof (double), typeof (GaugeTickLine), new PropertyMetadata((object) 0.0));
      GaugeTickLine.StrokeLineJoinProperty = DependencyProperty.Register("StrokeLineJoin", typeof (PenLineJoin), typeof (GaugeTickLine), new PropertyMetadata((object) PenLineJoin.Miter));
      GaugeTickLine.StrokeStartLineCapProperty = DependencyProperty.Register("StrokeStartLineCap", typeof (PenLineCap), typeof (GaugeTickLine), new PropertyMetadata((object) PenLineCap.Flat));
      GaugeTickLine.StrokeEndLineCapProperty = DependencyProperty.Register("StrokeEndLineCap", typeof (PenLineCap), typeof (GaugeTickLine), new PropertyMetadata((object) PenLineCap.Flat));
      GaugeTickLine.StrokeDashCapProperty = DependencyProperty.Register("StrokeDashCap", typeof (PenLineCap), typeof (GaugeTickLine), new PropertyMetadata((object) PenLineCap.Flat));
      // No metadata, so the default is null. Readers must treat a null dash array as a solid line.
      GaugeTickLine.StrokeDashArrayProperty = DependencyProperty.Register("StrokeDashArray", typeof (DoubleCollection), typeof (GaugeTickLine), (PropertyMetadata) null);
      // Stroke and Fill default to null, so a tick stays invisible until a style or caller gives
      // it a brush.
      GaugeTickLine.StrokeProperty = DependencyProperty.Register("Stroke", typeof (Brush), typeof (GaugeTickLine), (PropertyMetadata) null);
      GaugeTickLine.FillProperty = DependencyProperty.Register("Fill", typeof (Brush), typeof (GaugeTickLine), (PropertyMetadata) null);
      // Both lengths default to 0.0, so ticks have no length until they are set. Nothing here
      // keeps the major length above the minor length.
      GaugeTickLine.MinorTickLengthProperty = DependencyProperty.Register("MinorTickLength", typeof (double), typeof (GaugeTickLine), new PropertyMetadata((object) 0.0));
      GaugeTickLine.MajorTickLengthProperty = DependencyProperty.Register("MajorTickLength", typeof (double), typeof (GaugeTickLine), new PropertyMetadata((object) 0.0));
    }
  }
}
