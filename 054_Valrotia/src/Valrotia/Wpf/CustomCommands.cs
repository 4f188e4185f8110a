/*
 * Declares the editor commands as static RoutedUICommand instances owned by CustomCommands, each
 * with display text, a name and, for most, a keyboard shortcut. Elements use them through
 * CommandBindings; WPF's CommandManager matches a key press against a command's gestures only when
 * an element on the route has a binding for that command, so a shortcut does nothing where no
 * binding exists. AllCommands gathers most of the commands into one array.
 */
using System.Windows.Input;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Its type is passed as the owner of every command below; the class has no instance members.
    /// </summary>
    public class CustomCommands
    {
        /// <summary>
        /// The first argument is the text a MenuItem shows when its Header is unset, the second is
        /// the command name; the first KeyGesture, here Ctrl+N, is also what a MenuItem displays as
        /// its shortcut text.
        /// </summary>
        public static readonly RoutedUICommand New = new RoutedUICommand
                                                    (
                                                        "New",
                                                        "New",
                                                        typeof(CustomCommands),
                                                        new InputGestureCollection()
                                                            {
                                                                new KeyGesture(Key.N, ModifierKeys.Control)
                                                            }
                                                    );

        /// <summary>
        /// Open on Ctrl+O; a KeyGesture matches its modifiers exactly, so Ctrl+Shift+O does not
        /// raise it.
        /// </summary>
        public static readonly RoutedUICommand Open = new RoutedUICommand
                                                        (
                                                            "Open",
                                                            "Open",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.O, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// Save on Ctrl+S; SaveAs below uses Ctrl+Alt+S, and exact modifier matching keeps the two
        /// shortcuts apart.
        /// </summary>
        public static readonly RoutedUICommand Save = new RoutedUICommand
                                                        (
                                                            "Save",
                                                            "Save",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.S, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// The display text 'Save As' contains a space while the name 'SaveAs' does not, so menus
        /// show the spaced form.
        /// </summary>
        public static readonly RoutedUICommand SaveAs = new RoutedUICommand
                                                        (
                                                            "Save As",
                                                            "SaveAs",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Alt)
                                                                }
                                                        );

        /// <summary>
        /// Delete is raised by Ctrl+Alt+D, not by the Delete key, so pressing Delete alone does not
        /// reach this command.
        /// </summary>
        public static readonly RoutedUICommand Delete = new RoutedUICommand
                                                        (
                                                            "Delete",
                                                            "Delete",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt)
                                                                }
                                                        );

        /// <summary>
        /// Close is raised by Ctrl+Q.
        /// </summary>
        public static readonly RoutedUICommand Close = new RoutedUICommand
                                                        (
                                                            "Close",
                                                            "Close",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.Q, ModifierKeys.Control)
                                                                }
                                                        );
        
        /// <summary>
        /// SelectAll on Ctrl+A; this command is not listed in AllCommands.
        /// </summary>
        public static readonly RoutedUICommand SelectAll = new RoutedUICommand
                                                            (
                                                                "Select All",
                                                                "SelectAll",
                                                                typeof(CustomCommands),
                                                                new InputGestureCollection()
                                                                    {
                                                                        new KeyGesture(Key.A, ModifierKeys.Control)
                                                                    }
                                                            );

        /// <summary>
        /// Find on Ctrl+F; Replace, Incremental, FindPrevious and FindNext below make up the rest
        /// of the search group.
        /// </summary>
        public static readonly RoutedUICommand Find = new RoutedUICommand
                                                        (
                                                            "Find",
                                                            "Find",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.F, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// Replace on Ctrl+H.
        /// </summary>
        public static readonly RoutedUICommand Replace = new RoutedUICommand
                                                        (
                                                            "Replace",
                                                            "Replace",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.H, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// Incremental on Ctrl+I; its display text is just 'Incremental', which is what a MenuItem
        /// without its own Header shows.
        /// </summary>
        public static readonly RoutedUICommand Incremental = new RoutedUICommand
                                                            (
                                                                "Incremental",
                                                                "Incremental",
                                                                typeof(CustomCommands),
                                                                new InputGestureCollection()
                                                                    {
                                                                        new KeyGesture(Key.I, ModifierKeys.Control)
                                                                    }
                                                            );

        /// <summary>
        /// Shift+F3 goes to the previous match; it is a distinct gesture from plain F3 because
        /// modifiers must match exactly.
        /// </summary>
        public static readonly RoutedUICommand FindPrevious = new RoutedUICommand
                                                            (
                                                                "Find Previous",
                                                                "FindPrevious",
                                                                typeof(CustomCommands),
                                                                new InputGestureCollection()
                                                                    {
                                                                        new KeyGesture(Key.F3, ModifierKeys.Shift)
                                                                    }
                                                            );

        /// <summary>
        /// F3 with ModifierKeys.None; KeyGesture accepts function keys without a modifier, whereas
        /// a letter key on its own would be rejected by its constructor.
        /// </summary>
        public static readonly RoutedUICommand FindNext = new RoutedUICommand
                                                            (
                                                                "Find Next",
                                                                "FindNext",
                                                                typeof(CustomCommands),
                                                                new InputGestureCollection()
                                                                    {
                                                                        new KeyGesture(Key.F3, ModifierKeys.None)
                                                                    }
                                                            );


        /// <summary>
        /// Run on F5, also without a modifier.
        /// </summary>
        public static readonly RoutedUICommand Run = new RoutedUICommand
                                                    (
                                                        "Run",
                                                        "Run",
                                                        typeof(CustomCommands),
                                                        new InputGestureCollection()
                                                            {
                                                                new KeyGesture(Key.F5, ModifierKeys.None)
                                                            }
                                                    );

        /// <summary>
        /// Cut, Copy and Paste reuse the usual Ctrl+X, Ctrl+C and Ctrl+V shortcuts but are separate
        /// commands of this class, not WPF's ApplicationCommands, so bindings must name these
        /// fields.
        /// </summary>
        public static readonly RoutedUICommand Cut = new RoutedUICommand
                                                    (
                                                        "Cut",
                                                        "Cut",
                                                        typeof(CustomCommands),
                                                        new InputGestureCollection()
                                                            {
                                                                new KeyGesture(Key.X, ModifierKeys.Control)
                                                            }
                                                    );

        /// <summary>
        /// Copy on Ctrl+C.
        /// </summary>
        public static readonly RoutedUICommand Copy = new RoutedUICommand
                                                    (
                                                        "Copy",
                                                        "Copy",
                                                        typeof(CustomCommands),
                                                        new InputGestureCollection()
                                                            {
                                                                new KeyGesture(Key.C, ModifierKeys.Control)
                                                            }
                                                    );
        /// <summary>
        /// Paste on Ctrl+V.
        /// </summary>
        public static readonly RoutedUICommand Paste = new RoutedUICommand
                                                        (
                                                            "Paste",
                                                            "Paste",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.V, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// Undo on Ctrl+Z; like Redo and SelectAll it is left out of AllCommands.
        /// </summary>
        public static readonly RoutedUICommand Undo = new RoutedUICommand
                                                        (
                                                            "Undo",
                                                            "Undo",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.Z, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// Redo on Ctrl+Y.
        /// </summary>
        public static readonly RoutedUICommand Redo = new RoutedUICommand
                                                        (
                                                            "Redo",
                                                            "Redo",
                                                            typeof(CustomCommands),
                                                            new InputGestureCollection()
                                                                {
                                                                    new KeyGesture(Key.Y, ModifierKeys.Control)
                                                                }
                                                        );

        /// <summary>
        /// From here on the commands get no gesture collection, so they have no shortcut and fire
        /// only from UI elements or code that invoke them.
        /// </summary>
        public static readonly RoutedUICommand EvaluateSelection = new RoutedUICommand
                                                                    (
                                                                        "Evaluate Selection",
                                                                        "EvaluateSelection",
                                                                        typeof(CustomCommands)
                                                                    );
        /// <summary>
        /// Check Syntax has no shortcut.
        /// </summary>
        public static readonly RoutedUICommand CheckSyntax = new RoutedUICommand
                                                            (
                                                                "Check Syntax",
                                                                "CheckSyntax",
                                                                typeof(CustomCommands)
                                                            );
        /// <summary>
        /// Open Script Log has no shortcut.
        /// </summary>
        public static readonly RoutedUICommand OpenScriptLog = new RoutedUICommand
                                                                (
                                                                    "Open Script Log",
                                                                    "OpenScriptLog",
                                                                    typeof(CustomCommands)
                                                                );
        /// <summary>
        /// Revert File has no shortcut.
        /// </summary>
        public static readonly RoutedUICommand RevertFile = new RoutedUICommand
                                                            (
                                                                "Revert File",
                                                                "RevertFile",
                                                                typeof(CustomCommands)
                                                            );
        
        /// <summary>
        /// Static fields initialize in textual order, so this array must stay after every command
        /// it lists, otherwise it would hold nulls. It holds 19 commands; SelectAll, Undo and Redo
        /// are not among them.
        /// </summary>
        public static readonly RoutedUICommand[] AllCommands = new RoutedUICommand[] { New, Open, Save, SaveAs, Delete, Close, Find, Replace, Incremental, FindPrevious, FindNext, Run, Cut, Copy, Paste,
                                                                                        EvaluateSelection, CheckSyntax, OpenScriptLog, RevertFile };

    }
}
