// Stand-in for the find/replace dialog of ScintillaNET: a small WinForms window that finds the
// next or previous match of its text in the editor and replaces the selected one.
using System;
using System.Windows.Forms;
using ScintillaNET;

namespace ScintillaNET_FindReplaceDialog
{
    public class FindReplaceDialog : Form
    {
        readonly Scintilla editor;
        readonly TextBox find = new TextBox { Dock = DockStyle.Top };
        readonly TextBox replace = new TextBox { Dock = DockStyle.Top };

        public FindReplaceDialog(Scintilla editor)
        {
            this.editor = editor;
            Text = "Find";
            Height = 140;
            Button next = new Button { Text = "Find Next", Dock = DockStyle.Bottom };
            Button replaceButton = new Button { Text = "Replace", Dock = DockStyle.Bottom };
            next.Click += (s, e) => FindNext();
            replaceButton.Click += (s, e) => { if (editor.SelectionLength > 0) editor.ReplaceSelection(replace.Text); FindNext(); };
            Controls.Add(replaceButton);
            Controls.Add(next);
            Controls.Add(replace);
            Controls.Add(find);
            FormClosing += (s, e) => { e.Cancel = true; Hide(); };
        }

        internal bool ShowReplaceBox
        {
            set { replace.Visible = value; }
        }

        public void FindNext()
        {
            int start = editor.SelectionStart + editor.SelectionLength;
            int at = find.Text.Length == 0 ? -1 : editor.Text.IndexOf(find.Text, Math.Min(start, editor.TextLength), StringComparison.CurrentCultureIgnoreCase);
            if (at >= 0)
                editor.Select(at, find.Text.Length);
        }

        public void FindPrevious()
        {
            int start = editor.SelectionStart - 1;
            int at = find.Text.Length == 0 || start < 0 ? -1 : editor.Text.LastIndexOf(find.Text, start, StringComparison.CurrentCultureIgnoreCase);
            if (at >= 0)
                editor.Select(at, find.Text.Length);
        }
    }

    public class FindReplace
    {
        public FindReplace(Scintilla editor)
        {
            Window = new FindReplaceDialog(editor);
        }

        public FindReplaceDialog Window { get; private set; }

        public void ShowFind()
        {
            Window.ShowReplaceBox = false;
            Window.Show();
        }

        public void ShowReplace()
        {
            Window.ShowReplaceBox = true;
            Window.Show();
        }

        public void ShowIncrementalSearch()
        {
            ShowFind();
        }
    }
}
