/*
 * Provides the abstract base for elements on a page: a Grid that implements IPageElement and
 * leaves every member abstract. Those members cover identity strings, position and size, parent
 * and child links, parameter lookup and information text, user data, adornment, tags and lookup by
 * ID. The event-argument classes that follow use public fields rather than getter-only properties,
 * so a receiver can read and change them. CommandRequestedEventArgs extends CommandEventArgs with
 * State and Reason, so a command's outcome can be written back onto the object that requested it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Because the base is a Grid, each element is a panel that can hold its own children, and each
    /// subclass must supply the full IPageElement contract.
    /// </summary>
    public abstract class PageElement : Grid, IPageElement
    {
        public abstract event EventHandler Disposing;

        public abstract string PageElementName { get; }

        public abstract string ControlId { get; }

        public abstract string ControlName { get; }

        public abstract string Category { get; }

        public abstract string Description { get; }

        public abstract string ShortDescription { get; }

        public abstract string Version { get; }

        public abstract Point PageElementPosition { get; set; }

        public abstract Size PageElementSize { get; set; }

        public abstract Size PageElementContentSize { get; }

        public abstract void RefreshPageElementGrabHandles();

        public abstract IPage HostingPage { get; }

        public abstract IPageElement PageElementParent { get; set; }

        public abstract ObservableCollection<IPageElement> PageElementChildren { get; }

        public abstract DependencyObject GetInterface(Type interfaceType);

        public abstract bool AreParametersAccessible { get; }

        public abstract IList<string> GetAllParameterNames();

        public abstract IList<IPageElementParameter> GetAllParameters();

        public abstract IPageElementParameter GetParameter(string parameterName);

        public abstract IPageElementParameter GetParameter(DependencyObject control, string propertyName);

        public abstract void SetParameterInformationString(DependencyObject control, string propertyName, string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange);

        public abstract bool UpdatesAreEnabled { get; }

        public abstract object SetUserData(string key, object value);

        public abstract object GetUserData(string key);

        public abstract void SetAdornment(PageElementAdornmentStyle style);

        /// <summary>
        /// AddTags, RemoveTags and HasTags each take a single tags string; the pattern overloads
        /// also take a TagQueryOptions that governs matching.
        /// </summary>
        public abstract IList<string> GetAllTags();

        public abstract IList<string> GetMatchingTags(string pattern);

        public abstract IList<string> GetMatchingTags(string pattern, TagQueryOptions option);

        public abstract void AddTags(string tags);

        public abstract void RemoveTags(string tags);

        public abstract void RemoveTags(string pattern, TagQueryOptions option);

        public abstract bool HasTags(string tags);

        public abstract bool HasTags(string pattern, TagQueryOptions option);

        public abstract DependencyObject GetObjectByID(string id);

        public abstract ObservableCollection<DependencyObject> GetObjectsByID(string id);
    }

    public partial class CommandEventArgs : EventArgs
    {
        public string CommandName;
        public object Parameter;

        /// <summary>
        /// Leaves CommandName and Parameter null for the caller to fill in.
        /// </summary>
        public CommandEventArgs()
        {
        }

        public CommandEventArgs(string commandName, object parameter)
        {
            CommandName = commandName;
            Parameter = parameter;
        }
    }

    public class CommandRequestedEventArgs : CommandEventArgs
    {
        /// <summary>
        /// A new instance holds New, the first member of CommandExecutionState, because fields
        /// start at zero; Reason stays null until set.
        /// </summary>
        public CommandExecutionState State;
        public string Reason;

        public CommandRequestedEventArgs()
        {
        }

        /// <summary>
        /// Only the name and parameter are passed on, so State still starts as New.
        /// </summary>
        public CommandRequestedEventArgs(string commandName, object parameter) : base(commandName, parameter)
        {
        }
    }

    public class PageEventArgs : EventArgs
    {
        /// <summary>
        /// Delivered by IApplication.PageLoaded; it is null when built with the parameterless
        /// constructor.
        /// </summary>
        public IPage Page;

        public PageEventArgs()
        {
        }

        public PageEventArgs(IPage page)
        {
            Page = page;
        }
    }

    public class PageElementEventArgs : EventArgs
    {
        public IPageElement PageElement;

        public PageElementEventArgs()
        {
        }

        public PageElementEventArgs(IPageElement pageElement)
        {
            PageElement = pageElement;
        }
    }

    public class PageElementParameterEventArgs : EventArgs
    {
        public IPageElement PageElement;
        public IPageElementParameter Parameter;

        public PageElementParameterEventArgs()
        {
        }

        public PageElementParameterEventArgs(IPageElement pageElement, IPageElementParameter parameter)
        {
            PageElement = pageElement;
            Parameter = parameter;
        }
    }

    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipReasons Reason;
        public IPageElement HostingElement;
        public string ToolTipText;

        /// <summary>
        /// With no parameterless constructor, every instance receives all three fields at creation.
        /// </summary>
        public ToolTipEventArgs(IPageElement hostingElement, ToolTipReasons reason, string toolTipText)
        {
            HostingElement = hostingElement;
            Reason = reason;
            ToolTipText = toolTipText;
        }
    }

    public class ShortcutKeyEventArgs : EventArgs
    {
        /// <summary>
        /// There is no constructor, so unset Key and ModifierKeys read as None, their zero values,
        /// and ShortcutKey reads as null.
        /// </summary>
        public System.Windows.Input.Key Key;
        public System.Windows.Input.ModifierKeys ModifierKeys;
        public string ShortcutKey;
    }
}
