using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Interaction logic for TextPromptDialog.xaml
    /// </summary>
    public partial class TextPromptDialog : INotifyPropertyChanged
    {
        // Backing store
        private string          prompt;
        private string          text;
        private string          instruction1;
        private string          instruction2;
        private string positionName;
        private DependencyObject parentControl;

        public string Prompt
        {
            get { return prompt; }
            set
            {
                if (string.Equals(prompt, value, StringComparison.Ordinal))
                    return;
                prompt = value;
                OnPropertyChanged("Prompt");
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                if (string.Equals(text, value, StringComparison.Ordinal))
                    return;
                text = value;
                OnPropertyChanged("Text");
            }
        }

        public string Instruction1
        {
            get { return instruction1; }
            set
            {
                if (string.Equals(instruction1, value, StringComparison.Ordinal))
                    return;
                instruction1 = value;
                OnPropertyChanged("Instruction1");
            }
        }

        public string Instruction2
        {
            get { return instruction2; }
            set
            {
                if (string.Equals(instruction2, value, StringComparison.Ordinal))
                    return;
                instruction2 = value;
                OnPropertyChanged("Instruction2");
            }
        }

        public string PositionName
        {
            get { return positionName; }
            set
            {
                if (string.Equals(positionName, value, StringComparison.Ordinal))
                    return;
                positionName = value;
                OnPropertyChanged("PositionName");
            }
        }

        public DependencyObject ParentControl
        {
            get { return parentControl; }
            set
            {
                if (Equals(parentControl, value))
                    return;
                parentControl = value;
                OnPropertyChanged("ParentControl");
            }
        }

        public TextPromptDialog()
        {
            InitializeComponent();
            // Binding to itself lets the XAML bindings reach Prompt, Text and the instruction
            // lines.
            DataContext = this;
            Loaded += TextPromptDialog_Loaded;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void TextPromptDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
            if (ParentControl != null)
            {
                // The method is looked up by reflection as a public instance method taking one
                // DependencyObject. If it is missing, nothing is translated. Anything it throws
                // surfaces wrapped in a TargetInvocationException.
                MethodInfo method = ParentControl.GetType().GetMethod("TranslateControls", new[] {typeof(DependencyObject)});
                if (method != null)
                    method.Invoke(ParentControl, new object[] {this});
            }
            // Focusing and selecting all lets typing replace the starting text straight away.
            TBInput.Focus();
            TBInput.SelectAll();
        }

        /// <summary>
        /// Creates a text prompt dialog
        /// </summary>
        /// <param name="owner">Owner control from which to draw the semi-resizeable dialog (Used to pass UI elements that expose a TranslateControls method for translation)</param>
        /// <param name="title">Dialog title</param>
        /// <param name="prompt">Dialog prompt</param>
        /// <param name="startingText">Supplies the starting text and selects all starting text</param>
        /// <param name="positionName">Name of the dialog position</param>
        public TextPromptDialog(DependencyObject owner, string title, string prompt, string startingText, string positionName)
            : this()
        {
            ParentControl = owner;
            // Window.GetWindow gives null when the owner is not inside a window, and then the
            // dialog has no Owner.
            if (owner != null)
                Owner         = Window.GetWindow(owner);

            Title         = title;
            Prompt        = prompt;
            PositionName  = positionName;
            // A null startingText leaves Text null. Pressing OK on an untouched box then returns
            // null, the same as Cancel.
            if (startingText != null)
                Text      = startingText;
        }

        /// <summary>
        /// Creates a text prompt dialog
        /// </summary>
        /// <param name="owner">Owner control from which to draw the semi-resizeable dialog (Used to pass UI elements that expose a TranslateControls method for translation)</param>
        /// <param name="title">Dialog title</param>
        /// <param name="prompt">Dialog prompt</param>
        /// <param name="startingText">Supplies the starting text and selects all starting text</param>
        /// <param name="positionName">Name of the dialog position</param>
        /// <param name="instruction1">First instruction line</param>
        /// <param name="instruction2">Second instruction line</param>
        public TextPromptDialog(DependencyObject owner, string title, string prompt, string startingText, string positionName, string instruction1, string instruction2)
            : this(owner, title, prompt, startingText, positionName)
        {
            // These are set after the chained constructor has filled in the other fields.
            Instruction1 = instruction1;
            Instruction2 = instruction2;
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window also closes it.
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            // IsCancel also routes Escape here.
            DialogResult = false;
        }

        /// <summary>
        /// Shows the dialog and returns the text
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="prompt"></param>
        /// <param name="startingText"></param>
        /// <param name="positionofscreen">Name of the dialog position</param>
        /// <returns></returns>
        public static string ShowDialog(DependencyObject owner, string title, string prompt, string startingText, string positionofscreen)
        {
            TextPromptDialog dialog = new TextPromptDialog(owner, title, prompt, startingText, positionofscreen);
            // If the user cancels - null will be returned when we try to get the value
            bool? result  = dialog.ShowDialog();
            string output = null;
            
            // A null result means the window was closed without OK or Cancel, and it counts as a
            // cancel.
            if (result.HasValue && result.Value)
                output = dialog.Text;
            return output;
        }

        /// <summary>
        /// Notifies property changed
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
