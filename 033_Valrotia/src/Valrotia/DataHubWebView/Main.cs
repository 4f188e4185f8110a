namespace Valrotia.DataHubWebView
{
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Media.Animation;
    using System.Collections.Generic;
    using System.Windows.Resources;
    using System.Windows.Controls.Primitives;
    using DHSilverlightAPI;
    using System.Windows.Automation;
    using System.Xml.Serialization;
    using Scripting.SSharp.Runtime;

    public class CommandHistoryItem
    {
        public string CommandName;

        public object CommandParameter;

        public string CommandText;

        public ICollection<DynamicElement> SelectedElements;

        public DynamicElement SelectedElement;

        public DateTime TimeAdded;

        /// <summary>
        /// The collection and element are stored by reference, so later changes to the caller's
        /// selection show up in this record.
        /// </summary>
        public CommandHistoryItem(string commandName, object commandParameter, string commandText, ICollection<DynamicElement> selectedElements, DynamicElement selectedElement)
        {
            CommandName = commandName;
            CommandParameter = commandParameter;
            CommandText = commandText;
            SelectedElements = selectedElements;
            SelectedElement = selectedElement;
            // Stamped with local time at construction, not when the command runs.
            TimeAdded = DateTime.Now;
        }
    }

    [Promote(false)]
    public class Root : Grid
    {
        #region Command System

        /// <summary>
        /// DependencyProperty for Command Property that tells us what command to execute.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
          DependencyProperty.RegisterAttached("Command", typeof(string), typeof(DataHubWebViewMain),
                                              new PropertyMetadata(string.Empty));

        /// <summary>
        /// Dependency property for the CommandContext property that identifies where this element fits into the command hierarchy.
        /// </summary>
        public static readonly DependencyProperty CommandContextProperty =
          DependencyProperty.RegisterAttached("CommandContext", typeof(string), typeof(DataHubWebViewMain),
                                              new PropertyMetadata(string.Empty));

        /// <summary>
        /// Sets the Command property on an element.
        /// </summary>
        /// <param name="element">Element to set the Command property on.</param>
        /// <param name="commandName">Name of the command to set.</param>
        public static void SetCommand(DependencyObject element, string commandName)
        {
            element.SetValue(CommandProperty, commandName);
        }

        /// <summary>
        /// Retrieves the Command property on an element.
        /// </summary>
        /// <param name="element">Element to retreive the Command property from.</param>
        /// <returns>Returns the Command property on the given element.</returns>
        public static string GetCommand(DependencyObject element)
        {
            return (string)element.GetValue(CommandProperty);
        }

        /// <summary>
        /// Sets the CommandContext property on an element.
        /// </summary>
        /// <param name="element">Element to set the CommandContext property on.</param>
        /// <param name="commandName">Name of the command to set.</param>
        public static void SetCommandContext(DependencyObject element, string commandName)
        {
            element.SetValue(CommandContextProperty, commandName);
        }

        /// <summary>
        /// Retrieves the CommandContext property on an element.
        /// </summary>
        /// <param name="element">Element to retreive the CommandContext property from.</param>
        /// <returns>Returns the CommandContext property on the given element.</returns>
        public static string GetCommandContext(DependencyObject element)
        {
            return (string)element.GetValue(CommandContextProperty);
        }

        /// <summary>
        /// Unknown is zero, so a default or unset value of this enum means no context.
        /// </summary>
        public enum CommandContext
        {
            Unknown = 0,
            DrawingSurface,
            Banners,
            Testing,
            BrandedAbout
        }
        #endregion
    }

    public class PopupDialogParameters
    {
        public string Caption;
        public string Title;
        public DialogIconType Icon;
        public DialogContentType ContentType;
        public Object ContentSource;
        public DialogButtons Buttons;
        public string CustomButtonText;
        public Object DialogArgument;
        public bool IsModal;
        public bool IsAsync;
        public Object AsyncState;
        /// <summary>
        /// Stays empty only if the constructor is bypassed; the constructor always overwrites it
        /// with the caller's id.
        /// </summary>
        public Guid RequestId = Guid.Empty;
        public bool OverrideRunSilently;
        public bool IsWaitDialog;

        /// <summary>
        /// Not set by the constructor; stays at DateTime.MinValue until set elsewhere.
        /// </summary>
        public DateTime enqueueTimestamp;
        public DateTime dequeueTimestamp;
        public bool IsExpandedEditor;
        /// <summary>
        /// Not set by the constructor; holds the enum's default until set elsewhere.
        /// </summary>
        public DialogResult Result;
        public string ResultText;

        public PopupDialogParameters(string caption, string title, DialogIconType icon, DialogContentType contentType, object contentSource, DialogButtons buttons, string customButtonText, object dialogArgument,
                                     bool isModal, bool isAsync, object asyncState, Guid requestId, bool overrideRunSilently)
        {
            Caption = caption;
            Title = title;
            Icon = icon;
            ContentType = contentType;
            ContentSource = contentSource;
            Buttons = buttons;
            CustomButtonText = customButtonText;
            DialogArgument = dialogArgument;
            IsModal = isModal;
            IsAsync = isAsync;
            AsyncState = asyncState;
            RequestId = requestId;
            OverrideRunSilently = overrideRunSilently;
            // Derived once here from the icon; changing Icon afterwards does not update
            // IsWaitDialog.
            IsWaitDialog = (icon == DialogIconType.Wait);
            // Derived once here from the content type; changing ContentType afterwards does not
            // update IsExpandedEditor.
            IsExpandedEditor = (contentType == DialogContentType.PropertyEditor);
        }

        public override string ToString()
        {
            // Content shows the text itself when the source is a string, the type name for any
            // other object, and an empty string when it is null.
            return string.Format("Title: {0}\nCaption: {1}\nIcon: {2}\nContentType: {3}\nContent: {4}\nRequest Id: {5}",
                                     Title,
                                     Caption,
                                     Icon.ToString(),
                                     ContentType.ToString(),
                                     (ContentSource == null) ? string.Empty:
                                                               (ContentSource as string != null ? ContentSource as string :
                                                                                                  ContentSource.GetType().ToString()),
                                     RequestId);
        }

        public bool SufficientlyEqualTo(PopupDialogParameters other)
        {
            // Both Title and Caption must be non-null on this instance, or the result is false
            // even when the other dialog matches. Result, request id, content source, argument and
            // custom button text are ignored, so two requests for the same prompt count as equal.
            // A null other with non-null Title throws.
            return (Title != null && Title.Equals(other.Title) && Caption != null && Caption.Equals(other.Caption) &&
                    Icon.Equals(other.Icon) && ContentType.Equals(other.ContentType) && Buttons.Equals(other.Buttons) &&
                    IsModal.Equals(other.IsModal) && IsAsync.Equals(other.IsAsync));
        }
    }
}
