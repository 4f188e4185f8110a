namespace DataHubWebView
{
    /// <summary>
    /// A command that UndoService can undo (UndoableWebViewCommand).
    /// </summary>
    public interface IUndoable
    {
        void Undo();
    }
}
