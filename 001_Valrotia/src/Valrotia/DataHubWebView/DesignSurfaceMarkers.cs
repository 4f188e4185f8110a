namespace Valrotia.DataHubWebView
{
    // Kinds of placed elements and controls that the design surface tells apart when it decides
    // whether a selection can be moved or resized and which control hooks it records. They carry
    // no members: an element or control is of the kind by implementing the interface.

    /// <summary>
    /// A placed control the editor can move and size (every DynamicElement is one).
    /// </summary>
    public interface IControlBase { }

    /// <summary>
    /// An element whose children describe a class property of its control rather than a control.
    /// </summary>
    public interface IControlClassProperty { }

    /// <summary>
    /// A script editing helper on the page; it is never moved or sized.
    /// </summary>
    public interface IScriptIntellisense { }

    /// <summary>
    /// A connector drawn between elements; it can be moved but not sized.
    /// </summary>
    public interface IWire { }

    /// <summary>
    /// A container control that stays interactive in design mode; the children of a page element
    /// holding one show no grab handles.
    /// </summary>
    public interface IAlwaysAllowDesignModeInteraction { }

    /// <summary>
    /// A control that scales its content to fit the element.
    /// </summary>
    public interface IScaleToFit { }

    /// <summary>
    /// A control that supports the hosting application beyond IHostAware.
    /// </summary>
    public interface IHostSupport { }

    /// <summary>
    /// An element running a client script for its parent; it is judged by its parent and is never
    /// moved or sized on its own.
    /// </summary>
    public class ClientScriptWorker : DynamicElement { }
}
