using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Media;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// canvas that scales everything based on a width and height in a container BUT also maintain aspect
  /// ration of the underlying data
  /// </summary>
  public partial class ScaleCanvas : GroupCanvas
  {
    public ScaleCanvas()
    {
      // The clip's rectangle is sized by ResizeElements.
      Clip = new RectangleGeometry();
    }

    /// <summary>
    /// "on/off" flag that tells us whether to maintain aspect ratio of our underlying content
    /// </summary>
    public static readonly DependencyProperty MaintainAspectRatioProperty = DependencyProperty.Register(
      "MaintainAspectRatio",
      typeof( bool ),
      typeof( ScaleCanvas ),
      new PropertyMetadata( false, AspectChanged )
    );

    /// <summary>
    /// callback that occurs when our "maintain aspect raqtio is changed"
    /// </summary>
    /// <param name="d">
    /// our stretch canvas
    /// </param>
    /// <param name="e">
    /// this event
    /// </param>
    public static void AspectChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as ScaleCanvas ).ResizeElements();
    }

    /// <summary>
    /// "getter/setter" for off/on flag that tells us whether to maintain aspect ratio of our underlying content
    /// </summary>
    public bool MaintainAspectRatio
    {
      get
      {
        return ( bool )GetValue( MaintainAspectRatioProperty );
      }
      set
      {
        SetValue( MaintainAspectRatioProperty, value );
      }
    }

    /// <summary>
    /// dependency property that defines our "viewport" as a fraction of everything underneath this canvas
    /// </summary>
    public static readonly DependencyProperty ViewportProperty = DependencyProperty.Register(
      "Viewport",
      typeof( Rect ),
      typeof( ScaleCanvas ),
      new PropertyMetadata( new Rect( 0.0, 0.0, 1.0, 1.0 ), ViewportChanged )
    );

    /// <summary>
    /// callback that occurs when our "Viewport rectangle" has changed
    /// </summary>
    /// <param name="d">
    /// our stretch canvas
    /// </param>
    /// <param name="e">
    /// this event
    /// </param>
    public static void ViewportChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as ScaleCanvas ).ResizeElements();
    }

    /// <summary>
    /// "getter/setter" for our current viewport on our underlying content
    /// </summary>
    public Rect Viewport
    {
      get
      {
        return ( Rect )GetValue( ViewportProperty );
      }
      set
      {
        SetValue( ViewportProperty, value );
      }
    }

    /// <summary>
    /// do our actual repaint by adjusting the visual transform on our content so it fits properly in our defined size
    /// and we also adjust the clip shape to match our new content.
    /// </summary>
    protected override void ResizeElements()
    {
      // Same early exit as the base class: nothing is scaled until a nominal width is set.
      if ( NominalSize.Width == 0 )
      {
        // no valid size defined, too early, do nothing
        return;
      }
      // calculate scale factors for width and height
      double scaleX = ActualWidth / NominalSize.Width;
      double scaleY = ActualHeight / NominalSize.Height;
      // adjust scale factor by our viewport specification, which allows us to zoom in far as "exactly" as we need
      if ( Viewport.Width > 0 )
      {
        scaleX = scaleX / Viewport.Width;
      }
      if ( Viewport.Height > 0 )
      {
        scaleY = scaleY / Viewport.Height;
      }
      // adjust scale factors to account for aspect ratio maintenance
      if ( MaintainAspectRatio )
      {
        // The smaller factor wins so the content fits entirely in both directions; the spare space
        // is left on the other axis.
        if ( scaleX < scaleY )
        {
          scaleY = scaleX;
        }
        else
        {
          scaleX = scaleY;
        }
      }
      // update our transform on the canvas, or create it if there isn't one already
      MatrixTransform matrixTransform = GetValue( RenderTransformProperty ) as MatrixTransform;
      if ( matrixTransform == null )
      {
        matrixTransform = new MatrixTransform();
      }
      Matrix matrix = matrixTransform.Matrix;
      // translate to the viewport offset
      matrix.M11 = scaleX;
      matrix.M22 = scaleY;
      // Shifts the viewport's top-left to the origin. Example: Viewport.Left 0.25, nominal width
      // 400 and scaleX 2 give OffsetX -200.
      matrix.OffsetX = -( Viewport.Left * scaleX * NominalSize.Width );
      matrix.OffsetY = -( Viewport.Top * scaleY * NominalSize.Height );
      matrixTransform.Matrix = matrix;
      SetValue( RenderTransformProperty, matrixTransform );
      // make sure content is clipped to our size
      ( this.Clip as RectangleGeometry ).Rect = new Rect(
        new Point( Viewport.Left * NominalSize.Width, Viewport.Top * NominalSize.Height ),
        new Point( Viewport.Right * NominalSize.Width, Viewport.Bottom * NominalSize.Height )
      );
      // Invalidate is called last, once the transform and clip both reflect the new scale.
      Invalidate();
    }
  }
}
