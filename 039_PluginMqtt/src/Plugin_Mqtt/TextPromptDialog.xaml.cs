/*
 * Modal prompt that asks for one line of text and binds its controls to its own Prompt and Text
 * properties. The static ShowDialog builds the window, shows it modally, and returns the entered
 * text only on OK. On load the window locks its height, calls the parent control's
 * TranslateControls through reflection if that method exists, and selects the input for editing.
 */
using Valrotia;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Interaction logic for TextPromptDialog.xaml
    /// </summary>
    public partial class TextPromptDialog : PersistentWindow, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        //  Dialog prompt
        private string _Prompt;
        public string Prompt
        {
            get { return _Prompt; }
            set
            {
                // The ordinal comparison treats two nulls as equal, so setting an unchanged value
                // raises no PropertyChanged.
                if (String.Equals(_Prompt, value, StringComparison.Ordinal))
                { return; }
                _Prompt = value;
                OnPropertyChanged("Prompt");
            }
        }

        //  Text
        private string _Text;
        public string Text
        {
            get { return _Text; }
            set
            {
                if (String.Equals(_Text, value, StringComparison.Ordinal))
                { return; }
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        //  Parent control
        private DependencyObject _ParentControl;
        public DependencyObject ParentControl
        {
            get { return _ParentControl; }
            set
            {
                if (Object.Equals(_ParentControl, value))
                { return; }
                _ParentControl = value;
                OnPropertyChanged("ParentControl");
            }
        }




        #region Creation and Destruction
        public TextPromptDialog()
        {
            InitializeComponent();
            // With DataContext set to the window itself, bindings resolve to this instance's
            // Prompt and Text.
            this.DataContext = this;
            this.Loaded += TextPromptDialog_Loaded;

            //  Adjust our window configuration
            this.SetWindowConfiguration(MqttMainThread.WindowSettings, "TextPromptDialogPosition");
        }

        private void TextPromptDialog_Loaded(object sender, RoutedEventArgs e)
        {
            //  Freeze the height
            this.MinHeight = this.DesiredSize.Height;
            this.MaxHeight = this.DesiredSize.Height;
            this.MinWidth = this.DesiredSize.Width;

            //  Translate using the parent control?
            if (this.ParentControl != null)
            {
                // GetMethod with a parameter-type array finds only a public method named
                // TranslateControls that takes a DependencyObject. A parent without one is skipped
                // without error.
                var mi = this.ParentControl.GetType().GetMethod("TranslateControls", new Type[] { typeof(DependencyObject) });
                if (mi != null)
                { mi.Invoke(this.ParentControl, new object[] { this }); }
            }

            //  Focus on the value..  
            this.TBInput.Focus();
            // Selecting all the text lets the first keystroke replace the starting text.
            this.TBInput.SelectAll();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent and the window
        /// configuration run before the owner and texts are set.
        /// </summary>
        public TextPromptDialog(DependencyObject owner, string title, string prompt, string startingText) : this()
        {
            this.ParentControl = owner;
            if (owner != null)
            {
                //
                //  Setup the owner/parent
                this.Owner = Window.GetWindow(owner);
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            this.Title = title;
            this.Prompt = prompt;
            // When startingText is null, Text keeps its current value, which is null on a new
            // dialog.
            if (startingText != null)
            { this.Text = startingText; }
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion

        #region Statics
        /// <summary>
        /// Cancel or closing the window gives false, so the result is null. OK with an empty box
        /// returns an empty string. dlg.ShowDialog() here is Window's parameterless method, not
        /// this static overload.
        /// </summary>
        static public string ShowDialog(DependencyObject owner, string title, string prompt, string startingText)
        {
            var dlg = new TextPromptDialog(owner, title, prompt, startingText);
            var result = dlg.ShowDialog();
            string text = null;
            if ((result.HasValue) && (result.Value))
            { text = dlg.Text; }
            return text;
        }
        #endregion

        #region Event Invokers
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the check and the
            // call cannot leave it null.
            var pc = this.PropertyChanged;
            if (pc != null)
            { pc(this, new PropertyChangedEventArgs(propertyName)); }
        }
        #endregion

    }
}
