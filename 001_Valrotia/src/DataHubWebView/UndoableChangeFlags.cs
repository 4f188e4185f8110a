namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Whether a change of this parameter is recorded for undo (PropertyCommand).
    /// </summary>
    public partial class Parameter
    {
        public bool IsParameterChangeUndoable { get; set; } = true;
    }

    /// <summary>
    /// Whether the commands that change this element are recorded for undo (PropertyCommand).
    /// </summary>
    public partial class EditableObjectConfig
    {
        public bool AreCommandsUndoable { get; set; } = true;
    }
}
