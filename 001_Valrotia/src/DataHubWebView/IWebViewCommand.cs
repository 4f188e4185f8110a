namespace DataHubWebView
{
    using System.Windows.Input;

    /// <summary>
    /// A command of the web view, as WebViewCommand implements it: a named ICommand that may be
    /// undoable.
    /// </summary>
    public interface IWebViewCommand : ICommand
    {
        string Name { get; }

        string Text { get; }

        bool IsUndoable { get; }
    }
}
