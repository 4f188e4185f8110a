/*
 * Shared state for the dialog view models: window chrome (title, icon, resize and sizing modes),
 * text content, button labels, button visibilities and per-button callbacks. Every setter follows
 * one pattern: it returns early when the new value equals the old one, stores it, then raises
 * PropertyChanged through the base class so bound views refresh. The five Is flags at the end have
 * no storage. They are computed from the Show values, so the Show setters also raise notices for
 * whichever flags read them. The class only stores the callbacks and never invokes them.
 */
namespace DataHubWebView.Core
{
  using System;
  using System.Windows;
  using System.Windows.Media;

  public class BaseDialogViewModel : BaseViewModel
  {
    private string windowTitle;
    private ImageSource icon;
    /// <summary>
    /// Has no initializer, so it starts as NoResize, the enum's zero value.
    /// </summary>
    private ResizeMode resizeMode;
    /// <summary>
    /// Starts as WidthAndHeight so a dialog fits its content; MessageHistoryViewModel and
    /// OptionsDialogViewModel switch this to Manual.
    /// </summary>
    private SizeToContent sizeToContent = SizeToContent.WidthAndHeight;
    private string title;
    private string caption;
    private string message;

    /// <summary>
    /// The standard button labels start filled in, while the custom labels below start null until
    /// set.
    /// </summary>
    private string okText = "OK";
    private string cancelText = "Cancel";
    private string yesText = "Yes";
    private string noText = "No";
    private string custom1Text;
    private string custom2Text;
    private string custom3Text;

    /// <summary>
    /// Every button starts Collapsed, so a dialog shows no buttons and every Is flag is false until
    /// a Show property is set.
    /// </summary>
    private Visibility showOk = Visibility.Collapsed;
    private Visibility showCancel = Visibility.Collapsed;
    private Visibility showYes = Visibility.Collapsed;
    private Visibility showNo = Visibility.Collapsed;
    private Visibility showCustom1 = Visibility.Collapsed;
    private Visibility showCustom2 = Visibility.Collapsed;
    private Visibility showCustom3 = Visibility.Collapsed;

    /// <summary>
    /// An object kept beside the callbacks; nothing in this class passes it to them.
    /// </summary>
    private object callbackObject;

    /// <summary>
    /// One Action&lt;object&gt; per button role except Yes, which has no callback of its own here.
    /// </summary>
    private Action<object> commandCallback;
    private Action<object> cancelCommandCallback;
    private Action<object> noCommandCallback;
    private Action<object> custom1CommandCallback;
    private Action<object> custom2CommandCallback;
    private Action<object> custom3CommandCallback;

    public string WindowTitle
    {
      get { return windowTitle; }
      set
      {
        // Ordinal comparison is case-sensitive and culture-independent, so a change in letter case
        // alone still raises a notice; two nulls compare equal and raise none.
        if (string.Equals(windowTitle, value, StringComparison.Ordinal)) return;
        windowTitle = value;
        OnPropertyChanged(nameof(WindowTitle));
      }
    }

    public ImageSource Icon
    {
      get { return icon; }
      set
      {
        // The static object.Equals accepts null on either side, so setting from or to null never
        // throws here.
        if (Equals(icon, value)) return;
        icon = value;
        OnPropertyChanged(nameof(Icon));
      }
    }

    public ResizeMode ResizeMode
    {
      get { return resizeMode; }
      set
      {
        if (resizeMode == value) return;
        resizeMode = value;
        OnPropertyChanged(nameof(ResizeMode));
      }
    }

    public SizeToContent SizeToContent
    {
      get { return sizeToContent; }
      set
      {
        if (sizeToContent == value) return;
        sizeToContent = value;
        OnPropertyChanged(nameof(SizeToContent));
      }
    }

    public string Title
    {
      get { return title; }
      set
      {
        if (string.Equals(title, value, StringComparison.Ordinal)) return;
        title = value;
        OnPropertyChanged(nameof(Title));
      }
    }

