/*
 * Declares a fixed set of static routed UI commands, each owned by CustomCommands and given the
 * same string as its display text and its name. Most commands carry one keyboard gesture. Pressing
 * that key raises the command wherever a matching command binding sits on the focused element or
 * one of its ancestors. AllCommands gathers most of them into one array for bulk use.
 */
using System.Windows;
using System.Windows.Input;

namespace Plugin_Rest
{
	public class CustomCommands
	{
		/// <summary>
		/// The first constructor argument is the text shown on menus and the second is the
		/// command's name. Both are the same string throughout, so renaming a command means
		/// updating both arguments.
		/// </summary>
		public static readonly RoutedUICommand New = new RoutedUICommand("New", "New", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.N, ModifierKeys.Control) });

		public static readonly RoutedUICommand Open = new RoutedUICommand("Open", "Open", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.O, ModifierKeys.Control) });

		public static readonly RoutedUICommand Save = new RoutedUICommand("Save", "Save", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) });

		public static readonly RoutedUICommand SaveAs = new RoutedUICommand("SaveAs", "SaveAs", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.A, ModifierKeys.Control) });

		public static readonly RoutedUICommand Close = new RoutedUICommand("Close", "Close", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.Q, ModifierKeys.Control) });

		public static readonly RoutedUICommand Find = new RoutedUICommand("Find", "Find", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.F, ModifierKeys.Control) });

		public static readonly RoutedUICommand Replace = new RoutedUICommand("Replace", "Replace", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.H, ModifierKeys.Control) });

		public static readonly RoutedUICommand Incremental = new RoutedUICommand("Incremental", "Incremental", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.I, ModifierKeys.Control) });

		/// <summary>
		/// FindPrevious and FindNext share F3: Shift+F3 raises FindPrevious, and plain F3 with no
		/// modifier raises FindNext.
		/// </summary>
		public static readonly RoutedUICommand FindPrevious = new RoutedUICommand("FindPrevious", "FindPrevious",
			typeof(CustomCommands), new InputGestureCollection() { new KeyGesture(Key.F3, ModifierKeys.Shift) });

		public static readonly RoutedUICommand FindNext = new RoutedUICommand("FindNext", "FindNext", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.F3, ModifierKeys.None) });

		public static readonly RoutedUICommand Run = new RoutedUICommand("Run", "Run", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.F5, ModifierKeys.None) });

		public static readonly RoutedUICommand Cut = new RoutedUICommand("Cut", "Cut", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.X, ModifierKeys.Control) });

		public static readonly RoutedUICommand Copy = new RoutedUICommand("Copy", "Copy", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.C, ModifierKeys.Control) });

		public static readonly RoutedUICommand Paste = new RoutedUICommand("Paste", "Paste", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.V, ModifierKeys.Control) });

		public static readonly RoutedUICommand Undo = new RoutedUICommand("Undo", "Undo", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.Z, ModifierKeys.Control) });

		public static readonly RoutedUICommand Redo = new RoutedUICommand("Redo", "Redo", typeof(CustomCommands),
			new InputGestureCollection() { new KeyGesture(Key.Y, ModifierKeys.Control) });

		/// <summary>
		/// The last four commands have no gesture collection, so they can only be raised from
		/// command sources such as menu items or buttons, or from code.
		/// </summary>
		public static readonly RoutedUICommand EvaluateSelection = new RoutedUICommand("EvaluateSelection", "EvaluateSelection",
			typeof(CustomCommands));

		public static readonly RoutedUICommand CheckSyntax = new RoutedUICommand("CheckSyntax", "CheckSyntax", typeof(CustomCommands));

		public static readonly RoutedUICommand OpenScriptLog = new RoutedUICommand("OpenScriptLog", "OpenScriptLog", typeof(CustomCommands));

		public static readonly RoutedUICommand RevertFile = new RoutedUICommand("RevertFile", "RevertFile", typeof(CustomCommands));

		/// <summary>
		/// Holds eighteen of the twenty commands in declaration order. Undo and Redo are not in it,
		/// so any code that loops over this array to bind or list commands skips those two.
		/// </summary>
		public static readonly RoutedUICommand[] AllCommands = {
	New,
	Open,
	Save,
	SaveAs,
	Close,
	Find,
	Replace,
	Incremental,
	FindPrevious,
	FindNext,
	Run,
	Cut,
	Copy,
	Paste,
	EvaluateSelection,
	CheckSyntax,
	OpenScriptLog,
	RevertFile
};
	}
}
