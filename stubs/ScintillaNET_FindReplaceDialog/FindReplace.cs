// Stand-in for the find and replace dialog of the ScintillaNET editor (ScintillaNET_FindReplaceDialog),
// which no registry serves: a small WinForms window that finds and replaces text in the editor.
using System;
using System.Windows.Forms;
using ScintillaNET;

namespace ScintillaNET_FindReplaceDialog
{
    public class FindReplace
    {
        public FindReplace(Scintilla editor)
        {
            Window = new FindReplaceDialog(editor);
        }

        public FindReplaceDialog Window { get; private set; }

        public void ShowFind()
        {
            Window.ShowFor(false);
        }

        public void ShowReplace()
        {
            Window.ShowFor(true);
        }

        /// <summary>
        /// Each letter typed in the search box finds the next match.
        /// </summary>
        public void ShowIncrementalSearch()
        {
            Window.ShowFor(false);
        }
    }

    public class FindReplaceDialog : Form
    {
        readonly Scintilla editor;
        readonly TextBox find = new TextBox { Dock = DockStyle.Top };
        readonly TextBox replace = new TextBox { Dock = DockStyle.Top };

        public FindReplaceDialog(Scintilla editor)
        {
            this.editor = editor;
            Text = "Find";
            Width = 320;
            Height = 140;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button next = new Button { Text = "Find Next" };
            Button previous = new Button { Text = "Find Previous" };
            Button replaceOne = new Button { Text = "Replace" };
            next.Click += (s, e) => FindNext();
            previous.Click += (s, e) => FindPrevious();
            replaceOne.Click += (s, e) => ReplaceNext();
            find.TextChanged += (s, e) => FindFrom(editor.SelectionStart);
            buttons.Controls.AddRange(new Control[] { next, previous, replaceOne });
            Controls.Add(buttons);
            Controls.Add(replace);
            Controls.Add(find);
            FormClosing += (s, e) => { e.Cancel = true; Hide(); };
        }

        internal void ShowFor(bool replacing)
        {
            replace.Visible = replacing;
            Text = replacing ? "Replace" : "Find";
            Show();
            find.Focus();
        }

        bool FindFrom(int start)
        {
            if (find.Text.Length == 0)
                return false;
            int at = editor.Text.IndexOf(find.Text, Math.Min(start, editor.Text.Length), StringComparison.CurrentCultureIgnoreCase);
            if (at < 0)
                at = editor.Text.IndexOf(find.Text, StringComparison.CurrentCultureIgnoreCase);
            if (at >= 0)
                editor.Select(at, find.Text.Length);
            return at >= 0;
        }

        public void FindNext()
        {
            FindFrom(editor.SelectionStart + editor.SelectionLength);
        }

        public void FindPrevious()
        {
            if (find.Text.Length == 0)
                return;
            int at = editor.SelectionStart > 0 ? editor.Text.LastIndexOf(find.Text, editor.SelectionStart - 1, StringComparison.CurrentCultureIgnoreCase) : -1;
            if (at < 0)
                at = editor.Text.LastIndexOf(find.Text, StringComparison.CurrentCultureIgnoreCase);
            if (at >= 0)
                editor.Select(at, find.Text.Length);
        }

        void ReplaceNext()
        {
            if (editor.SelectionLength > 0 && string.Equals(editor.SelectedText, find.Text, StringComparison.CurrentCultureIgnoreCase))
                editor.SelectedText = replace.Text;
            FindNext();
        }
    }
}
