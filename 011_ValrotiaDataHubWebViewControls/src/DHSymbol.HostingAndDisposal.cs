using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using System.Windows.Media.Animation;
using System.Linq;
using Valrotia;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using System.Runtime.CompilerServices;
// -*************************************************************-
// This control exposes a set of properties used to manipulate and
// display a DataHub symbol.
//
namespace Valrotia.DataHubWebView.Controls
{
  public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
  {
    #region IControlInitialization Members

    // The control indicates that it should only be initialized once
    bool IControlInitialization.CanInitializeMoreThanOnce
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        // Returning false tells the host that repeated initialization of this control is not
        // supported.
        return false;
      }
    }

    // Return the control's current initialization state
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
    {
      // Set before UpdateVisualState so the state update sees initialization as finished.
      m_InitializationComplete = true;
      UpdateVisualState();
    }
    #endregion

    #region IHostAware Members

    // Save the hosting object for later use
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IHostAware.SetHostingApplication(IApplication hostingApplication)
    {
      // Detach from any previous hosting application object
      if (m_HostingApplication != null)
        m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);

      // Set the hosting and trace application objects
      m_HostingApplication = hostingApplication;
      // A null host is accepted and simply leaves the symbol unsubscribed from editor mode
      // changes.
      if (m_HostingApplication != null)
        m_HostingApplication.EditorModeChanged += new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
      // Left null when the host does not implement IApplicationDiagnostics; users of m_Trace must
      // allow for that.
      m_Trace = hostingApplication as IApplicationDiagnostics;

      // Set the static hosting application connection object
      if (m_HostingApplicationConnection == null)
        m_HostingApplicationConnection = hostingApplication as IApplicationConnection;

      // Set the static hosting application object
      if (m_StaticHostingApplication == null && hostingApplication != null)
      {
        // Only the first hosting application handed to any instance becomes the static host, so
        // the data-refresh subscription is made once per type, not once per symbol.
        m_StaticHostingApplication = hostingApplication;
        // Removing before adding keeps a single subscription even if this block runs again, so the
        // static cache clear never fires twice per refresh.
        m_StaticHostingApplication.ApplicationDataRefreshed -= new EventHandler(HostingApplication_ApplicationDataRefreshed);
        m_StaticHostingApplication.ApplicationDataRefreshed += new EventHandler(HostingApplication_ApplicationDataRefreshed);
      }
    }

    // Save the hosting object for later use
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IHostAware.SetHostingPage(IPage hostingPage)
    {
      m_HostingPage = hostingPage;
    }

    // Save the hosting object for later use
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IHostAware.SetHostingElement(IPageElement hostingElement)
    {
      m_HostingElement = hostingElement;
    }
    #endregion

    #region Private host event handler methods

    // The hosting application has just entered/changed/exited one of the editor modes
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
    {
      // Editing modes can change how the symbol is shown, so its visual state is recomputed on
      // every mode change.
      UpdateVisualState();
    }

    // The hosting application has just refreshed application data (typically called already within a dispatcher's BeginInvoke)
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void HostingApplication_ApplicationDataRefreshed(object sender, EventArgs e)
    {
      // The handler is static and touches only shared state, so it needs no instance and keeps no
      // disposed symbol alive through the static host's event.
      ClearXamlStyleFileCache();
    }

    #endregion

    #region IDisposable Members

    // Used to release references held to other objects
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Make sure everything is cleaned up properly
      DetachEvents();

      // Release any referenced objects
      if (m_HostingApplication != null)
        m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);

      // Image must be explicitly disposed
      Image image = GetTemplateChild("SymbolPlaceholderImage") as Image;
      // The template may not be applied yet, in which case no image part exists and there is
      // nothing to release.
      if (image != null)
        ImageHelper.ReleaseBitmapImage(image, image.Source);

      // Remove our initial internal attachment to the auto-generated XAML element bindings
      AttachXamlFile(false);

      // Remove any bindings to auto-generated XAML elements
      ClearAllXamlElementBindings();

      // Stop any and all storyboard animations
      foreach (Storyboard storyboard in m_Storyboards)
      {
        // Stopping before clearing the children ends any running animation before its timelines
        // are removed.
        storyboard.Stop();
        storyboard.Children.Clear();
      }
      // Emptying the list lets a second Dispose call pass through the loop without touching the
      // storyboards again.
      m_Storyboards.Clear();

      // Remove event handlers for lookup tables
      if (TextMatchKeysTable != null)
      {
        // Only TextMatchKeysTable is checked, so all the tables listed here are expected to be set
        // or unset together; any one null while it is set would throw.
        TextMatchKeysTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        NumericValueRangeTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        ColorTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        TextTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        IsBlinkingTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        BlinkRateTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        IsRotatingTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        RotationRateTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        IsMovingTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        MoveRateTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        IsShowingProgressTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        ProgressValueTable.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserText1Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserText2Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserValue1Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserValue2Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserBoolean1Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserBoolean2Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserColor1Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserColor2Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserObject1Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
        UserObject2Table.CollectionChanged -= new NotifyCollectionChangedEventHandler(LookupTable_CollectionChanged);
      }
    }
    #endregion
  }
}