    public string Caption
    {
      get { return caption; }
      set
      {
        if (string.Equals(caption, value, StringComparison.Ordinal)) return;
        caption = value;
        OnPropertyChanged(nameof(Caption));
      }
    }

    public string Message
    {
      get { return message; }
      set
      {
        if (string.Equals(message, value, StringComparison.Ordinal)) return;
        message = value;
        OnPropertyChanged(nameof(Message));
      }
    }

    public string OkText
    {
      get { return okText; }
      set
      {
        if (string.Equals(okText, value, StringComparison.Ordinal)) return;
        okText = value;
        OnPropertyChanged(nameof(OkText));
      }
    }

    public string CancelText
    {
      get { return cancelText; }
      set
      {
        if (string.Equals(cancelText, value, StringComparison.Ordinal)) return;
        cancelText = value;
        OnPropertyChanged(nameof(CancelText));
      }
    }

    public string YesText
    {
      get { return yesText; }
      set
      {
        if (string.Equals(yesText, value, StringComparison.Ordinal)) return;
        yesText = value;
        OnPropertyChanged(nameof(YesText));
      }
    }

    public string NoText
    {
      get { return noText; }
      set
      {
        if (string.Equals(noText, value, StringComparison.Ordinal)) return;
        noText = value;
        OnPropertyChanged(nameof(NoText));
      }
    }

    public string Custom1Text
    {
      get { return custom1Text; }
      set
      {
        if (string.Equals(custom1Text, value, StringComparison.Ordinal)) return;
        custom1Text = value;
        OnPropertyChanged(nameof(Custom1Text));
      }
    }

    public string Custom2Text
    {
      get { return custom2Text; }
      set
      {
        if (string.Equals(custom2Text, value, StringComparison.Ordinal)) return;
        custom2Text = value;
        OnPropertyChanged(nameof(Custom2Text));
      }
    }

    public string Custom3Text
    {
      get { return custom3Text; }
      set
      {
        if (string.Equals(custom3Text, value, StringComparison.Ordinal)) return;
        custom3Text = value;
        OnPropertyChanged(nameof(Custom3Text));
      }
    }

    public Visibility ShowOk
    {
      get { return showOk; }
      set
      {
        if (showOk == value) return;
        showOk = value;
        // OkIsDefault and OkIsCancel read ShowOk, so they are announced here; the field is already
        // written, so every listener reads the new value whatever the notice order.
        OnPropertyChanged(nameof(OkIsDefault));
        OnPropertyChanged(nameof(OkIsCancel));
        OnPropertyChanged(nameof(ShowOk));
      }
    }

    public Visibility ShowCancel
    {
      get { return showCancel; }
      set
      {
        if (showCancel == value) return;
        showCancel = value;
        // ShowCancel feeds three flags: CancelIsCancel directly, OkIsCancel through
        // CancelIsCancel, and YesIsDefault, which needs Cancel to be Collapsed.
        OnPropertyChanged(nameof(CancelIsCancel));
        OnPropertyChanged(nameof(OkIsCancel));
        OnPropertyChanged(nameof(YesIsDefault));
        OnPropertyChanged(nameof(ShowCancel));
      }
    }

    public Visibility ShowYes
    {
      get { return showYes; }
      set
      {
        if (showYes == value) return;
        showYes = value;
        // Only YesIsDefault depends on ShowYes.
        OnPropertyChanged(nameof(YesIsDefault));
        OnPropertyChanged(nameof(ShowYes));
      }
    }

    public Visibility ShowNo
    {
      get { return showNo; }
      set
      {
        if (showNo == value) return;
        showNo = value;
        // Only NoIsCancel depends on ShowNo.
        OnPropertyChanged(nameof(NoIsCancel));
        OnPropertyChanged(nameof(ShowNo));
      }
    }

