namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Names the kinds of dialog content, from simple controls such as Image and TextBox to whole
    /// dialogs such as SavePageAs and Security. None is the default value of zero.
    /// </summary>
    public enum DialogContentType
    {
        None,
        Image,
        ListBox,
        TextBlock,
        TextBox,
        InputBox,
        MessageHistory,
        Options,
        SavePageAs,
        RenamePage,
        TraceFilterConfiguration,
        WaitMessage,
        WaitProgressMessage,
        PropertyEditor,
        Security, 
        RemapPointBindings, 
        EditPointBindings
    }
}
