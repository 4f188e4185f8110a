/*
 * A WPF ListBoxItem subclass that registers three dependency properties: a boolean flag separate
 * from the built-in IsSelected, an ICommand, and an object parameter for that command. The values
 * live in the WPF property system, so they can be bound or styled. Nothing in this class reads
 * them, invokes the command or reacts when they change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    // A subclass of list box item that carries a virtual selection flag
    // and a command with its parameter.

    public class CustomListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Defaults to false and has no change callback, so setting it has no effect inside this
        /// class.
        /// </summary>
        public static readonly DependencyProperty IsVirtuallySelectedProperty =
           DependencyProperty.Register
           (
               "IsVirtuallySelected",
               typeof(bool),
               typeof(CustomListBoxItem),
               new PropertyMetadata(false)
           );

        public bool IsVirtuallySelected
        {
            get { return (bool)GetValue(IsVirtuallySelectedProperty); }
            set { SetValue(IsVirtuallySelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to null, and FrameworkPropertyMetadataOptions.None means a change does not
        /// invalidate layout or rendering.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
           DependencyProperty.Register
           (
               "Command",
               typeof(ICommand),
               typeof(CustomListBoxItem),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None)
           );

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register
            (
                "CommandParameter",
                typeof(object),
                typeof(CustomListBoxItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None)
            );

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
