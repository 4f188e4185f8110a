// Stand-in for the toolkit's TimePicker (System.Windows.Controls.Input.Toolkit): a time of day
// that the user picks, reported through ValueChanged.
namespace System.Windows.Controls
{
    public class TimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(TimePicker), new PropertyMetadata(null, Value_Changed));

        public event RoutedPropertyChangedEventHandler<DateTime?> ValueChanged;

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void Value_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimePicker picker = (TimePicker)d;
            if (picker.ValueChanged != null)
                picker.ValueChanged(picker, new RoutedPropertyChangedEventArgs<DateTime?>((DateTime?)e.OldValue, (DateTime?)e.NewValue));
        }
    }
}