    public Visibility ShowCustom1
    {
      get { return showCustom1; }
      set
      {
        if (showCustom1 == value) return;
        showCustom1 = value;
        // No derived flag reads the custom button visibilities, so only the property itself is
        // announced.
        OnPropertyChanged(nameof(ShowCustom1));
      }
    }

    public Visibility ShowCustom2
    {
      get { return showCustom2; }
      set
      {
        if (showCustom2 == value) return;
        showCustom2 = value;
        OnPropertyChanged(nameof(ShowCustom2));
      }
    }

    public Visibility ShowCustom3
    {
      get { return showCustom3; }
      set
      {
        if (showCustom3 == value) return;
        showCustom3 = value;
        OnPropertyChanged(nameof(ShowCustom3));
      }
    }

    /// <summary>
    /// True only for Visible; Hidden and Collapsed both give false.
    /// </summary>
    public bool OkIsDefault => ShowOk == Visibility.Visible;

    public bool CancelIsCancel => ShowCancel == Visibility.Visible;

    /// <summary>
    /// Example: ShowOk Visible with ShowCancel Collapsed gives OkIsDefault true and CancelIsCancel
    /// false, so this is true and OK holds both roles; once Cancel is Visible it turns false.
    /// </summary>
    public bool OkIsCancel => OkIsDefault && !CancelIsCancel;

    /// <summary>
    /// This tests for Collapsed rather than for anything other than Visible: with ShowYes Visible
    /// and ShowCancel Hidden it is false, and CancelIsCancel is false as well.
    /// </summary>
    public bool YesIsDefault => ShowYes == Visibility.Visible && ShowCancel == Visibility.Collapsed;

    /// <summary>
    /// Unlike OkIsCancel, this does not look at ShowCancel, so this flag and CancelIsCancel are
    /// both true when No and Cancel are both Visible.
    /// </summary>
    public bool NoIsCancel => ShowNo == Visibility.Visible;

    public object CallbackObject
    {
      get { return callbackObject; }
      set
      {
        if (Equals(callbackObject, value)) return;
        callbackObject = value;
        OnPropertyChanged(nameof(CallbackObject));
      }
    }

    public Action<object> CommandCallback
    {
      get { return commandCallback; }
      set
      {
        // Delegate equality compares target and method, so assigning a new delegate for the same
        // method on the same object counts as no change.
        if (Equals(commandCallback, value)) return;
        commandCallback = value;
        OnPropertyChanged(nameof(CommandCallback));
      }
    }

    public Action<object> CancelCommandCallback
    {
      get { return cancelCommandCallback; }
      set
      {
        if (Equals(cancelCommandCallback, value)) return;
        cancelCommandCallback = value;
        OnPropertyChanged(nameof(CancelCommandCallback));
      }
    }

    public Action<object> NoCommandCallback
    {
      get { return noCommandCallback; }
      set
      {
        if (Equals(noCommandCallback, value)) return;
        noCommandCallback = value;
        OnPropertyChanged(nameof(NoCommandCallback));
      }
    }

    public Action<object> Custom1CommandCallback
    {
      get { return custom1CommandCallback; }
      set
      {
        if (Equals(custom1CommandCallback, value)) return;
        custom1CommandCallback = value;
        OnPropertyChanged(nameof(Custom1CommandCallback));
      }
    }

    public Action<object> Custom2CommandCallback
    {
      get { return custom2CommandCallback; }
      set
      {
        if (Equals(custom2CommandCallback, value)) return;
        custom2CommandCallback = value;
        OnPropertyChanged(nameof(Custom2CommandCallback));
      }
    }

    public Action<object> Custom3CommandCallback
    {
      get { return custom3CommandCallback; }
      set
      {
        if (Equals(custom3CommandCallback, value)) return;
        custom3CommandCallback = value;
        OnPropertyChanged(nameof(Custom3CommandCallback));
      }
    }
  }
}
