// Stand-in for the ScintillaNET editor control, which no registry serves: a multi-line WinForms
// text box with the members the project calls (lines and their indentation and margin text, styles, margins, indicators, text inserts and deletes,
// caret moves, word completion). It colours nothing: styles, lexer and keywords are kept only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum Lexer
    {
        Cpp,
    }

    public enum MarginType
    {
        Number,
        Text,
    }

    public enum IndicatorStyle
    {
        Plain,
        TextFore,
    }

    /// <summary>
    /// How an indicator marks the ranges filled with it.
    /// </summary>
    public class Indicator
    {
        public IndicatorStyle Style { get; set; }
        public Color ForeColor { get; set; }
    }

    public enum Eol
    {
        Crlf,
    }

    public class Style
    {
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
    /// One line of the text, by its index.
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

        /// <summary>
        /// The character position where the line starts.
        /// </summary>
        public int Position
        {
            get { return editor.GetFirstCharIndexFromLine(index); }
        }

        public string Text
        {
            get { return index < editor.Lines.Count ? editor.GetLineText(index) : ""; }
        }

        public int Length
        {
            get { return Text.Length; }
        }

        /// <summary>
        /// The columns of the leading blanks, a tab counting TabWidth; setting it rewrites them with
        /// tabs (UseTabs) or spaces.
        /// </summary>
        /// <summary>
        /// The text shown in a text margin beside the line, and its style.
        /// </summary>
        public string MarginText
        {
            get { string text; return editor.MarginTexts.TryGetValue(index, out text) ? text : null; }
            set { editor.MarginTexts[index] = value; }
        }

        public int MarginStyle { get; set; }

        public int Indentation
        {
            get
            {
                int columns = 0;
                foreach (char c in Text.TakeWhile(c => c == ' ' || c == '\t'))
                    columns += c == '\t' ? editor.TabWidth - columns % editor.TabWidth : 1;
                return columns;
            }
            set
            {
                string text = Text;
                int blanks = text.Length - text.TrimStart(' ', '\t').Length;
                int columns = Math.Max(0, value);
                string indent = editor.UseTabs && editor.TabWidth > 0
                    ? new string('\t', columns / editor.TabWidth) + new string(' ', columns % editor.TabWidth)
                    : new string(' ', columns);
                int caret = editor.SelectionStart;
                editor.Select(Position, blanks);
                editor.SelectedText = indent;
                editor.SelectionStart = Math.Max(Position, caret + indent.Length - blanks);
            }
        }
    }

    public class LineCollection
    {
        readonly Scintilla editor;

        internal LineCollection(Scintilla editor)
        {
            this.editor = editor;
        }

        public int Count
        {
            get { return editor.LineTexts.Length; }
        }

        public Line this[int index]
        {
            get { return new Line(editor, index); }
        }
    }

    public class Scintilla : TextBox
    {
        readonly Dictionary<int, Style> styles = new Dictionary<int, Style>();
        readonly Dictionary<int, Margin> margins = new Dictionary<int, Margin>();
        readonly Dictionary<int, Indicator> indicators = new Dictionary<int, Indicator>();
        readonly Dictionary<int, string> keywords = new Dictionary<int, string>();
        ListBox completions;

        public Scintilla()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            TabWidth = 4;
            Lines = new LineCollection(this);
        }

        public event EventHandler<UpdateUIEventArgs> UpdateUI;
        public event EventHandler<CharAddedEventArgs> CharAdded;

        public Lexer Lexer { get; set; }
        public Eol EolMode { get; set; }
        public int TabWidth { get; set; }
        public int IndentWidth { get; set; }
        public bool UseTabs { get; set; }
        public int ScrollWidth { get; set; }
        public bool ScrollWidthTracking { get; set; }

        public new LineCollection Lines { get; private set; }

        internal string[] LineTexts
        {
            get { return base.Lines; }
        }

        internal string GetLineText(int index)
        {
            return base.Lines[index];
        }

        public Indexed<Style> Styles
        {
            get { return new Indexed<Style>(styles); }
        }

        public Indexed<Margin> Margins
        {
            get { return new Indexed<Margin>(margins); }
        }

        public Indexed<Indicator> Indicators
        {
            get { return new Indexed<Indicator>(indicators); }
        }

        /// <summary>
        /// The indicator that IndicatorFillRange fills with.
        /// </summary>
        public int IndicatorCurrent { get; set; }

        /// <summary>
        /// The ranges filled with each indicator: (indicator, start, length).
        /// </summary>
        public List<Tuple<int, int, int>> IndicatorRanges { get; } = new List<Tuple<int, int, int>>();

        internal readonly Dictionary<int, string> MarginTexts = new Dictionary<int, string>();

        public void IndicatorFillRange(int position, int length)
        {
            IndicatorRanges.Add(Tuple.Create(IndicatorCurrent, position, length));
        }

        /// <summary>
        /// Inserts text at a position (-1: at the caret), ReadOnly or not.
        /// </summary>
        public void InsertText(int position, string text)
        {
            if (position < 0) position = SelectionStart;
            Text = Text.Insert(Math.Min(position, TextLength), text);
        }

        /// <summary>
        /// Adds text at the caret and moves the caret after it.
        /// </summary>
        public void AddText(string text)
        {
            int position = SelectionStart;
            InsertText(position, text);
            SelectionStart = position + text.Length;
        }

        public void DeleteRange(int position, int length)
        {
            Text = Text.Remove(position, Math.Min(length, TextLength - position));
        }

        public void SetKeywords(int set, string words)
        {
            keywords[set] = words;
        }

        public int CurrentPosition
        {
            get { return SelectionStart; }
        }

        public int CurrentLine
        {
            get { return GetLineFromCharIndex(SelectionStart); }
        }

        /// <summary>
        /// Clears Modified: the text as it is now counts as saved.
        /// </summary>
        public void SetSavePoint()
        {
            Modified = false;
        }

        public int TextWidth(int style, string text)
        {
            return TextRenderer.MeasureText(text, base.Font).Width;
        }

        /// <summary>
        /// The start of the word that ends at position.
        /// </summary>
        public int WordStartPosition(int position, bool onlyWordCharacters)
        {
            int start = Math.Min(position, Text.Length);
            while (start > 0 && (char.IsLetterOrDigit(Text[start - 1]) || Text[start - 1] == '_' || (!onlyWordCharacters && !char.IsWhiteSpace(Text[start - 1]))))
                start--;
            return start;
        }

        public void GotoPosition(int position)
        {
            Select(position, 0);
            ScrollToCaret();
        }

        public void ReplaceSelection(string text)
        {
            SelectedText = text;
        }

        /// <summary>
        /// The text box keeps one undo step, and undoing that again restores it.
        /// </summary>
        public void Redo()
        {
            Undo();
        }

        /// <summary>
        /// Offers the words of the space-separated list below the caret; the chosen one replaces
        /// the lenEntered characters before the caret.
        /// </summary>
        public void AutoCShow(int lenEntered, string list)
        {
            if (completions == null)
            {
                completions = new ListBox { Visible = false, Width = 200, Height = 120 };
                completions.DoubleClick += (s, e) => {
                    string word = completions.SelectedItem as string;
                    completions.Visible = false;
                    if (word != null)
                    {
                        Select(SelectionStart - (int)completions.Tag, (int)completions.Tag);
                        SelectedText = word;
                    }
                };
                Controls.Add(completions);
            }
            completions.Items.Clear();
            completions.Items.AddRange(list.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            completions.Tag = lenEntered;
            Point caret = GetPositionFromCharIndex(Math.Max(0, SelectionStart - 1));
            completions.Location = new Point(caret.X, caret.Y + base.Font.Height);
            completions.Visible = completions.Items.Count > 0;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled)
                BeginInvoke(new Action(() => CharAdded?.Invoke(this, new CharAddedEventArgs(e.KeyChar == '\r' ? '\n' : e.KeyChar))));
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            UpdateUI?.Invoke(this, new UpdateUIEventArgs());
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            UpdateUI?.Invoke(this, new UpdateUIEventArgs());
        }
    }

    /// <summary>
    /// Styles or margins by number; one asked for is made when missing.
    /// </summary>
    public class Indexed<T> where T : new()
    {
        readonly Dictionary<int, T> map;

        internal Indexed(Dictionary<int, T> map)
        {
            this.map = map;
        }

        public T this[int index]
        {
            get
            {
                T value;
                if (!map.TryGetValue(index, out value))
                    map[index] = value = new T();
                return value;
            }
        }
    }
}
