/*
 * Declares WPF attached string properties that mark elements with a command, a command context, a
 * primary UI value and a localization value. Each defaults to an empty string. Command and Loc
 * register change callbacks that raise static events, with the changed element as sender, so
 * listeners can find marked elements as their values are set. CommandContext and PrimaryUI only
 * store their values and raise nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView
{
  public class APMgr
  {
    public enum CommandContext
    {
      Unknown,
      DrawingSurface,
      Banners,
      Testing,
      BrandedAbout,
      ControlHelp,
    }

    /// <summary>
    /// WPF calls the change callback only when the effective value changes, so setting the same
    /// command name twice in a row raises CommandPropertySet once.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(string), typeof(APMgr), new PropertyMetadata(string.Empty, new PropertyChangedCallback(CommandPropertyChangedCallback)));
    /// <summary>
    /// The event carries only EventArgs.Empty, so a handler must call GetCommand on the sender to
    /// read the new name; handlers stay referenced by this static event until removed.
    /// </summary>
    public static event EventHandler CommandPropertySet;
    public static void SetCommand(DependencyObject element, string commandName) 
    { 
        element.SetValue(CommandProperty, commandName); 
    }
    public static string GetCommand(DependencyObject element) 
    { 
        return (string)element.GetValue(CommandProperty); 
    }
    private static void CommandPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        // The null check skips raising when nothing has subscribed.
        if (CommandPropertySet != null) 
            CommandPropertySet(sender, EventArgs.Empty);
    }

    /// <summary>
    /// There is no change callback, so setting a context is never reported; readers must pull it
    /// with GetCommandContext.
    /// </summary>
    public static readonly DependencyProperty CommandContextProperty = DependencyProperty.RegisterAttached("CommandContext", typeof(string), typeof(APMgr), new PropertyMetadata(string.Empty));
    public static void SetCommandContext(DependencyObject element, string commandContext)
    {
        element.SetValue(CommandContextProperty, commandContext);
    }
    public static string GetCommandContext(DependencyObject element)
    {
        return (string)element.GetValue(CommandContextProperty);
    }

    /// <summary>
    /// PrimaryUI is stored like CommandContext, with no callback.
    /// </summary>
    public static readonly DependencyProperty PrimaryUIProperty = DependencyProperty.RegisterAttached("PrimaryUI", typeof(string), typeof(APMgr), new PropertyMetadata(string.Empty));
    public static void SetPrimaryUI(DependencyObject element, string primaryUI)
    {
        element.SetValue(PrimaryUIProperty, primaryUI);
    }
    public static string GetPrimaryUI(DependencyObject element)
    {
        return (string)element.GetValue(PrimaryUIProperty);
    }

    public static event EventHandler LocalizationPropertySet;
    /// <summary>
    /// The value is a string, and a change raises LocalizationPropertySet through the callback
    /// below.
    /// </summary>
    public static readonly DependencyProperty LocProperty = DependencyProperty.RegisterAttached("Loc", typeof(string), typeof(APMgr), new PropertyMetadata(string.Empty, new PropertyChangedCallback(LocalizationChangedCallback)));
    public static void SetLoc(DependencyObject element, string dependencyPropertyName) 
    { 
        element.SetValue(LocProperty, dependencyPropertyName); 
    }
    public static string GetLoc(DependencyObject element) 
    { 
        return (string)element.GetValue(LocProperty); 
    }
    /// <summary>
    /// This follows the Command callback, so the same once-per-actual-change rule holds here.
    /// </summary>
    private static void LocalizationChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (LocalizationPropertySet != null)
          LocalizationPropertySet(sender, EventArgs.Empty);
    }
  }
}
