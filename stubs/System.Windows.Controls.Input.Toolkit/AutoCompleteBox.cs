// Stand-in for the toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit): a text box
// that offers the items of its source whose text starts with what was typed. Typing raises
// TextChanged, then Populating (which may cancel the offer); an item whose text equals the typed
// text becomes SelectedItem. The offered items are in View; closing the offer raises DropDownClosed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls
{
    public delegate void PopulatingEventHandler(object sender, PopulatingEventArgs e);

    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// The typed text the items are looked up for.
        /// </summary>
        public string Parameter { get; private set; }

        public bool Cancel { get; set; }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(AutoCompleteBox), new PropertyMetadata(string.Empty, Text_Changed));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(AutoCompleteBox), new PropertyMetadata(false, IsDropDownOpen_Changed));

        public event RoutedEventHandler TextChanged;
        public event PopulatingEventHandler Populating;
        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public IEnumerable ItemsSource { get; set; }

        public object SelectedItem { get; set; }

        /// <summary>
        /// The items offered for the text typed last.
        /// </summary>
        public IList<object> View { get; private set; } = new List<object>();

        static void Text_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            string text = (string)e.NewValue ?? string.Empty;
            var items = box.ItemsSource == null ? new List<object>() : box.ItemsSource.Cast<object>().ToList();
            box.SelectedItem = items.FirstOrDefault(item => string.Equals(item.ToString(), text, StringComparison.Ordinal));
            box.TextChanged?.Invoke(box, new RoutedEventArgs());

            var populating = new PopulatingEventArgs(text);
            box.Populating?.Invoke(box, populating);
            box.View = populating.Cancel || text.Length == 0 ? new List<object>() :
                items.Where(item => item.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase)).ToList();
            box.IsDropDownOpen = box.View.Count > 0;
        }

        static void IsDropDownOpen_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (!(bool)e.NewValue)
                box.DropDownClosed?.Invoke(box, new RoutedPropertyChangedEventArgs<bool>(true, false));
        }
    }
}
