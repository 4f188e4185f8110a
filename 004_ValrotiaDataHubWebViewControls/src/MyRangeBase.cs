using System.Windows.Controls.Primitives;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// The range control HVProgress draws on: Minimum, Maximum and a Value kept between them, with
    /// the OnMinimumChanged, OnMaximumChanged and OnValueChanged notifications it overrides.
    /// </summary>
    public abstract class MyRangeBase : RangeBase
    {
    }
}
