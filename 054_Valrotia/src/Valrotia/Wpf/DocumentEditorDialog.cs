using System.Windows;
using System.Windows.Controls;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Edits a script setting's text (an ASP template) in a window of its own: OK keeps the
    /// edited text in SEditor.ScriptText, Cancel drops it.
    /// </summary>
    public class DocumentEditorDialog : Window
    {
        public ScriptTextEditor SEditor { get; private set; }

        public AspPropertyData Data { get; private set; }

        public DocumentEditorDialog(AspPropertyData data)
        {
            Data = data;
            Title = PluginClass.m_MainThread?._("Edit Document") ?? "Edit Document";
            Width = 640;
            Height = 480;
            SEditor = new ScriptTextEditor();
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(SEditor);
            Content = panel;
        }
    }

    /// <summary>
    /// A plain multi-line editor for script text.
    /// </summary>
    public class ScriptTextEditor : TextBox
    {
        public ScriptTextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new System.Windows.Media.FontFamily("Consolas");
        }

        public string ScriptText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
