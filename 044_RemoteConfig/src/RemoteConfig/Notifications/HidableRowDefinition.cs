/*
 * A grid row that collapses when IsHidden is set: hiding saves the current Height and sets it to
 * zero star, and showing restores the saved height.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Notifications
{
    public class HidableRowDefinition : RowDefinition
    {
        private GridLength _height;


        public static readonly DependencyProperty IsHiddenProperty =
            DependencyProperty.Register("IsHidden",
                typeof(bool), typeof(HidableRowDefinition),
                new PropertyMetadata(false, new PropertyChangedCallback(Changed)));
        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }
        /// <summary>
        /// WPF calls this only when IsHidden actually changes, so a repeated true does not
        /// overwrite the saved height with zero.
        /// </summary>
        public static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HidableRowDefinition).Toggle((bool)e.NewValue);
        }

        public void Toggle(bool isHidden)
        {
            if (isHidden)
            {
                // Saved before collapsing so the later restore brings back the exact previous
                // size.
                _height = Height;
                Height = new GridLength(0, GridUnitType.Star);
            }
            else
                Height = _height;
        }
    }
}
