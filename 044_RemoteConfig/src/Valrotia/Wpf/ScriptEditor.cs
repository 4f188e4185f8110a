/*
 * A WPF user control that wraps a Scintilla script editor, hosted through a WinForms container,
 * and pairs it with a tree of ScriptDocItem formulas. Edits in Scintilla are copied into the
 * ScriptText dependency property, and values bound into ScriptText are written back into
 * Scintilla; comparing the text first stops the two from echoing each other endlessly. A
 * one-second thread-pool timer, created on Loaded and pushed back on every keystroke, marshals to
 * the dispatcher and raises ChangedAndIdle once per burst of edits. File commands and tree
 * selection do not save anything themselves; they raise Formula* events carrying the selected
 * template for the host to handle.
 */
namespace Valrotia.Wpf {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;
	using System.Windows.Controls;
	using System.Threading;

	using ScintillaNET_FindReplaceDialog;
	using ScintillaNET;

	public partial class ScriptEditor : UserControl, INotifyPropertyChanged, IDisposable {
		#region Dependency Properties
		public static readonly DependencyProperty ShowFormulasProperty = DependencyProperty.Register("ShowFormulas", typeof(bool), typeof(ScriptEditor), null);
		/// <summary>
		/// Bindings call SetValue directly and skip the CLR setter, so ScriptTextChanged is what
		/// pushes bound values into the Scintilla control; the default is the empty string.
		/// </summary>
		public static readonly DependencyProperty ScriptTextProperty = DependencyProperty.Register("ScriptText", typeof(string), typeof(ScriptEditor), new PropertyMetadata(string.Empty, ScriptTextChanged));
		/// <summary>
		/// With null metadata the default is false, whereas ShowFileMenu below defaults to true.
		/// </summary>
		public static readonly DependencyProperty ShowMenuProperty = DependencyProperty.Register("ShowMenu", typeof(bool), typeof(ScriptEditor), null);
		public static readonly DependencyProperty ShowFileMenuProperty = DependencyProperty.Register("ShowFileMenu", typeof(bool), typeof(ScriptEditor), new PropertyMetadata(true));
		/// <summary>
		/// Holds a single root ScriptDocItem whose children fill the formula tree; the constructor
		/// sets a root named "Common Formulas".
		/// </summary>
		public static readonly DependencyProperty DocItemsProperty = DependencyProperty.Register("DocItems", typeof(ScriptDocItem), typeof(ScriptEditor), null);
		#endregion

		private string _title;
		/// <summary>
		/// Source of autocomplete suggestions; it must stay sorted because Autocomplete takes
		/// prefix ranges with GetViewBetween.
		/// </summary>
		private SortedSet<string> _symbols;
		private int _lineNumber;
		private bool _modified;
		private string _status;
		private ScriptDocItem _selectedScriptTemplate;

		private ScintillaNET_FindReplaceDialog.FindReplace FindReplaceDlg;
		private Scintilla Editor;
		/// <summary>
		/// A System.Threading.Timer ticks on a thread-pool thread, so its callback must go through
		/// the Dispatcher before touching the editor.
		/// </summary>
		private System.Threading.Timer IdleTimer;

		private bool disposedValue;

		public event PropertyChangedEventHandler PropertyChanged;

		#region Properties
		/// <summary>
		/// Each of these setters raises PropertyChanged only when the value actually differs;
		/// strings are compared ordinally.
		/// </summary>
		public string TitleString {
			get {
				return _title;
			}
			set {
				if (string.Equals(_title, value, StringComparison.Ordinal)) {
					return;
				}
				_title = value;
				OnPropertyChanged(nameof(TitleString));
			}
		}

		public SortedSet<string> Symbols {
			get {
				return _symbols;
			}
			private set {
				// SortedSet does not override Equals, so this is a reference comparison and only
				// assigning a different set instance raises the event.
				if (Object.Equals(_symbols, value)) {
					return;
				}
				_symbols = value;
				OnPropertyChanged(nameof(Symbols));
			}
		}

