using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Control defining an area where an individual element will be associated with an arbitrary
  /// rectangle.
  /// </summary>
  public class GroupCanvas : DynamicCanvas
  {
    public GroupCanvas()
    {
      Loaded += GroupCanvas_Loaded;
      SizeChanged += GroupCanvas_SizeChanged;
      // The children follow the canvas size, not the reverse.
      SizeHeightToContent = false;
      SizeWidthToContent = false;
    }

    /// <summary>
    /// We need to store the original position and size info of each element so we can resize and
    /// position them accordingly.
    /// </summary>
    public static readonly DependencyProperty OrigRectProperty = DependencyProperty.RegisterAttached(
      "OrigRect",
      typeof( Rect ),
      typeof( GroupCanvas ),
      new PropertyMetadata( default( Rect ), new PropertyChangedCallback( OnOrigRectPropertyChanged ) )
    );

    /// <summary>
    /// gets the value of the OrigRect property for the given UIElement
    /// </summary>
    /// <param name="element">
    /// element to obtain the original size info for
    /// </param>
    /// <returns>
    /// the original size info
    /// </returns>
    public static Rect GetOrigRect( UIElement element )
    {
      if ( element == null )
      {
        throw new ArgumentNullException( "element" );
      }
      return ( Rect )element.GetValue( OrigRectProperty );
    }

    /// <summary>
    /// sets the value of the OrigRect property for the given UIElement
    /// </summary>
    /// <param name="element">
    /// element to set the original size info for
    /// </param>
    /// <param name="value">
    /// original size into to set
    /// </param>
    public static void SetOrigRect( UIElement element, Rect value )
    {
      if ( element == null )
      {
        throw new ArgumentNullException( "element" );
      }
      element.SetValue( OrigRectProperty, value );
    }

    /// <summary>
    /// capture when the original size size info has happened
    /// </summary>
    /// <param name="dependencyObject">
    /// underlying dependency object
    /// </param>
    /// <param name="eventArgs">
    /// event arguments for the event
    /// </param>
    public static void OnOrigRectPropertyChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs )
    {
    }

    /// <summary>
    /// a static placed in the paint space that defines the "nominal" size of the things underneath
    /// us.  this allows us to dynamically scale everything below us by honouring this size
    /// defining a 0,0 to size rectangle as the paintable area.
    /// </summary>
    public static readonly DependencyProperty NominalSizeProperty = DependencyProperty.Register(
      "NominalSize",
      typeof( Size ),
      typeof( GroupCanvas ),
      new PropertyMetadata( NominalSizeChanged )
    );

    /// <summary>
    /// size that defines nominal size of canvas in which we paint
    /// </summary>
    public Size NominalSize
    {
      get
      {
        return ( Size )GetValue( NominalSizeProperty );
      }
      set
      {
        SetValue( NominalSizeProperty, value );
      }
    }

    /// <summary>
    /// callback for when the applicable dependency property is changed
    /// </summary>
    /// <param name="d">
    /// our stretch canvas
    /// </param>
    /// <param name="e">
    /// this event
    /// </param>
    public static void NominalSizeChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as GroupCanvas ).ResizeElements();
    }

    /// <summary>
    /// do actual resizes of elements based on the current nominal size
    /// </summary>
    protected virtual void ResizeElements()
    {
      // Only a zero width is guarded; a zero nominal height still divides through and gives an
      // infinite scaleY rather than an early return.
      if ( NominalSize.Width == 0 )
      {
        // no valid size defined, too early, do nothing
        return;
      }

      // calculate scale factors for width and height
      double scaleX = ActualWidth / NominalSize.Width;
      double scaleY = ActualHeight / NominalSize.Height;

      // loop through all our children and resize each
      foreach ( FrameworkElement element in Children )
      {
        if ( element == null )
        {
          continue;
        }
        Rect origRect = GetOrigRect( element );
        // this happens once, the first time we do a rescale
        // we update the original size info for each element
        if ( origRect.Width == 0 && origRect.Height == 0 )
        {
          // Captures the current layout as the baseline; all later passes scale from this rect,
          // never from the already scaled values, so errors don't accumulate.
          origRect = new Rect(
            DynamicCanvas.GetLeft( element ),
            DynamicCanvas.GetTop( element ),
            element.ActualWidth,
            element.ActualHeight
          );
          SetOrigRect( element, origRect );
        }
        // scale the original position and size by the current scale factors
        double left = origRect.X * scaleX;
        double top = origRect.Y * scaleY;
        double width = origRect.Width * scaleX;
        double height = origRect.Height * scaleY;
        // skip elements whose original position or size is undefined
        if ( double.IsNaN( left ) || double.IsNaN( top ) || double.IsNaN( width ) || double.IsNaN( height ) )
        {
          continue;
        }
        DynamicCanvas.SetLeft( element, left );
        DynamicCanvas.SetTop( element, top );
        element.Width = width;
        element.Height = height;
        // Right and Bottom are kept in step with Left plus Width and Top plus Height so all four
        // edges describe the same scaled rectangle.
        DynamicCanvas.SetRight( element, left + width );
        DynamicCanvas.SetBottom( element, top + height );
      }
    }

    /// <summary>
    /// do a re-size when the size of the view area is changed
    /// </summary>
    /// <param name="sender">
    /// our stretch canvas
    /// </param>
    /// <param name="e">
    /// this event
    /// </param>
    private void GroupCanvas_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      ResizeElements();
    }

    /// <summary>
    /// capture all the original elements sizes and positions when we are fully loaded 
    /// </summary>
    /// <param name="sender">
    /// our stretch canvas
    /// </param>
    /// <param name="e">
    /// this event
    /// </param>
    private void GroupCanvas_Loaded( object sender, RoutedEventArgs e )
    {
      // remove the event handler
      this.Loaded -= GroupCanvas_Loaded;
      // store the initial size and position of each of our child elements
      foreach ( FrameworkElement element in Children )
      {
        // This overwrites any OrigRect already present, including one set explicitly on the
        // element.
        Rect origRect = new Rect(
          DynamicCanvas.GetLeft( element ),
          DynamicCanvas.GetTop( element ),
          element.ActualWidth,
          element.ActualHeight
        );
        SetOrigRect( element, origRect );
      }
    }

    /// <summary>
    /// called when our layout need to be repositioned
    /// </summary>
    /// <param name="arrangeSize">
    /// size of the whole control
    /// </param>
    /// <returns></returns>
    protected override Size ArrangeOverride( Size arrangeSize )
    {
      foreach ( FrameworkElement element in Children )
      {
        double x = DynamicCanvas.GetLeft( element );
        double y = DynamicCanvas.GetTop( element );
        if ( double.IsNaN( x ) ) x = 0;
        if ( double.IsNaN( y ) ) y = 0;

        // Arrange the UIElement.
        element.Arrange( new Rect( new Point( x, y ), element.DesiredSize ) );
      }
      // Returns the full offered size regardless of where the children end up.
      return arrangeSize;
    }
  }
}
