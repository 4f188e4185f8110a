// Stand-in for the ScintillaNET editor control: a multi-line WinForms text box with the members
// the project's script editor calls. Styles, lexer and margins are kept as settings only; the
// text, lines, caret, indentation, clipboard and undo work on the text box.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum Lexer { Null, Cpp }

    public enum Eol { Crlf, Cr, Lf }

    public enum MarginType { Symbol, Number }

    public class Style
    {
        public const int Default = 32;
        public const int LineNumber = 33;

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public string Font { get; set; }
        public int Size { get; set; }
    }

    public class Margin
    {
        public int Width { get; set; }
        public MarginType Type { get; set; }
    }

    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(int ch)
        {
            Char = ch;
        }

        public int Char { get; private set; }
    }

    public class UpdateUIEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A line of the editor's text, by index.
    /// </summary>
    public class Line
    {
        readonly Scintilla editor;
        readonly int index;

        internal Line(Scintilla editor, int index)
        {
            this.editor = editor;
            this.index = index;
        }

        public string Text => editor.LineText(index);

        public int Length => Text.Length;

        public int Position => editor.GetFirstCharIndexFromLine(index);

        /// <summary>
        /// The width of the line's leading white space, tabs counted as TabWidth columns.
        /// </summary>
        public int Indentation
        {
            get
            {
                int width = 0;
                foreach (char c in Text)
                {
                    if (c == ' ') width++;
                    else if (c == '\t') width += editor.TabWidth;
                    else break;
                }
                return width;
            }
            set
            {
                string text = Text;
                string rest = text.TrimStart(' ', '\t');
                string lead = editor.UseTabs ? new string('\t', Math.Max(0, value) / editor.TabWidth) + new string(' ', Math.Max(0, value) % editor.TabWidth) : new string(' ', Math.Max(0, value));
                editor.Select(Position, text.Length);
                editor.SelectedText = lead + rest;
            }
        }
    }

    public class Scintilla : TextBox
    {
        readonly Dictionary<int, Style> styles = new Dictionary<int, Style>();
        readonly Dictionary<int, Margin> margins = new Dictionary<int, Margin>();
        string savedText = "";

        public Scintilla()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
            Styles = new Indexed<Style>(i => Get(styles, i));
            Margins = new Indexed<Margin>(i => Get(margins, i));
            Lines = new Indexed<Line>(i => new Line(this, i));
        }

        static T Get<T>(Dictionary<int, T> items, int index) where T : new()
        {
            T item;
            if (!items.TryGetValue(index, out item))
                items[index] = item = new T();
            return item;
        }

        public class Indexed<T>
        {
            readonly Func<int, T> get;

            internal Indexed(Func<int, T> get)
            {
                this.get = get;
            }

            public T this[int index] => get(index);
        }

        public Lexer Lexer { get; set; }
        public Eol EolMode { get; set; }
        public int TabWidth { get; set; } = 8;
        public int IndentWidth { get; set; }
        public bool UseTabs { get; set; }
        public int ScrollWidth { get; set; }
        public bool ScrollWidthTracking { get; set; }
        public new Indexed<Style> Styles { get; private set; }
        public Indexed<Margin> Margins { get; private set; }
        public new Indexed<Line> Lines { get; private set; }

        public event EventHandler<CharAddedEventArgs> CharAdded;
        public event EventHandler<UpdateUIEventArgs> UpdateUI;

        public void SetKeywords(int set, string keywords)
        {
        }

        public int TextWidth(int style, string text)
        {
            return TextRenderer.MeasureText(text, Font).Width;
        }

        internal string LineText(int index)
        {
            string[] lines = base.Lines;
            return index < lines.Length ? lines[index] : "";
        }

        public int CurrentPosition => SelectionStart;

        public int CurrentLine => GetLineFromCharIndex(SelectionStart);

        public bool Modified => Text != savedText;

        public void SetSavePoint()
        {
            savedText = Text;
        }

        public void GotoPosition(int position)
        {
            Select(Math.Min(position, TextLength), 0);
            ScrollToCaret();
        }

        /// <summary>
        /// The start of the word that ends at the position.
        /// </summary>
        public int WordStartPosition(int position, bool onlyWordCharacters)
        {
            string text = Text;
            while (position > 0 && (char.IsLetterOrDigit(text[position - 1]) || text[position - 1] == '_'))
                position--;
            return position;
        }

        /// <summary>
        /// Completes the word being typed with the first entry of the list that starts with it.
        /// </summary>
        public void AutoCShow(int lengthEntered, string list)
        {
            string typed = Text.Substring(SelectionStart - lengthEntered, lengthEntered);
            foreach (string entry in list.Split(' '))
            {
                if (entry.StartsWith(typed, StringComparison.OrdinalIgnoreCase) && entry.Length > typed.Length)
                {
                    SelectedText = entry.Substring(typed.Length);
                    return;
                }
            }
        }

        public void ReplaceSelection(string text)
        {
            SelectedText = text;
        }

        public void Redo()
        {
            Undo();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled)
                BeginInvoke((Action)(() => CharAdded?.Invoke(this, new CharAddedEventArgs(e.KeyChar == '\r' ? '\n' : e.KeyChar))));
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateUI?.Invoke(this, new UpdateUIEventArgs());
        }
    }
}
