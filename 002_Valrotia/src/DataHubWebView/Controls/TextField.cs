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
        String
    }

    /// <summary>
    /// Key gesture that submits a text field, if any.
    /// </summary>
    public enum SubmitType
    {
        None,
        Enter,
        ControlEnter
    }
}
