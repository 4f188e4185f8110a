/*
 * A Grid row that can collapse through a bindable IsHidden property: hiding stores the current
 * Height and sets it to zero star, and showing restores the stored height.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Notification
{
    public class HidableRowDefinition : RowDefinition
    {

        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register("IsHidden", typeof(bool), typeof(HidableRowDefinition), new PropertyMetadata(false, new PropertyChangedCallback(Changed)));

        private GridLength _height;

        public bool IsHidden
        {
            get => (bool)GetValue(IsHiddenProperty);

            set => SetValue(IsHiddenProperty, value);
        }

        /// <summary>
        /// The dependency property system calls this only when the value actually changes, so hide
        /// and show alternate and the stored height is not overwritten.
        /// </summary>
        public static void Changed(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            (d as HidableRowDefinition).Toggle((bool)e.NewValue);
        }

        public void Toggle(bool isHidden)
        {
            if (isHidden)
            {
                _height = Height;
                Height = new GridLength(0, GridUnitType.Star);
            }
            else
            {
                Height = _height;
            }
        }

    } //end class HidableRowDefinition
}