		public int LineNumber {
			get {
				return _lineNumber;
			}
			set {
				if (_lineNumber == value) {
					return;
				}
				_lineNumber = value;
				OnPropertyChanged(nameof(LineNumber));
			}
		}

		public bool Modified {
			get {
				return _modified;
			}
			set {
				if (_modified == value) {
					return;
				}
				_modified = value;
				OnPropertyChanged(nameof(Modified));
			}
		}

		public string Status {
			get {
				return _status;
			}
			set {
				if (string.Equals(_status, value, StringComparison.Ordinal)) {
					return;
				}
				_status = value;
				OnPropertyChanged(nameof(Status));
			}
		}

		public ScriptDocItem SelectedScriptTemplate {
			get {
				return _selectedScriptTemplate;
			}
			set {
				if (object.Equals(_selectedScriptTemplate, value)) {
					return;
				}
				_selectedScriptTemplate = value;
				OnPropertyChanged(nameof(SelectedScriptTemplate));
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised on the UI thread when the text has been modified and no key was pressed during
		/// the last timer interval.
		/// </summary>
		public event EventHandler ChangedAndIdle;
		/// <summary>
		/// Raised only for leaf items whose parent is named "My Templates" (see
		/// TreeViewItem_Selected).
		/// </summary>
		public event EventHandler<ScriptDocItem> FormulaSelected;

		/// <summary>
		/// These carry SelectedScriptTemplate; FormulaSaveAsRequested may carry null when nothing
		/// is selected.
		/// </summary>
		public event EventHandler<ScriptDocItem> FormulaSaveRequested;
		public event EventHandler<ScriptDocItem> FormulaDeleteRequested;
		public event EventHandler<ScriptDocItem> FormulaSaveAsRequested;
		#endregion

		/// <summary>
		/// The wrapper writes the dependency property only on a real change and also raises
		/// PropertyChanged, so both WPF bindings and INotifyPropertyChanged listeners are told.
		/// </summary>
		public bool ShowFormulas {
			get {
				return (bool)GetValue(ShowFormulasProperty);
			}
			set {
				if (ShowFormulas != value) {
					SetValue(ShowFormulasProperty, value);
					OnPropertyChanged("ShowFormulas");
				}
			}
		}

		/// <summary>
		/// Skipping equal text matters: Scintilla TextChanged sets ScriptText, which calls SetValue
		/// and lands here, and the comparison ends that round trip instead of resetting the
		/// editor's text again.
		/// </summary>
		private static void ScriptTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			ScriptEditor se = sender as ScriptEditor;
			if (se.SScriptEditor.Text != e.NewValue as string) {
				se.SScriptEditor.Text = e.NewValue as string;
			}
		}

		public string ScriptText {
			get {
				return (string)GetValue(ScriptTextProperty);
			}
			// The editor is written first only when its text differs; SetValue and PropertyChanged
			// then run on every assignment, even when the text is unchanged.
			set {
				if (this.SScriptEditor.Text != value) {
					this.SScriptEditor.Text = value;
				}
				SetValue(ScriptTextProperty, value);
				OnPropertyChanged("ScriptText");
			}
		}

		public bool ShowMenu {
			get {
				return (bool)GetValue(ShowMenuProperty);
			}
			set {
				if (ShowMenu != value) {
					SetValue(ShowMenuProperty, value);
					OnPropertyChanged("ShowMenu");
				}
			}
		}

		public bool ShowFileMenu {
			get {
				return (bool)GetValue(ShowFileMenuProperty);
			}
			set {
				if (ShowFileMenu != value) {
					SetValue(ShowFileMenuProperty, value);
					OnPropertyChanged("ShowFileMenu");
				}
			}
		}

		public ScriptDocItem DocItems {
			get {
				return (ScriptDocItem)GetValue(DocItemsProperty);
			}
			set {
				if (object.Equals(DocItems, value)) {
					return;
				}
				SetValue(DocItemsProperty, value);
				OnPropertyChanged(nameof(DocItems));
			}
		}

		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Construction

		/// <summary>
		/// Order matters: InitializeComponent creates SScriptEditor, and Editor must be assigned
		/// before ConfigureScintilla, because SetStyleParams works through the Editor field.
		/// </summary>
		public ScriptEditor() {
			InitializeComponent();

			Editor = SScriptEditor;
			Symbols = new SortedSet<string>();
			ConfigureScintilla(Editor);
			Loaded += ScriptEditor_Loaded;
			Unloaded += ScriptEditor_Unloaded;
			DocItems = new ScriptDocItem("Common Formulas", null, null, null);
			// Keeps ScriptText in step with every edit, including Cut, Paste, Undo and FileNew.
			SScriptEditor.TextChanged += (s, e) => {
				ScriptText = SScriptEditor.Text;
			};
		}

		/// <summary>
		/// Hooked from Loaded; when the window closes, the timer stops and the WinForms host
		/// container is disposed.
		/// </summary>
		void ScriptEditor_Closing(object sender, CancelEventArgs e) {
			if (IdleTimer != null) {
				IdleTimer.Dispose();
			}
			IdleTimer = null;
			SScriptEditorContainer.Dispose();
		}

		/// <summary>
		/// Stopping the timer here and recreating it in Loaded lets the control be unloaded and
		/// reloaded without stray ticks.
		/// </summary>
		private void ScriptEditor_Unloaded(object sender, RoutedEventArgs e) {
			if (IdleTimer != null) {
				IdleTimer.Dispose();
			}
			IdleTimer = null;
		}

		void ScriptEditor_Loaded(object sender, RoutedEventArgs e) {
			if (IdleTimer != null) {
				IdleTimer.Dispose();
			}
			// The first tick comes after 1000 ms and later ticks every 1000 ms; an existing timer
			// is disposed first so only one is ever live.
			IdleTimer = new System.Threading.Timer(OnIdleTimerTick, null, 1000, 1000);
			// GetWindow returns null when the control is not inside a Window, in which case no
			// Closing handler is attached.
			if (Window.GetWindow(this) != null) {
				Window.GetWindow(this).Closing += ScriptEditor_Closing;
			}
		}

		/// <summary>
		/// Moving the due time back to a full second on each key means a tick arrives only after a
		/// second without typing.
		/// </summary>
		private void ResetChangeTimer() {
			if (IdleTimer != null) {
				IdleTimer.Change(1000, 1000);
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread; the check is posted to the UI thread, and IsDisposed
		/// guards against a tick arriving after the host was disposed. SetSavePoint clears
		/// Scintilla's Modified flag, so ChangedAndIdle fires once per burst of edits, not once per
		/// second.
		/// </summary>
		private void OnIdleTimerTick(object state) {
			//has text changed?
			Dispatcher.BeginInvoke(new Action(() => {
				if (!this.SScriptEditor.IsDisposed && this.SScriptEditor.Modified) {
					this.SScriptEditor.SetSavePoint();
					ChangedAndIdle?.Invoke(this, new EventArgs());
				}
			}));
		}
		#endregion

		#region Configuration
		private void ConfigureScintilla(Scintilla editor) {
			// The Cpp lexer's style indices decide the colours below: comment styles 1, 2, 3 and
			// 15 are dark green, keyword style 5 and style 19 blue, string and character styles 6
			// and 7 olive.
			editor.Lexer = Lexer.Cpp;
			editor.SetKeywords(0, "do while for with if else function method class try catch protect unwind local nil t static macro progn prog1 switch condition case default new");
			SetStyleParams(0, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(1, Color.DarkGreen, Color.White, 10, "Courier New");
			SetStyleParams(2, Color.DarkGreen, Color.White, 10, "Courier New");
			SetStyleParams(3, Color.DarkGreen, Color.White, 10, "Courier New");
			SetStyleParams(4, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(5, Color.Blue, Color.White, 10, "Courier New");
			SetStyleParams(6, Color.DarkOliveGreen, Color.White, 10, "Courier New");
			SetStyleParams(7, Color.DarkOliveGreen, Color.White, 10, "Courier New");
			SetStyleParams(8, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(9, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(10, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(11, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(12, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(13, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(14, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(15, Color.DarkGreen, Color.White, 10, "Courier New");
			SetStyleParams(16, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(17, Color.Black, Color.White, 10, "Courier New");
			SetStyleParams(18, Color.Red, Color.White, 10, "Courier New");
			SetStyleParams(19, Color.Blue, Color.White, 10, "Courier New");
			// Width is measured from a six-character sample in the line-number style, so
			// five-digit line numbers fit.
			editor.Margins[0].Width = editor.TextWidth(ScintillaNET.Style.LineNumber, "_99999");
			editor.Margins[0].Type = MarginType.Number;
			editor.EolMode = Eol.Crlf;
			editor.TabWidth = 4;
			editor.IndentWidth = 4;
			editor.UseTabs = true;
			// Starting at 1 with tracking enabled lets the horizontal scroll range grow to the
			// widest line displayed.
			editor.ScrollWidth = 1;
			editor.ScrollWidthTracking = true;
			// The search commands below all go through this dialog instance, which is bound to
			// this editor.
			FindReplaceDlg = new FindReplace(editor);
			editor.UpdateUI += Editor_UpdateUI;
			editor.CharAdded += Editor_CharAdded;
		}

		private void SetStyleParams(int style, Color foreColor, Color backColor, int fontSize, string fontFace) {
			Editor.Styles[style].ForeColor = foreColor;
			Editor.Styles[style].BackColor = backColor;
			Editor.Styles[style].Font = fontFace;
			Editor.Styles[style].Size = fontSize;
		}

		private void Editor_CharAdded(object sender, CharAddedEventArgs e) {
			var curLine = Editor.Lines[Editor.CurrentLine];

			Line prevLine = null;
			// Line break
			if (e.Char == '\n') {
				// Copy indent from previous line
				if (Editor.CurrentLine > 0) {
					prevLine = Editor.Lines[Editor.CurrentLine - 1];
					if (prevLine.Indentation > 0)
						curLine.Indentation = prevLine.Indentation;
					// Add new indent after braces
					if (prevLine.Text.TrimEnd().EndsWith("{"))
						curLine.Indentation += Editor.TabWidth;
				}
				// Move caret past indent on empty line
				var curLen = curLine.Length;
				// The indent is counted in leading spaces and tabs, so the caret lands right after
				// the whitespace, ready for typing.
				var indent = curLen - curLine.Text.TrimStart(new[] { ' ', '\t' }).Length;
				Editor.GotoPosition(curLine.Position + indent);
			}
			else {
				if (e.Char == '}') {
					if (curLine.Text.Trim() == "}")
						curLine.Indentation -= Editor.TabWidth;
				}
				else
					Autocomplete();
			}
		}
		#endregion
		#region Key Mapping

		/// <summary>
		/// Takes the first command in CustomCommands.AllCommands whose first input gesture is a
		/// KeyGesture for this key; modifiers are not compared and null is returned when none
		/// matches.
		/// </summary>
		private RoutedUICommand MatchingCommand(Key key) {
			RoutedUICommand matchCmd = null;
			foreach (RoutedUICommand cmd in CustomCommands.AllCommands) {
				if (cmd.InputGestures != null && cmd.InputGestures.Count > 0) {
					KeyGesture gesture = cmd.InputGestures[0] as KeyGesture;
					if (gesture != null) {
						if (gesture.Key == key) {
							matchCmd = cmd;
							break;
						}
					}
				}
			}
			return matchCmd;
		}

		/// <summary>
		/// With Ctrl held, the WinForms key code is converted to a WPF Key and the matching command
		/// runs with this control as both parameter and target; marking it handled keeps Scintilla
		/// from also acting on it. Shift+F3 is tested before plain F3 because the plain F3 branch
		/// would otherwise catch it.
		/// </summary>
		private void Editor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			ResetChangeTimer();
			if (e.Control) {
				Key key = KeyInterop.KeyFromVirtualKey(e.KeyValue);
				RoutedUICommand cmd = MatchingCommand(key);
				if (cmd != null) {
					cmd.Execute(this, this);
					e.Handled = true;
					return;
				}
			}
			if (e.Shift && e.KeyCode == System.Windows.Forms.Keys.F3) {
				CustomCommands.FindPrevious.Execute(this, this);
				e.Handled = true;
			} else if (e.KeyCode == System.Windows.Forms.Keys.F3) {
				CustomCommands.FindNext.Execute(this, this);
				e.Handled = true;
			} else if (e.KeyCode == System.Windows.Forms.Keys.F5) {
				CustomCommands.Run.Execute(this,this);
				e.Handled = true;
			}
		}

		private void Editor_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			ResetChangeTimer();
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
				int keyval = e.KeyChar;
				// Ctrl+letter arrives as control characters 1 to 26; adding 64 maps them to 'A' to
				// 'Z', which match the letter virtual-key codes. For example, Ctrl+S gives 19,
				// then 83, which is Key.S. Marking it handled keeps the control character out of
				// the text.
				if (keyval <= 26) {
					keyval += 64;
				}
				Key key = KeyInterop.KeyFromVirtualKey(keyval);
				RoutedUICommand cmd = MatchingCommand(key);
				if (cmd != null) {
					e.Handled = true;
				}
			} else if (e.KeyChar == 8) {
				Autocomplete();
			}
		}

		/// <summary>
		/// Takes the partial word from its start up to the caret and shows every symbol between
		/// that prefix and prefix+"z". For example, "pr" gives the range "pr" to "prz". AutoCShow
		/// is told how many characters are already typed; nothing is shown when the caret is at a
		/// word start or nothing matches.
		/// </summary>
		private void Autocomplete() {
			int position = Editor.CurrentPosition;
			int start = Editor.WordStartPosition(position, true);
			if (position > start) {
				int lenEntered = position - start;
				string textEntered = Editor.Text.Substring(start, lenEntered);

				var matching = Symbols.GetViewBetween(textEntered, textEntered + "z");

				if (matching.Count > 0) {
					string matchList = string.Join(" ", matching);
					Editor.AutoCShow(lenEntered, matchList);
				}
			}
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// Mirrors the caret's 1-based line and Scintilla's Modified flag into bindable properties,
		/// then refreshes Status.
		/// </summary>
		private void Editor_UpdateUI(object sender, UpdateUIEventArgs e) {
			LineNumber = Editor.CurrentLine + 1;
			Modified = Editor.Modified;
			UpdateStatusIndicator();
		}

		private void UpdateStatusIndicator() {
			Status = Modified ? "Modified" : "Unmodified";
		}

		#endregion
		#region Command Handlers

		private void FileNew_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Text = string.Empty;
		}
		private void FileOpen_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		private void FileRevert_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		/// <summary>
		/// With no template selected, saving falls back to Save As and passes null, leaving the
		/// host to choose the target.
		/// </summary>
		private void FileSave_Executed(object sender, ExecutedRoutedEventArgs e) {
			if (SelectedScriptTemplate != null) {
				FormulaSaveRequested?.Invoke(this, SelectedScriptTemplate);
			} else {
				FormulaSaveAsRequested?.Invoke(this, SelectedScriptTemplate);
			}
		}

		private void FileSaveAs_Executed(object sender, ExecutedRoutedEventArgs e) {
			FormulaSaveAsRequested?.Invoke(this, SelectedScriptTemplate);
		}

		private void FileDelete_Executed(object sender, ExecutedRoutedEventArgs e) {
			if (SelectedScriptTemplate != null) {
				FormulaDeleteRequested?.Invoke(this, SelectedScriptTemplate);
			}
		}

		private void FileClose_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		private void SearchFind_Executed(object sender, ExecutedRoutedEventArgs e) {
			FindReplaceDlg.ShowFind();
		}

		private void SearchReplace_Executed(object sender, ExecutedRoutedEventArgs e) {
			FindReplaceDlg.ShowReplace();
		}

		private void SearchIncremental_Executed(object sender, ExecutedRoutedEventArgs e) {
			FindReplaceDlg.ShowIncrementalSearch();
		}

		private void SearchFindPrevious_Executed(object sender, ExecutedRoutedEventArgs e) {
			FindReplaceDlg.Window.FindPrevious();
		}

		private void SearchFindNext_Executed(object sender, ExecutedRoutedEventArgs e) {
			FindReplaceDlg.Window.FindNext();
		}

		private void EditCut_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Cut();
		}

		private void EditCopy_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Copy();
		}

		private void EditPaste_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Paste();
		}

		private void EditUndo_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Undo();
		}

		private void EditRedo_Executed(object sender, ExecutedRoutedEventArgs e) {
			Editor.Redo();
		}

		private void SearchFind_SelectAll(object sender, ExecutedRoutedEventArgs e) {
			Editor.SelectAll();
		}

		private void ScriptEvaluateSelection_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		private void ScriptCheckSyntax_Executed(object sender, ExecutedRoutedEventArgs e) {
		}
		private void ScriptOpenLog_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		private void ScriptRun_Executed(object sender, ExecutedRoutedEventArgs e) {
		}

		/// <summary>
		/// A double-clicked leaf inserts its Body, or its Name when Body is null, over the current
		/// selection. Focus is posted at ContextIdle so it is applied only after the tree has
		/// finished handling the click.
		/// </summary>
		private void TreeViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			var tv = (sender as TreeViewItem);
			var item = tv.Header as ScriptDocItem;
			if (item != null) {
				if (item.Children.Count == 0) {
					var formula = item.Body ?? item.Name;
					Editor.ReplaceSelection(formula);
					Dispatcher.BeginInvoke(new Action(() => {
						Editor.Focus();
					}), DispatcherPriority.ContextIdle);
				}
			}
		}

		/// <summary>
		/// Copies the editor text into ScriptText, which also updates any binding.
		/// </summary>
		private void BOk_Click(object sender, RoutedEventArgs e) {
			ScriptText = SScriptEditor.Text;
		}

		private void BCancel_Click(object sender, RoutedEventArgs e) {

		}

		private void BExecute_Click(object sender, RoutedEventArgs e) {

		}
		/// <summary>
		/// A matching selection is applied through the dispatcher, so the template and
		/// FormulaSelected follow the tree's own selection work. Any other item clears the
		/// selection at once, which also disables Save and Delete.
		/// </summary>
		private void TreeViewItem_Selected(object sender, RoutedEventArgs e) {
			//uses ScriptDocItem as Header.
			// we only send FormulaSelected for leaf nodes.
			var item = (sender as TreeViewItem);
			var doc = item.Header as ScriptDocItem;
			if (doc != null && doc.Children.Count == 0 && doc.Parent != null && doc.Parent.Name == "My Templates") {
				Dispatcher.BeginInvoke(new Action(() => {
					SelectedScriptTemplate = doc;
					FormulaSelected?.Invoke(this, doc);
				}), DispatcherPriority.Normal);
			} else {
				SelectedScriptTemplate = null;
			}
		}
		#endregion

		#region IDisposable
		/// <summary>
		/// Only the managed path disposes the host container; disposedValue makes later calls do
		/// nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (!disposedValue) {
				if (disposing) {
					SScriptEditorContainer.Dispose();
				}
				disposedValue = true;
			}
		}

		/// <summary>
		/// No finalizer needs to run once Dispose has done the cleanup.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

	}
}
