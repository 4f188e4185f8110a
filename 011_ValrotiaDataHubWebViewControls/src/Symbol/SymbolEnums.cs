namespace Valrotia.DataHubWebView.Controls.Symbol
{
    /// <summary>
    /// The easing of a symbol's blink, rotation or move animation. Each member other than None and
    /// NotSpecified names a WPF easing class with "Ease" appended (Elastic is ElasticEase).
    /// </summary>
    public enum EasingFunction
    {
        None,
        NotSpecified,
        Back,
        Bounce,
        Elastic,
        Exponential,
        Power
    }

    /// <summary>
    /// How a symbol blinks: fading its opacity in and out, switching it off and on, fading to the
    /// blink colour, or switching to the blink colour.
    /// </summary>
    public enum BlinkType
    {
        OnOff,
        FadeInOut,
        FadeToColor,
        ToggleToColor
    }

    /// <summary>
    /// Whether a symbol element rotates; None builds no rotation.
    /// </summary>
    public enum RotationType
    {
        None,
        Normal
    }

    /// <summary>
    /// Whether a symbol element moves between its start and end points; None builds no move.
    /// </summary>
    public enum MoveType
    {
        None,
        Normal
    }

    /// <summary>
    /// How the symbol's condition picks its row in the lookup tables: the first numeric upper
    /// bound that the value does not exceed, or the first text key that equals it (ignoring case).
    /// </summary>
    public enum LookupTableMatchType
    {
        NumericRange,
        TextMatch,
        /// <summary>The name the property's default is given under.</summary>
        NumericValueRange = NumericRange
    }
}
