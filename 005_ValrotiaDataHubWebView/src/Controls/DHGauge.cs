using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
  public class DHGauge : ContentControl, IDisposable
  {
    /// <summary>
    /// Shadow copy of Value, written only through the property setter, not when the value is set
    /// through a binding or animation.
    /// </summary>
    double _Value = 0.0;
    #region Properties
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register
      (
        "Value",
        typeof( double ),
        typeof( DHGauge ),
        new PropertyMetadata( ( double )0.0, OnValueChanged )
      );

    public double Value
    {
      get { return ( double )GetValue( ValueProperty ); }
      set
      {
        // The dependency property is written first, then the derived text and integer forms, so
        // all three match after a setter call.
        SetValue( ValueProperty, value );
        _Value = value;
        // Invariant culture keeps the decimal separator a dot whatever the browser locale, e.g.
        // 12.5 gives "12.5".
        ValueString = value.ToString( CultureInfo.InvariantCulture.NumberFormat );
        // The cast truncates toward zero, so 7.9 gives 7 and -7.9 gives -7; a NaN or out-of-range
        // value has no defined int result.
        ValueInt = ( int )value;
      }
    }

    public static readonly DependencyProperty ValueStringProperty =
      DependencyProperty.Register
      (
        "ValueString",
        typeof( string ),
        typeof( DHGauge ),
        null
      );

    public string ValueString
    {
      get { return ( string )GetValue( ValueStringProperty ); }
      set { SetValue( ValueStringProperty, value ); }
    }

    public static readonly DependencyProperty ValueIntProperty =
      DependencyProperty.Register
      (
        "ValueInt",
        typeof( int ),
        typeof( DHGauge ),
        null
      );

    public int ValueInt
    {
      get { return ( int )GetValue( ValueIntProperty ); }
      set { SetValue( ValueIntProperty, value ); }
    }

    /// <summary>
    /// A value that arrives through a binding or animation bypasses the setter: the text and
    /// integer forms follow it here.
    /// </summary>
    public static void OnValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      var g = d as DHGauge;
      double value = ( double )e.NewValue;
      g.ValueString = value.ToString( CultureInfo.InvariantCulture.NumberFormat );
      g.ValueInt = ( int )value;
    }

    public static readonly DependencyProperty IsDataContextProperty =
        DependencyProperty.Register
        (
            "IsDataContext",
            typeof( bool ),
            typeof( DHGauge ),
            new PropertyMetadata( true, onIsDataContextChanged )
        );

    public bool IsDataContext
    {
      get { return ( bool )this.GetValue( IsDataContextProperty ); }
      set { SetValue( IsDataContextProperty, value ); }
    }

    static void onIsDataContextChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
    {
      var g = obj as DHGauge;
      // Writes the new value back to the same property as its current value, which keeps a
      // binding in place, leaves the value unchanged and raises no further callback.
      g.SetCurrentValue( IsDataContextProperty, e.NewValue );
    }
    #endregion Properties

    #region Constructors
    public DHGauge()
    {
      Loaded += DHGauge_Loaded;
    }

    private void DHGauge_Loaded( object sender, RoutedEventArgs e )
    {
      // The handler removes itself so the data context is set only once.
      Loaded -= DHGauge_Loaded;
      SetDataContext();
    }
    #endregion Constructors

    /// <summary>
    /// With IsDataContext the gauge is the data context of its content, so the gauge face and
    /// labels in its content bind to Value, ValueString and ValueInt.
    /// </summary>
    void SetDataContext()
    {
      if ( IsDataContext )
      {
        DataContext = this;
      }
    }

    public void Dispose()
    {
      Loaded -= DHGauge_Loaded;
    }
  }
}
