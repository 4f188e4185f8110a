using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;

namespace Plugin_Notification
{
    /// <summary>
    /// Custom routed commands for Notification plugin GUI
    /// </summary>
    public class CustomCommands
    {
		/// <summary>
		/// Create a new node
		/// </summary>
        public static readonly RoutedUICommand New = new RoutedUICommand("New", "New", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.N, ModifierKeys.Control) });

		/// <summary>
		/// Open a file
		/// </summary>
		public static readonly RoutedUICommand Open = new RoutedUICommand("Open", "Open", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.O, ModifierKeys.Control) });

		/// <summary>
		/// Save the current file
		/// </summary>
		public static readonly RoutedUICommand Save = new RoutedUICommand("Save", "Save", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) });

		/// <summary>
		/// Save the current file as...
		/// </summary>
		public static readonly RoutedUICommand SaveAs = new RoutedUICommand("SaveAs", "SaveAs", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.A, ModifierKeys.Control) });

		/// <summary>
		/// Close the current file
		/// </summary>
		public static readonly RoutedUICommand Close = new RoutedUICommand("Close", "Close", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.Q, ModifierKeys.Control) });

		/// <summary>
		/// Find in the current file
		/// </summary>
		public static readonly RoutedUICommand Find = new RoutedUICommand("Find", "Find", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.F, ModifierKeys.Control) });

		/// <summary>
		/// Find and replace in the current file
		/// </summary>
		public static readonly RoutedUICommand Replace = new RoutedUICommand("Replace", "Replace", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.H, ModifierKeys.Control) });

		/// <summary>
		/// Incremental search in the current file (ctrl+i)
		/// </summary>
		public static readonly RoutedUICommand Incremental = new RoutedUICommand("Incremental", "Incremental", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.I, ModifierKeys.Control) });

		/// <summary>
		/// Incremental find previous in the current file (shift+f3)
		/// </summary>
		public static readonly RoutedUICommand FindPrevious = new RoutedUICommand("FindPrevious", "FindPrevious", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.F3, ModifierKeys.Shift) });

		/// <summary>
		/// Incremental find next in the current file (f3)
		/// </summary>
		public static readonly RoutedUICommand FindNext = new RoutedUICommand("FindNext", "FindNext", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.F3, ModifierKeys.None) });

		/// <summary>
		/// Run the current script (invoke any Run method if defined) (F5)
		/// </summary>
		public static readonly RoutedUICommand Run = new RoutedUICommand("Run", "Run", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.F5, ModifierKeys.None) });

		/// <summary>
		/// Cut the current selection
		/// </summary>
		public static readonly RoutedUICommand Cut = new RoutedUICommand("Cut", "Cut", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.X, ModifierKeys.Control) });

		/// <summary>
		/// Copy the current selection
		/// </summary>
		public static readonly RoutedUICommand Copy = new RoutedUICommand("Copy", "Copy", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.C, ModifierKeys.Control) });

		/// <summary>
		/// Paste from the clipboard
		/// </summary>
		public static readonly RoutedUICommand Paste = new RoutedUICommand("Paste", "Paste", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.V, ModifierKeys.Control) });

		/// <summary>
		/// Undo the previous action
		/// </summary>
		public static readonly RoutedUICommand Undo = new RoutedUICommand("Undo", "Undo", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.Z, ModifierKeys.Control) });

		/// <summary>
		/// Redo the previous undone action
		/// </summary>
		public static readonly RoutedUICommand Redo = new RoutedUICommand("Redo", "Redo", typeof(CustomCommands), 
            new InputGestureCollection() { new KeyGesture(Key.Y, ModifierKeys.Control) });

		/// <summary>
		/// Evaluate the current selection
		/// </summary>
		public static readonly RoutedUICommand EvaluateSelection = new RoutedUICommand("EvaluateSelection", "EvaluateSelection", typeof(CustomCommands));

		/// <summary>
		/// Check syntax
		/// </summary>
		public static readonly RoutedUICommand CheckSyntax = new RoutedUICommand("CheckSyntax", "CheckSyntax", typeof(CustomCommands));

		/// <summary>
		/// Display the script log
		/// </summary>
		public static readonly RoutedUICommand OpenScriptLog = new RoutedUICommand("OpenScriptLog", "OpenScriptLog", typeof(CustomCommands));

		/// <summary>
		/// Revert the script file
		/// </summary>
		public static readonly RoutedUICommand RevertFile = new RoutedUICommand("RevertFile", "RevertFile", typeof(CustomCommands));

		/// <summary>
		/// Collection of all commands
		/// </summary>
		public static readonly RoutedUICommand[] AllCommands = 
            new RoutedUICommand[] { New, Open, Save, SaveAs, Close, Find, Replace, 
                                    Incremental, FindPrevious, FindNext, Run, Cut, Copy, 
                                    Paste, EvaluateSelection, CheckSyntax, OpenScriptLog, RevertFile };
    }
}
