namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Kinds of input validation a text field can apply.
    /// </summary>
    public enum ValidatorType
    {
        None,
        Number,
        Integer,
        String,
        // The names the entry field (004) uses.
        NONE = None, DOUBLE = Number, INT = Integer, PATTERN = String
    }

    /// <summary>
    /// Key gesture that submits a text field, if any.
    /// </summary>
    public enum SubmitType
    {
        None,
        Enter,
        ControlEnter,
        // The names the entry field (004) uses.
        RETURN = Enter, CONTROL_RETURN = ControlEnter
    }
}
